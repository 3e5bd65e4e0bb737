// Stand-in for Unity's PlayerPrefs. Kept in memory, read from the file at first use and written by
// Save() (and Application.Quit). The file is $PLAYERPREFS_PATH, or PlayerPrefs.txt in the working
// folder. One key a line: type (i, f or s), key and value separated by tabs; backslash, tab, CR and
// newline inside keys and values are written as \\, \t, \r and \n.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's PlayerPrefs, this stub offers neither HasKey nor DeleteKey, so a key can only
    /// be removed by DeleteAll.
    /// </summary>
    public static class PlayerPrefs
    {
        static SortedDictionary<string, object> values;   // int, float or string by key
        static string file;

        [ModuleInitializer]
        internal static void Hook()
        {
            StandIn.Engine.Resetting += () => { values = null; file = null; };
        }

        static SortedDictionary<string, object> Values
        {
            get
            {
                if (values == null) LoadFile();
                return values;
            }
        }

        static void LoadFile()
        {
            values = new SortedDictionary<string, object>(StringComparer.Ordinal);
            string env = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
            file = string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.txt") : env;
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]);
                string text = Unescape(parts[2]);
                int i;
                float f;
                if (parts[0] == "i" && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) values[key] = i;
                else if (parts[0] == "f" && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) values[key] = f;
                else if (parts[0] == "s") values[key] = text;
            }
        }

        public static void Save()
        {
            SortedDictionary<string, object> all = Values;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in all)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string text = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture)
                    : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(file));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(file, sb.ToString());
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'r' ? '\r' : n == 'n' ? '\n' : n);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        // A key of another type reads as the default, as in the engine.
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }

        public static void DeleteAll() { Values.Clear(); }
    }
}
