// Stand-in for the Unity engine's PlayerPrefs, kept in a file under Application.persistentDataPath; Unity is not available here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, KeyValuePair<char, string>> s_Prefs;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, KeyValuePair<char, string>> Prefs
		{
			get { if (s_Prefs == null) Reload(); return s_Prefs; }
		}

		// File lines: type letter (i, f, s), tab, key, tab, value; key and value escaped.
		internal static void Reload()
		{
			s_Prefs = new Dictionary<string, KeyValuePair<char, string>>();
			string path = FilePath;
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3 || parts[0].Length != 1) continue;
				s_Prefs[Unescape(parts[1])] = new KeyValuePair<char, string>(parts[0][0], Unescape(parts[2]));
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					b.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else b.Append(c);
			}
			return b.ToString();
		}

		public static void Save()
		{
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, KeyValuePair<char, string>> p in Prefs)
				b.Append(p.Value.Key).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(p.Value.Value)).Append('\n');
			File.WriteAllText(FilePath, b.ToString(), new UTF8Encoding(false));
		}

		static void Set(string key, char type, string value)
		{
			Prefs[key] = new KeyValuePair<char, string>(type, value);
			// Every set writes the whole file straight away in this stub, unlike Unity, which
			// keeps changes in memory until Save is called or the application quits.
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			KeyValuePair<char, string> v;
			int r;
			if (Prefs.TryGetValue(key, out v) && v.Key == 'i' && int.TryParse(v.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out r)) return r;
			return defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			KeyValuePair<char, string> v;
			float r;
			if (Prefs.TryGetValue(key, out v) && v.Key == 'f' && float.TryParse(v.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out r)) return r;
			return defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			KeyValuePair<char, string> v;
			if (Prefs.TryGetValue(key, out v) && v.Key == 's') return v.Value;
			return defaultValue;
		}
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
	}
}
