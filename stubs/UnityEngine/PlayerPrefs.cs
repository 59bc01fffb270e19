// Stand-in for the Unity engine: PlayerPrefs (typed keys in memory, in the host's file when named).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine {
	public static class PlayerPrefs {
		static Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int) v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is float ? (float) v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is string ? (string) v : defaultValue; }
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { prefs.Remove(key); }
		public static void DeleteAll() { prefs.Clear(); }

		// The file: one key a line, "type<TAB>key<TAB>value" with tabs, newlines and backslashes escaped.
		public static void Save() {
			// With no host file named, Save writes nothing, so the prefs live only in memory for
			// the run, unlike Unity, which stores them on disk.
			if (Host.PrefsFile == null) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> p in prefs)
				sb.Append(p.Value is int ? "i" : p.Value is float ? "f" : "s").Append('\t').Append(Escape(p.Key)).Append('\t')
					.Append(Escape(p.Value is float ? ((float) p.Value).ToString("R") : p.Value.ToString())).Append('\n');
			File.WriteAllText(Host.PrefsFile, sb.ToString());
		}

		internal static void Load(string file) {
			prefs.Clear();
			if (file == null || !File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file)) {
				string[] f = line.Split('\t');
				if (f.Length != 3) continue;
				string value = Unescape(f[2]);
				prefs[Unescape(f[1])] = f[0] == "i" ? (object) int.Parse(value) : f[0] == "f" ? (object) float.Parse(value) : value;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s) {
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}
}
