// Stand-in for the Unity engine's PlayerPrefs: integer and string preferences kept in "playerprefs.txt" in Engine.DataFolder, written on each change.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class PlayerPrefs {
		// Values are int or string; loaded on first use from the current data folder.
		static Dictionary<string, object> prefs;

		static string FilePath { get { return Path.Combine(Engine.DataFolder, "playerprefs.txt"); } }

		internal static void Reload() { prefs = null; }

		// A line a key: "I" or "S", the escaped key and the escaped value, tab-separated.
		static Dictionary<string, object> Prefs {
			get {
				if (prefs == null) {
					prefs = new Dictionary<string, object>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath)) {
							string[] parts = line.Split('\t');
							if (parts.Length != 3)
								continue;
							string value = Uri.UnescapeDataString(parts[2]);
							prefs[Uri.UnescapeDataString(parts[1])] = parts[0] == "I" ? (object)int.Parse(value) : value;
						}
				}
				return prefs;
			}
		}

		public static void Save() {
			Directory.CreateDirectory(Engine.DataFolder);
			var lines = new List<string>();
			foreach (var pair in Prefs)
				lines.Add((pair.Value is int ? "I" : "S") + "\t" + Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value.ToString()));
			File.WriteAllLines(FilePath, lines);
		}

		static T Get<T>(string key, T defaultValue) {
			object value;
			return Prefs.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		static void Set(string key, object value) {
			Prefs[key] = value;
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
	}
}
