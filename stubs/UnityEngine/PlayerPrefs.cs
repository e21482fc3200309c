// Stand-in for UnityEngine.PlayerPrefs (Unity engine): typed values kept in a text file (one key a line:
// type, key, value separated by tabs) under EngineHost.PersistentDataPath; read lazily, written by Save.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
    public static class PlayerPrefs {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(EngineHost.PersistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Values {
            get {
                if (values == null || loadedFrom != FilePath) {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, object>();
                    if (File.Exists(loadedFrom)) {
                        foreach (string line in File.ReadAllLines(loadedFrom)) {
                            string[] parts = line.Split('\t');
                            if (parts.Length == 3) {
                                string value = Unescape(parts[2]);
                                values[Unescape(parts[1])] = parts[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture)
                                    : parts[0] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
                            }
                        }
                    }
                }
                return values;
            }
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }

        static void Set(string key, object value) {
            Values[key] = value;
        }

        /// <summary>
        /// Nothing reaches the file until Save is called, whereas Unity also writes the preferences
        /// on its own when the application quits.
        /// </summary>
        public static void Save() {
            var text = new StringBuilder();
            foreach (var pair in Values) {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string value = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : string.Format(CultureInfo.InvariantCulture, "{0}", pair.Value);
                text.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllText(loadedFrom, text.ToString());
        }

        internal static void Reset() { values = null; }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s) {
            var text = new StringBuilder();
            for (int i = 0; i < s.Length; i++) {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length) {
                    c = s[++i];
                    c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
                }
                text.Append(c);
            }
            return text.ToString();
        }
    }
}
