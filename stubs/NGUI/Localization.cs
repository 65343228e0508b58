// Stands in for NGUI's Localization (CSV dictionary, current language) and UILocalize (a label showing a key).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	// key -> (the language names of its file, its values in that order)
	static readonly Dictionary<string, KeyValuePair<string[], string[]>> mDictionary = new Dictionary<string, KeyValuePair<string[], string[]>>();
	static string mLanguage;
	static string mFirstLanguage;

	static Localization() { Host.OnReset += () => { mDictionary.Clear(); mLanguage = null; mFirstLanguage = null; }; }

	// The language in use; setting it re-localizes every enabled UILocalize. Unknown language: the first column.
	public static string language {
		get { return mLanguage ?? mFirstLanguage; }
		set {
			mLanguage = value;
			foreach (UILocalize loc in UILocalize.Active()) loc.Localize();
		}
	}

	public static bool LoadCSV(TextAsset asset, bool merge = false)
	{
		return asset != null && LoadCSV(asset.text, merge);
	}

	// "KEY,<Language>,..." then one key per line; fields may be quoted ("" inside, commas and newlines allowed).
	static bool LoadCSV(string text, bool merge)
	{
		List<List<string>> rows = ParseCSV(text.TrimStart('\uFEFF'));
		if (rows.Count == 0 || rows[0].Count < 2) return false;
		if (!merge) { mDictionary.Clear(); mFirstLanguage = null; }
		string[] languages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
		if (mFirstLanguage == null) mFirstLanguage = languages[0];
		for (int i = 1; i < rows.Count; i++) {
			List<string> row = rows[i];
			if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
			mDictionary[row[0]] = new KeyValuePair<string[], string[]>(languages, row.GetRange(1, row.Count - 1).ToArray());
		}
		return true;
	}

	static List<List<string>> ParseCSV(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false, any = false;
		for (int i = 0; i < text.Length; i++) {
			char c = text[i];
			if (quoted) {
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') { quoted = true; any = true; }
			else if (c == ',') { row.Add(field.ToString()); field.Length = 0; any = true; }
			else if (c == '\n' || c == '\r') {
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
				row = new List<string>(); field.Length = 0; any = false;
			}
			else { field.Append(c); any = true; }
		}
		if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
		return rows;
	}

	public static bool Exists(string key) { return key != null && mDictionary.ContainsKey(key); }

	// The key's text in the current language; the key itself when it is missing.
	public static string Get(string key)
	{
		KeyValuePair<string[], string[]> entry;
		if (key == null || !mDictionary.TryGetValue(key, out entry)) return key;
		string[] values = entry.Value;
		if (values.Length == 0) return key;
		int index = mLanguage == null ? 0 : Array.IndexOf(entry.Key, mLanguage);
		if (index < 0 || index >= values.Length) index = 0;
		return values[index];
	}
}

public class UILocalize : MonoBehaviour
{
	static readonly List<UILocalize> mActive = new List<UILocalize>();

	public string key;

	internal static UILocalize[] Active()
	{
		mActive.RemoveAll(l => l == null);
		return mActive.ToArray();
	}

	void OnEnable()
	{
		if (!mActive.Contains(this)) mActive.Add(this);
		Localize();
	}

	void OnDisable() { mActive.Remove(this); }

	// This project's NGUI: switch to another key and show its text at once.
	public void ChangeKey(string newKey)
	{
		key = newKey;
		Localize();
	}

	internal void Localize()
	{
		if (string.IsNullOrEmpty(key)) return;
		UILabel label = GetComponent<UILabel>();
		if (label != null) label.text = Localization.Get(key);
	}
}
