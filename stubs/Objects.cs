// Stand-in for the game engine's object model (Object, GameObject, Component, MonoBehaviour,
// Transform): only what the game's scripts and the host call. Not the engine itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

		public static Object Instantiate(Object original) {
			// Runs the prefab's builder instead of copying, so only objects made by Engine.Prefab
			// can be instantiated; Unity clones any object.
			GameObject copy = Engine.Build((GameObject)original);
			Engine.Awaken();
			return copy;
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			GameObject copy = Engine.Build((GameObject)(Object)original);
			Vector3 position = copy.transform.localPosition;
			Quaternion rotation = copy.transform.localRotation;
			copy.transform.parent = parent;
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			Engine.Awaken();
			return (T)(Object)copy;
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			GameObject copy = Engine.Build((GameObject)(Object)original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.Awaken();
			return (T)(Object)copy;
		}

		public static void Destroy(Object obj) {
			// Passing a component here fails the GameObject cast; Unity destroys just that
			// component.
			if (obj) Engine.destroying.Add((GameObject)obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			((GameObject)target).kept = true;
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal Func<GameObject> builder; // set on a prefab: how the host builds a copy
		internal bool kept; // survives scene loads
		bool activeSelf = true;
		public Transform transform;

		public GameObject(string name, params Type[] components) {
			this.name = name;
			transform = (Transform)Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
			foreach (Type type in components.Where(t => t != typeof(RectTransform))) {
				Attach((Component)Activator.CreateInstance(type));
			}
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// This only sets the flag, and Awake waits for the next Awaken, whereas Unity runs Awake
		/// at once on first activation.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public T AddComponent<T>() where T : Component, new() { return (T)Attach(new T()); }

		public static GameObject Find(string name) {
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		Component Attach(Component component) {
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour behaviour) Engine.behaviours.Add(behaviour);
			return component;
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;

		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
	}

	public class Transform : Component {
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = new Quaternion(0, 0, 0, 1);
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position {
			// Parent scale is ignored here; Unity's world position includes it.
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		/// <summary>Setting the parent keeps the world position and rotation.</summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public int childCount { get { return children.Count; } }

		/// <summary>
		/// Matches direct children by exact name only; Unity also accepts a path such as a/b.
		/// </summary>
		public Transform Find(string name) { return children.Find(child => child.name == name); }

		public Transform GetChild(int index) { return children[index]; }

		public void Translate(Vector3 translation) { position = position + rotation * translation; }
	}

	public class RectTransform : Transform {
	}
}
