// Stand-in for Unity's Application, Debug, Screen and SystemLanguage.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        Japanese = 22,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        [ModuleInitializer]
        internal static void Hook()
        {
            StandIn.Engine.Resetting += () =>
            {
                targetFrameRate = -1;
                Screen.autorotateToPortrait = true;
                Screen.autorotateToPortraitUpsideDown = true;
                Screen.autorotateToLandscapeLeft = true;
                Screen.autorotateToLandscapeRight = true;
            };
        }

        // From $LANG: ja → Japanese, zh_TW / zh_HK → ChineseTraditional, other zh →
        // ChineseSimplified, anything else English.
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                if (lang.StartsWith("ja", StringComparison.OrdinalIgnoreCase)) return SystemLanguage.Japanese;
                if (lang.StartsWith("zh", StringComparison.OrdinalIgnoreCase))
                {
                    string region = lang.Length >= 5 ? lang.Substring(3, 2).ToUpperInvariant() : "";
                    return region == "TW" || region == "HK" ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                }
                return SystemLanguage.English;
            }
        }

        /// <summary>
        /// Only prints the URL; Unity asks the operating system to open it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        // Saves the prefs and asks the host to stop.
        public static void Quit()
        {
            PlayerPrefs.Save();
            StandIn.Engine.QuitRequested = true;
        }
    }

    public static class Debug
    {
        // As in the editor.
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Console.WriteLine(Line(message)); }
        /// <summary>
        /// Only a text prefix marks warnings and errors here; Unity keeps them as separate log
        /// types.
        /// </summary>
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + Line(message)); }
        public static void LogError(object message) { Console.WriteLine("Error: " + Line(message)); }

        static string Line(object message) { return message == null ? "Null" : message.ToString(); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920; Unity reports the real screen or window size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }

        // No notch: the whole screen is safe.
        public static Rect safeArea { get { return new Rect(0f, 0f, width, height); } }

        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
    }
}
