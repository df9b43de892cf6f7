// Stand-in for UnityEngine.PlayerPrefs (Unity 4).
// Really does: keeps the values in memory and, when the environment variable PLAYERPREFS_FILE names a file,
// loads them from it at first use and writes them to it on every Set, Delete and Save, so a second start sees
// the first one's save. The file is JSON: {"ints":{...},"floats":{...},"strings":{...}}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;

		static string File_ { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE"); } }

		static Store S
		{
			get
			{
				if (store != null) return store;
				string file = File_;
				store = !string.IsNullOrEmpty(file) && File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
				return store;
			}
		}

		public static void Save()
		{
			string file = File_;
			if (string.IsNullOrEmpty(file)) return;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
			File.WriteAllText(file, JsonSerializer.Serialize(S, new JsonSerializerOptions { WriteIndented = true }));
		}

		internal static void ResetCache() { store = null; }

		static void Remove(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }

		public static void SetInt(string key, int value) { Remove(key); S.ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Remove(key); S.floats[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); S.strings[key] = value ?? ""; Save(); }
		public static int GetInt(string key, int defaultValue = 0) { return S.ints.TryGetValue(key, out var v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return S.floats.TryGetValue(key, out var v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return S.strings.TryGetValue(key, out var v) ? v : defaultValue; }
		public static bool HasKey(string key) { return S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key); }
		public static void DeleteKey(string key) { Remove(key); Save(); }
	}
}
