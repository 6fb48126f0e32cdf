// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, held in memory and saved to a file the host names. Not Unity's code.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
	public static class PlayerPrefs {
		// Host API: the file Save writes and Load reads; null keeps the prefs in memory only.
		public static string path;
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static void SetFloat(string key, float value) => values[key] = value;
		public static void SetString(string key, string value) => values[key] = value ?? "";
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteKey(string key) => values.Remove(key);
		public static void DeleteAll() => values.Clear();

		// Replaces what is in memory with the file's contents, if the file exists.
		public static void Load() {
			values.Clear();
			if (path == null || !File.Exists(path)) return;
			foreach (var line in File.ReadAllLines(path)) {
				var p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[0]), v = Unescape(p[2]);
				switch (p[1]) {
				case "i": if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) values[key] = i; break;
				case "f": if (float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f)) values[key] = f; break;
				case "s": values[key] = v; break;
				}
			}
		}
		/// <summary>
		/// Values reach the file only when the host calls Save, and PlayerLoop.Quit never calls it,
		/// unlike Unity, which also writes preferences to disk when the application quits.
		/// </summary>
		public static void Save() {
			if (path == null) return;
			var sb = new StringBuilder();
			foreach (var kv in values) {
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : kv.Value is int i ? i.ToString(CultureInfo.InvariantCulture) : (string)kv.Value;
				sb.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(v)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(path, sb.ToString());
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s) {
			if (s.IndexOf('\\') < 0) return s;
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}
}
