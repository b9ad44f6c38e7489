// Stand-in for the game engine's player loop: the host's side of the engine stand-in. It keeps
// the live objects, registers the scenes and prefabs that the host builds, and runs one frame at
// a time: pending Awake/Start, a 0.02 s fixed step while timeScale > 0, Update, coroutines,
// then destroys and a requested scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public const float step = 0.02f;
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		public static bool quit;
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<GameObject> destroying = new List<GameObject>();
		internal static readonly List<string> scenes = new List<string>();
		internal static int activeScene, pendingScene = -1;
		static readonly List<Action> builders = new List<Action>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator steps;
			public float until;
		}

		/// <summary>A fresh start of the program on the given data folder.</summary>
		public static void Reset(string dataPath) {
			foreach (GameObject o in objects.ToList()) Remove(o);
			destroying.Clear();
			resources.Clear();
			scenes.Clear();
			builders.Clear();
			routines.Clear();
			pendingScene = -1;
			quit = false;
			Time.time = 0;
			Time.timeScale = 1;
			Application.persistentDataPath = dataPath;
			PlayerPrefs.Reset();
			AudioListener.volume = 1;
			RCC_Settings.Instance = new RCC_Settings();
		}

		/// <summary>Registers a scene under the next build index.</summary>
		public static void AddScene(string name, Action build) {
			scenes.Add(name);
			builders.Add(build);
		}

		/// <summary>A prefab: not in any scene; Instantiate builds a fresh copy with the builder.</summary>
		public static GameObject Prefab(string name, Func<GameObject> build) {
			GameObject prefab = new GameObject(name);
			objects.Remove(prefab);
			prefab.builder = build;
			return prefab;
		}

		public static void LoadScene(int buildIndex) {
			foreach (GameObject o in objects.Where(o => o.transform.parent == null && !o.kept).ToList()) Remove(o);
			activeScene = buildIndex;
			builders[buildIndex]();
			Awaken();
		}

		public static void Frame() {
			StartPending();
			Time.deltaTime = step * Time.timeScale;
			Time.time += Time.deltaTime;
			if (Time.timeScale > 0) {
				Physics.Step();
				Send("FixedUpdate");
			}
			Send("Update");
			RunRoutines();
			foreach (GameObject o in destroying.ToList()) Remove(o);
			destroying.Clear();
			if (pendingScene < 0) return;
			StartPending();
			int index = pendingScene;
			pendingScene = -1;
			LoadScene(index);
		}

		internal static GameObject Build(GameObject prefab) {
			GameObject copy = prefab.builder();
			copy.name = prefab.name + "(Clone)";
			return copy;
		}

		internal static void Awaken() {
			foreach (MonoBehaviour b in behaviours.Where(b => !b.awoken && b.gameObject.activeInHierarchy).ToList()) {
				b.awoken = true;
				Call(b, "Awake");
			}
		}

		static void StartPending() {
			Awaken();
			foreach (MonoBehaviour b in behaviours.Where(b => b.awoken && !b.started && b.gameObject.activeInHierarchy).ToList()) {
				b.started = true;
				Call(b, "Start");
			}
		}

		/// <summary>Sends a message to every started behaviour on an active object.</summary>
		internal static void Send(string message, params object[] args) {
			foreach (MonoBehaviour b in behaviours.Where(b => b.started).ToList()) {
				if (!b.destroyed && b.gameObject.activeInHierarchy) Call(b, message, args);
			}
		}

		/// <summary>Calls a message method by name, public or private; an exception is logged, as on the device.</summary>
		internal static void Call(MonoBehaviour b, string message, params object[] args) {
			if (!messages.TryGetValue((b.GetType(), message), out MethodInfo method)) {
				method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				messages[(b.GetType(), message)] = method;
			}
			try {
				method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
			} catch (Exception e) {
				Console.Error.WriteLine(e);
			}
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps) {
			Routine routine = new Routine { owner = owner, steps = steps };
			if (Advance(routine)) routines.Add(routine);
		}

		static bool Advance(Routine routine) {
			if (!routine.steps.MoveNext()) return false;
			WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
			routine.until = Time.time + (wait == null ? 0 : wait.seconds);
			return true;
		}

		static void RunRoutines() {
			foreach (Routine routine in routines.ToList()) {
				if (!routine.owner || !routine.owner.gameObject.activeInHierarchy) {
					routines.Remove(routine);
				} else if (Time.time >= routine.until && !Advance(routine)) {
					routines.Remove(routine);
				}
			}
		}

		/// <summary>Removes an object now, with its children.</summary>
		static void Remove(GameObject o) {
			if (o.destroyed) return;
			foreach (Transform child in o.transform.children.ToList()) Remove(child.gameObject);
			o.destroyed = true;
			objects.Remove(o);
			o.transform.parentTransform?.children.Remove(o.transform);
			foreach (Component c in o.components) {
				c.destroyed = true;
				if (c is MonoBehaviour b) behaviours.Remove(b);
			}
		}
	}
}
