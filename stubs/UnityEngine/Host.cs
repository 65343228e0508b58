// Stand-in for the Unity engine host: settings, the simulated clock, the frame loop and the scene registry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Host {
		public const float FrameTime = 1f / 30f;
		public static Dictionary<string, string> Settings = new Dictionary<string, string>();
		public static List<string> Printed = new List<string>();
		public static event Action Tick;
		public static event Action OnReset;
		public static string DataPath { get { string d = Setting("data", "data"); Directory.CreateDirectory(d); return d; } }
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> toDestroy = new List<Object>();
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string pendingScene;
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static string Setting(string key, string fallback) {
			string v;
			return Settings.TryGetValue(key, out v) && v != null ? v : fallback;
		}

		public static void Print(string line) {
			Printed.Add(line);
			Console.WriteLine(line);
		}

		/// <summary>The live scene roots, DontDestroyOnLoad ones included, in creation order.</summary>
		public static List<GameObject> Roots { get { return objects.FindAll(o => o.transform.parent == null && !o.destroyed); } }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void LoadScene(string name) {
			foreach (GameObject go in objects.ToArray()) {
				if (go.transform.parent == null && !go.dontDestroy) Object.DestroyImmediate(go);
			}
			Application.loadedLevelName = name;
			scenes[name]();
		}

		/// <summary>A prefab: a GameObject out of the scene that Instantiate copies (children parented to it join it).</summary>
		public static GameObject NewPrefab(string name) { return new GameObject(name, true); }

		internal static List<KeyValuePair<float, Action>> delayed = new List<KeyValuePair<float, Action>>();
		internal static void Delay(float seconds, Action a) { delayed.Add(new KeyValuePair<float, Action>(Time.time + seconds, a)); }

		public static void PressKey(KeyCode key) { keysDown.Add(key); }

		/// <summary>The project's script execution order: Start/Update/LateUpdate of a type listed here run after
		/// those of lower order (0 when not listed), in creation order otherwise.</summary>
		public static Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();

		/// <summary>Start of the behaviours made since the last frame, as the engine runs it before it takes input.</summary>
		public static void StartNew() { foreach (MonoBehaviour b in Ordered()) b.CallStart(); }

		static MonoBehaviour[] Ordered() {
			int order;
			return behaviours.OrderBy(b => ExecutionOrder.TryGetValue(b.GetType(), out order) ? order : 0).ToArray();
		}

		/// <summary>Runs one frame of 1/30 s on the simulated clock.</summary>
		public static void RunFrame() { RunFrame(FrameTime); }

		public static void RunFrame(float seconds) {
			Time.frameCount++;
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = Mathf.Min(seconds, Time.maximumDeltaTime) * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.unscaledTime += seconds;
			Time.realtimeSinceStartup += seconds;
			StartNew();
			foreach (MonoBehaviour b in Ordered()) if (b.Running) b.Call("Update");
			foreach (MonoBehaviour b in behaviours.ToArray()) b.StepRoutines(false);
			foreach (MonoBehaviour b in Ordered()) if (b.Running) b.Call("LateUpdate");
			foreach (KeyValuePair<float, Action> d in delayed.ToArray()) if (Time.time >= d.Key - 0.0001f) { delayed.Remove(d); d.Value(); }
			if (Tick != null) Tick();
			foreach (MonoBehaviour b in behaviours.ToArray()) b.StepRoutines(true);
			keysDown.Clear();
			Object[] dying = toDestroy.ToArray();
			toDestroy.Clear(); // what their OnDestroy destroys goes at the next frame's end
			foreach (Object o in dying) Object.DestroyImmediate(o);
			if (pendingScene != null) {
				string s = pendingScene;
				pendingScene = null;
				LoadScene(s);
			}
		}

		public static void RunFor(float seconds) {
			for (float t = 0; t < seconds - 0.0001f; t += FrameTime) RunFrame();
		}

		/// <summary>Sends OnApplicationPause (or OnApplicationQuit) to every live behaviour.</summary>
		public static void SendToAll(string message, object arg) {
			foreach (MonoBehaviour b in behaviours.ToArray()) if (b) b.Call(message, arg);
		}

		public static void Reset() {
			foreach (GameObject go in objects.ToArray()) go.destroyed = true;
			objects.Clear();
			behaviours.Clear();
			toDestroy.Clear();
			delayed.Clear();
			pendingScene = null;
			keysDown.Clear();
			Printed.Clear();
			Time.Reset();
			Random.Reset();
			PlayerPrefs.Reset();
			Camera.mainCamera = null;
			if (OnReset != null) OnReset();
		}
	}
}
