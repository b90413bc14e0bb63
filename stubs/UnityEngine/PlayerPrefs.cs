// Stand-in for the engine's PlayerPrefs (UnityEngine): values by key and type, written by Save to
// a file under the user's home and read back on first use in a later run. See README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class PlayerPrefs {
		static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".platformer-playerprefs");
		static Dictionary<string, object> values;

		// Stand-in only: points the store at another file, read on next use as a new run would.
		public static void Open(string file) {
			path = file;
			values = null;
		}

		static Dictionary<string, object> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, object>();
					if (File.Exists(path)) {
						foreach (string[] p in File.ReadAllLines(path).Select(l => l.Split('\t'))) {
							values[p[1]] = p[0] == "i" ? int.Parse(p[2]) : p[0] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
						}
					}
				}
				return values;
			}
		}

		static T Get<T>(string key, T defaultValue) { return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save() {
			File.WriteAllLines(path, Values.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + kv.Key + "\t" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
		}
	}
}
