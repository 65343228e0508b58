// Stand-in for the engine services: Time, Random, Application, PlayerPrefs, Resources, Input, Camera, Screen, Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine {
	public static class Time {
		public static float time, deltaTime, unscaledTime, unscaledDeltaTime, realtimeSinceStartup;
		public static float timeScale = 1;
		// The longest frame the game sees: deltaTime is capped at it, the unscaled times carry the whole gap.
		public static float maximumDeltaTime = 1f / 3f;
		public static int frameCount;
		internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0; timeScale = 1; frameCount = 0; }
	}

	public static class Random {
		static System.Random rng;
		/// <summary>
		/// Seeded from the "seed" setting, 1 by default, so every run draws the same numbers; Unity
		/// seeds its generator differently each run.
		/// </summary>
		static System.Random Rng { get { if (rng == null) rng = new System.Random(int.Parse(Host.Setting("seed", "1"))); return rng; } }
		internal static void Reset() { rng = null; }
		public static int Range(int min, int max) {
			if (min == max) return min;
			return min < max ? Rng.Next(min, max) : Rng.Next(max + 1, min + 1);
		}
		public static float Range(float min, float max) { return min + (float)Rng.NextDouble() * (max - min); }
		public static Vector3 insideUnitSphere { get { Vector3 v; do { v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); } while (v.sqrMagnitude > 1); return v; } }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, WebGLPlayer }

	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Application {
		public static RuntimePlatform platform { get { return (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), Host.Setting("platform", "Android"), true); } }
		public static SystemLanguage systemLanguage { get { return (SystemLanguage)Enum.Parse(typeof(SystemLanguage), Host.Setting("language", "English"), true); } }
		public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; } }
		public static string loadedLevelName { get; internal set; }
		public static string temporaryCachePath { get { return Path.Combine(Host.DataPath, "cache"); } }
		public static void OpenURL(string url) { Host.Print("OpenURL " + url); }
		public static void LoadLevel(string name) { Host.pendingScene = name; }
	}

	/// <summary>Kept in a file (prefs.json) in the data folder, one "key": "value" line each, editable by hand.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, string> prefs;
		static string File { get { return Path.Combine(Host.DataPath, "prefs.json"); } }
		internal static void Reset() { prefs = null; }
		static Dictionary<string, string> Prefs {
			get {
				if (prefs == null) prefs = System.IO.File.Exists(File) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();
				return prefs;
			}
		}
		/// <summary>
		/// Every change is written to the file at once, while Unity keeps changes in memory until
		/// Save or quit.
		/// </summary>
		static void Set(string key, string value) { Prefs[key] = value; Save(); }
		public static void Save() { System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(Prefs, Formatting.Indented)); }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int fallback) { string v; int i; return Prefs.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : fallback; }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float fallback) { string v; float f; return Prefs.TryGetValue(key, out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : fallback; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string fallback) { string v; return Prefs.TryGetValue(key, out v) ? v : fallback; }
	}

	public class TextAsset : Object {
		public string text { get; internal set; }
	}
	public class Texture : Object { public int width = 1, height = 1; }
	/// <summary>Art is missing here: every texture is a blank 1x1 placeholder.</summary>
	public class Texture2D : Texture {
		public Texture2D(int w, int h) { width = w; height = h; }
		public Texture2D(int w, int h, TextureFormat format, bool mipmap) : this(w, h) { }
		public Texture2D(int w, int h, TextureFormat format, bool mipmap, bool linear) : this(w, h) { }
		/// <summary>
		/// ReadPixels and Apply copy and upload nothing here, and EncodeToPNG gives an empty array
		/// where Unity returns the image encoded as PNG.
		/// </summary>
		public void ReadPixels(Rect source, int x, int y) { }
		public byte[] EncodeToPNG() { return new byte[0]; }
		public bool LoadImage(byte[] data) { return data != null; }
		public void Apply() { }
	}
	public enum TextureFormat { RGB24, ETC_RGB4 }
	public class AudioClip : Object { public float length; }
	/// <summary>
	/// Any name gives a new shader here; Unity's Shader.Find returns null for a shader it cannot
	/// find.
	/// </summary>
	public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }
	public class Material : Object {
		public Shader shader;
		public Texture mainTexture;
		public int renderQueue;
		public Material(Shader s) { shader = s; }
	}
	public class Renderer : Component {
		public Material material, sharedMaterial;
		public Material[] sharedMaterials;
		public bool enabled = true;
	}
	public class ParticleSystemRenderer : Renderer { }
	/// <summary>Blank effect: its particles live about a second after emission starts.</summary>
	public class ParticleSystem : Component {
		float start = Time.time;
		bool emission = true;
		public bool enableEmission { get { return emission; } set { if (value) start = Time.time; emission = value; } }
		public int particleCount { get { return emission && Time.time - start < 1f ? 1 : 0; } }
		public void Play() { enableEmission = true; }
		public void Stop() { emission = false; }
		public void Clear() { }
	}
	public class ParticleEmitter : Component {
		float start = Time.time;
		bool on = true;
		public bool emit { get { return on; } set { if (value) start = Time.time; on = value; } }
		public int particleCount { get { return on && Time.time - start < 1f ? 1 : 0; } }
	}

	public static class Resources {
		static string FindFile(string path) {
			string dir = Path.Combine(Host.ResourcesPath, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		/// <summary>Text data from src/Resources; art (textures, clips, prefabs) is a blank placeholder.</summary>
		public static Object Load(string path, Type type) {
			string file = FindFile(path);
			string name = Path.GetFileName(path);
			if (file != null && (type == typeof(TextAsset) || type == typeof(Object))) return new TextAsset { name = name, text = File.ReadAllText(file) };
			// A texture, clip or prefab is made even when no file lies at the path, whereas
			// Unity's Resources.Load gives null for a missing asset.
			if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(1, 1) { name = name };
			if (type == typeof(AudioClip)) return new AudioClip { name = name };
			if (type == typeof(GameObject)) {
				GameObject go = Host.NewPrefab(name);
				go.AddComponent<ParticleSystem>();
				return go;
			}
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object {
			string dir = Path.Combine(Host.ResourcesPath, path);
			if (!Directory.Exists(dir)) return new T[0];
			return Directory.GetFiles(dir).OrderBy(f => f).Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), typeof(T)) as T).Where(o => o != null).ToArray();
		}

		public static void UnloadUnusedAssets() { }
	}

	public enum KeyCode { None, Escape, Return, Space, Backspace, Menu }

	public static class Input {
		public static bool GetKeyDown(KeyCode key) { return Host.keysDown.Contains(key); }
	}

	public class Camera : Behaviour {
		internal static Camera mainCamera;
		/// <summary>
		/// Creates a camera when none exists; Unity's Camera.main gives null when no enabled camera
		/// is tagged MainCamera.
		/// </summary>
		public static Camera main { get { if (!mainCamera) mainCamera = new GameObject("Main Camera").AddComponent<Camera>(); return mainCamera; } }
		/// <summary>
		/// Both conversions return the point unchanged, without the projection Unity's camera
		/// applies.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
	}

	public static class Screen {
		public static int width = 720, height = 1280;
	}

	public static class Debug {
		public static bool developerConsoleVisible;
		public static bool isDebugBuild { get { return false; } }
	}
}
