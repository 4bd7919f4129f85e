// Stand-in of UnityEngine.PlayerPrefs (engine stand-in, see README): kept in a file under persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            int eq = line.IndexOf('=');
                            if (eq > 0) values[Unescape(line.Substring(0, eq))] = Unescape(line.Substring(eq + 1));
                        }
                }
                return values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("=", "\\e"); }
        static string Unescape(string s) { return s.Replace("\\e", "=").Replace("\\n", "\n").Replace("\\\\", "\\"); }

        internal static void Reset() { values = null; }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "=" + Escape(p.Value)));
        }

        /// <summary>
        /// Unlike Unity, which keeps changes in memory until Save or quit, this stub rewrites the
        /// whole file on every set.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }

        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            string v; int i;
            return Values.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue)
        {
            string v; float f;
            return Values.TryGetValue(key, out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : defaultValue;
        }
    }
}
