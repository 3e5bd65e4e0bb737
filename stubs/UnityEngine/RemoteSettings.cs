// Stand-in for Unity's RemoteSettings (a settings server). The values come from the key=value file
// named by $REMOTE_SETTINGS (none: no values). Updated is raised once, on the frame after the first
// handler subscribes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Only GetInt and GetFloat with a default are offered, while Unity's RemoteSettings also has
    /// GetString, GetBool, HasKey and getters without a default.
    /// </summary>
    public static class RemoteSettings
    {
        static Dictionary<string, string> values;
        static Action handlers;
        static bool scheduled;

        [ModuleInitializer]
        internal static void Hook()
        {
            StandIn.Engine.Resetting += () => { values = null; handlers = null; scheduled = false; };
        }

        public static event Action Updated
        {
            add
            {
                handlers += value;
                if (scheduled) return;
                scheduled = true;
                StandIn.Engine.Later(() => { if (handlers != null) handlers(); });
            }
            remove { handlers -= value; }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                string file = Environment.GetEnvironmentVariable("REMOTE_SETTINGS");
                if (string.IsNullOrEmpty(file) || !File.Exists(file)) return values;
                foreach (string line in File.ReadAllLines(file))
                {
                    int eq = line.IndexOf('=');
                    if (eq <= 0 || line.TrimStart().StartsWith("#")) continue;
                    values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            string s;
            int v;
            if (Values.TryGetValue(key, out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) return v;
            return defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string s;
            float v;
            if (Values.TryGetValue(key, out s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) return v;
            return defaultValue;
        }
    }
}
