// Stand-in for the Unity engine: UnityEngine.PlayerPrefs, kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
namespace UnityEngine {
	public class PlayerPrefs {
		static readonly object s_lock = new object();
		static Dictionary<string, object> s_values;
		static string s_file;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath ?? ".", "PlayerPrefs.txt"); } }

		// Loaded the first time, and again when the host points persistentDataPath elsewhere.
		static Dictionary<string, object> Values {
			get {
				string file = FilePath;
				if (s_values != null && s_file == file) return s_values;
				s_file = file;
				s_values = new Dictionary<string, object>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file, Encoding.UTF8)) {
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Unescape(p[1]), v = Unescape(p[2]);
						if (p[0] == "i") s_values[key] = int.Parse(v, CultureInfo.InvariantCulture);
						else if (p[0] == "f") s_values[key] = float.Parse(v, CultureInfo.InvariantCulture);
						else s_values[key] = v;
					}
				return s_values;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s) {
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		static T Get<T>(string key, T defaultValue) {
			lock (s_lock) { object v; return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }
		}
		static void Set(string key, object value) {
			lock (s_lock) { Values[key] = value; Save(); }
		}

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static bool HasKey(string key) { lock (s_lock) return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (s_lock) { if (Values.Remove(key)) Save(); } }
		public static void DeleteAll() { lock (s_lock) { Values.Clear(); Save(); } }
		public static void Save() {
			lock (s_lock) {
				StringBuilder b = new StringBuilder();
				foreach (KeyValuePair<string, object> e in Values) {
					string kind = e.Value is int ? "i" : e.Value is float ? "f" : "s";
					string v = e.Value is float ? ((float)e.Value).ToString("R", CultureInfo.InvariantCulture) : e.Value is int ? ((int)e.Value).ToString(CultureInfo.InvariantCulture) : (string)e.Value;
					b.Append(kind).Append('\t').Append(Escape(e.Key)).Append('\t').Append(Escape(v)).Append('\n');
				}
				string dir = Path.GetDirectoryName(s_file);
				if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
				File.WriteAllText(s_file, b.ToString(), new UTF8Encoding(false));
			}
		}
	}
}
