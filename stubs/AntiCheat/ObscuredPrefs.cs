// Stand-in for Anti-Cheat Toolkit's ObscuredPrefs (CodeStage.AntiCheat.ObscuredTypes): values kept in the engine's
// PlayerPrefs as they are, each with a check value under "<key>.check"; a value whose check does not match (edited by
// hand in the prefs file) raises onAlterationDetected when it is read (once per key until it is set again).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		public static Action onAlterationDetected;

		const string CheckSuffix = ".check";
		static readonly HashSet<string> reported = new HashSet<string>();
		static bool hooked;

		static ObscuredPrefs() { Hook(); }

		static string Check(string key, string type, string value)
		{
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes("prefs-check|" + type + "|" + key + "|" + value));
			return Convert.ToHexString(hash, 0, 12);
		}

		static void Stamp(string key, string type, string value)
		{
			Hook();
			PlayerPrefs.SetString(key + CheckSuffix, Check(key, type, value));
			reported.Remove(key);
		}

		static void Verify(string key, string type, string value)
		{
			Hook();
			if (PlayerPrefs.GetString(key + CheckSuffix) == Check(key, type, value) || !reported.Add(key)) return;
			if (onAlterationDetected != null) onAlterationDetected();
		}

		static void Hook()
		{
			if (hooked) return;
			hooked = true;
			Host.OnReset += Reset;
		}

		static void Reset()
		{
			reported.Clear();
			onAlterationDetected = null;
			hooked = false;
			Host.OnReset -= Reset;
		}

		public static void SetInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
			Stamp(key, "int", value.ToString());
		}

		public static int GetInt(string key)
		{
			if (!PlayerPrefs.HasKey(key)) return 0;
			int value = PlayerPrefs.GetInt(key);
			Verify(key, "int", value.ToString());
			return value;
		}

		public static void SetString(string key, string value)
		{
			PlayerPrefs.SetString(key, value);
			Stamp(key, "string", value);
		}

		public static string GetString(string key)
		{
			if (!PlayerPrefs.HasKey(key)) return string.Empty;
			string value = PlayerPrefs.GetString(key);
			Verify(key, "string", value);
			return value;
		}

		public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }

		public static void DeleteKey(string key)
		{
			PlayerPrefs.DeleteKey(key);
			PlayerPrefs.DeleteKey(key + CheckSuffix);
			reported.Remove(key);
		}

		public static void Save() { PlayerPrefs.Save(); }
	}
}
