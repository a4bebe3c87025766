// Part of the stand-in for the Unity engine: saved preferences, kept in a file (PlayerPrefs.json).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// key -> "i:", "f:" or "s:" followed by the value, so each key keeps its type.
		static Dictionary<string, string> prefs = new Dictionary<string, string>();
		static string file;

		internal static void Load(string path)
		{
			file = path;
			prefs = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
		}

		static string Get(string key, char type)
		{
			return prefs.TryGetValue(key, out string v) && v[0] == type ? v.Substring(2) : null;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v = Get(key, 'i');
			return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			string v = Get(key, 'f');
			return v != null ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Get(key, 's') ?? defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			prefs[key] = "i:" + value.ToString(CultureInfo.InvariantCulture);
		}

		public static void SetFloat(string key, float value)
		{
			prefs[key] = "f:" + value.ToString("R", CultureInfo.InvariantCulture);
		}

		public static void SetString(string key, string value)
		{
			prefs[key] = "s:" + value;
		}

		public static bool HasKey(string key)
		{
			return prefs.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			prefs.Remove(key);
		}

		public static void DeleteAll()
		{
			prefs.Clear();
		}

		public static void Save()
		{
			// Nothing is written until Load has given a path; Unity always has a place to store
			// preferences.
			if (file != null)
				File.WriteAllText(file, JsonSerializer.Serialize(prefs));
		}
	}
}
