using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The start: does the engine host's part for the game and nothing more. It loads the scenes, runs frames on the
/// simulated clock, delivers taps, keys and pauses, and shows what the screen would show. The tests drive the
/// same calls.
/// </summary>
public class Player {
	public Player(params string[] args) {
		FreshProcess();
		Host.Reset();
		Host.Settings.Clear();
		for (int i = 0; i + 1 < args.Length; i += 2) Host.Settings[args[i].TrimStart('-')] = args[i + 1];
		Scenes.Register();
	}

	/// <summary>
	/// A start is a new process: the game's static fields go back to their initial values (zeroed, then each static
	/// constructor run again through its entry point, since reflection runs one only once).
	/// </summary>
	static unsafe void FreshProcess() {
		foreach (Type t in typeof(GameManager).Assembly.GetTypes()) {
			if (t.ContainsGenericParameters) continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			}
		}
		foreach (Type t in typeof(GameManager).Assembly.GetTypes()) {
			if (!t.ContainsGenericParameters && t.TypeInitializer != null) ((delegate*<void>)t.TypeInitializer.MethodHandle.GetFunctionPointer())();
		}
	}

	/// <summary>Loads the first scene and runs its first frame.</summary>
	public void Load() {
		Host.LoadScene(Scenes.Title);
		Host.RunFrame();
	}

	public void Wait(float seconds) { Host.RunFor(seconds); }

	/// <summary>Taps the object at that path (as NGUI would, after the Start of new objects) and runs one frame; false
	/// when it took no tap.</summary>
	public bool Tap(string path) {
		Host.StartNew();
		bool taken = UICamera.Tap(Find(path));
		Host.RunFrame();
		return taken;
	}

	/// <summary>Holds a touch on the object that long, then lifts it; returns the tooltip shown then (or null).</summary>
	public string Hold(string path, float seconds) {
		GameObject go = Find(path);
		Host.StartNew();
		UICamera.Press(go, true);
		Host.RunFor(seconds);
		string tooltip = UITooltip.current;
		UICamera.Press(go, false);
		Host.RunFrame();
		return tooltip;
	}

	public void Key(string name) {
		Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), name, true));
		Host.RunFrame();
	}

	public void Pause() { Host.SendToAll("OnApplicationPause", true); }

	public void Resume() {
		Host.SendToAll("OnApplicationPause", false);
		Host.RunFrame();
	}

	/// <summary>The app goes to the background, one frame lasts that long, then it comes back.</summary>
	public void Away(float seconds) {
		Pause();
		Host.RunFrame(seconds);
		Resume();
	}

	public void Quit() {
		Host.SendToAll("OnApplicationQuit", null);
		Host.Reset();
	}

	public string Prefs(string key) { return PlayerPrefs.GetString(key, null); }

	/// <summary>The object at a path from a scene root, "a/b/c"; "name[i]" picks the i-th of same-named ones.</summary>
	public static GameObject Find(string path) {
		List<GameObject> level = Host.Roots;
		GameObject found = null;
		foreach (string part in path.Trim('/').Split('/')) {
			string name = part;
			int index = 0;
			int open = part.IndexOf('[');
			if (open > 0) { name = part.Substring(0, open); index = int.Parse(part.Substring(open + 1).TrimEnd(']')); }
			List<GameObject> same = level.FindAll(g => g.name == name);
			if (index >= same.Count) throw new ArgumentException("no object at " + path);
			found = same[index];
			level = new List<GameObject>();
			foreach (Transform t in found.transform) level.Add(t.gameObject);
		}
		return found;
	}

	/// <summary>Active objects with what they show: label text, sprite, toggle and slider values.</summary>
	public string Screen(string path = null) {
		StringBuilder sb = new StringBuilder();
		if (path != null) Show(Find(path), path, sb);
		else foreach (GameObject r in Host.Roots) Show(r, r.name, sb);
		return sb.ToString();
	}

	static void Show(GameObject go, string path, StringBuilder sb) {
		if (!go.activeInHierarchy) return;
		List<string> parts = new List<string>();
		UILabel label = go.GetComponent<UILabel>();
		if (label != null && !Covered(label)) parts.Add("\"" + label.text + "\"");
		UISprite sprite = go.GetComponent<UISprite>();
		if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName) && !Covered(sprite)) parts.Add("sprite=" + sprite.spriteName + (sprite.isGray ? " (gray)" : "") + " x=" + go.transform.position.x.ToString("0", CultureInfo.InvariantCulture));
		UIToggle toggle = go.GetComponent<UIToggle>();
		if (toggle != null) parts.Add(toggle.value ? "[on]" : "[off]");
		UISlider slider = go.GetComponent<UISlider>();
		if (slider != null) parts.Add("slider=" + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
		if (go.GetComponent<UIEventListener>() != null) parts.Add("[button]");
		if (parts.Count > 0) sb.AppendLine(path + ": " + string.Join(" ", parts));
		Dictionary<string, int> seen = new Dictionary<string, int>();
		foreach (Transform t in go.transform) {
			int n;
			seen.TryGetValue(t.name, out n);
			seen[t.name] = n + 1;
			Show(t.gameObject, path + "/" + t.name + (n > 0 ? "[" + n + "]" : ""), sb);
		}
	}

	/// <summary>A widget under an opaque sprite of a higher depth on its panel (a card face down on its number) is not
	/// seen.</summary>
	static bool Covered(UIWidget w) {
		foreach (UISprite s in UnityEngine.Object.FindObjectsOfType<UISprite>()) {
			Vector3 d = w.transform.position - s.transform.position;
			if (s.depth > w.depth && !string.IsNullOrEmpty(s.spriteName) && Mathf.Abs(d.x) < s.width / 2f && Mathf.Abs(d.y) < s.height / 2f
				&& s.GetComponentInParent<UIPanel>() == w.GetComponentInParent<UIPanel>()) return true;
		}
		return false;
	}

	/// <summary>Runs one typed command; returns what it prints (null for quit).</summary>
	public string Run(string line) {
		string[] w = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return "";
		string arg = w.Length > 1 ? w[1].Trim() : null;
		switch (w[0]) {
			case "wait": Wait(Seconds(arg)); return "";
			case "tap": {
				if (Tap(arg)) return "";
				GameObject top = UICamera.hoveredObject;
				return "(no tap: " + arg + (top != null && top != Find(arg) ? " is under " + PathOf(top.transform) : " is hidden, disabled or touch is off") + ")";
			}
			case "hold": {
				int sp = arg.LastIndexOf(' ');
				string tooltip = Hold(arg.Substring(0, sp), Seconds(arg.Substring(sp + 1)));
				return tooltip == null ? "" : "tooltip: " + tooltip;
			}
			case "key": Key(arg); return "";
			case "away": Away(Seconds(arg)); return "";
			case "pause": Pause(); return "";
			case "resume": Resume(); return "";
			case "screen": return Screen(arg);
			case "prefs": return Prefs(arg) ?? "(none)";
			case "quit": Quit(); return null;
		}
		return "unknown command: " + w[0];
	}

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	static float Seconds(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
