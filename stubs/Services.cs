// Stand-in for the game engine's services (Time, Application, PlayerPrefs, Resources,
// JsonUtility, Debug, audio listener, scene manager, attributes): only what the game's scripts
// and the host call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public static class Time {
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public static class Application {
		public static int targetFrameRate;
		public static string persistentDataPath = ".";

		public static void Quit() {
			// Unlike the engine, which ends the player here, this only sends OnApplicationQuit and
			// sets a flag for the host.
			Engine.Send("OnApplicationQuit");
			Engine.quit = true;
		}
	}

	public static class QualitySettings {
		public static int vSyncCount;
	}

	public static class AudioListener {
		public static bool pause;
		public static float volume = 1;
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Resources {
		public static Object Load(string path) { return Engine.resources.GetValueOrDefault(path); }
	}

	/// <summary>Public fields, through the framework's System.Text.Json.</summary>
	public static class JsonUtility {
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		/// <summary>
		/// Dictionaries are serialized as System.Text.Json does, while the engine's JsonUtility
		/// skips them and also writes private [SerializeField] fields.
		/// </summary>
		public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
	}

	/// <summary>Kept in a file in Application.persistentDataPath, written on each change.</summary>
	public static class PlayerPrefs {
		static Prefs prefs;

		class Prefs {
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, float> floats = new Dictionary<string, float>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Prefs Loaded() {
			if (prefs == null) prefs = File.Exists(FilePath) ? JsonUtility.FromJson<Prefs>(File.ReadAllText(FilePath)) : new Prefs();
			return prefs;
		}

		internal static void Reset() { prefs = null; }

		public static int GetInt(string key) { return Loaded().ints.GetValueOrDefault(key); }
		public static float GetFloat(string key) { return Loaded().floats.GetValueOrDefault(key); }
		public static string GetString(string key) { return Loaded().strings.GetValueOrDefault(key, ""); }

		public static void SetInt(string key, int value) { Loaded().ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Loaded().floats[key] = value; Save(); }
		public static void SetString(string key, string value) { Loaded().strings[key] = value; Save(); }

		static void Save() { File.WriteAllText(FilePath, JsonUtility.ToJson(prefs)); }
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute {
		public RangeAttribute(float min, float max) {
		}
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public int buildIndex;
	}

	public static class SceneManager {
		/// <summary>Carried out at the end of the frame.</summary>
		public static void LoadScene(string sceneName) { Engine.pendingScene = Engine.scenes.IndexOf(sceneName); }

		public static void LoadSceneAsync(int sceneBuildIndex) { Engine.pendingScene = sceneBuildIndex; }

		public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.activeScene }; }

		/// <summary>
		/// The scene argument is ignored and only the kept flag is cleared; the engine moves the
		/// object into that scene.
		/// </summary>
		public static void MoveGameObjectToScene(GameObject go, Scene scene) { go.kept = false; }
	}
}
