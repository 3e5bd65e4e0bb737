using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using StandIn;
using Xunit;

// Starts the scene the program builds on a fresh engine, with its own prefs and leaderboard files.
public static class TestScene
{
    public static string PrefsPath;

    // A new prefs file (or the given one, for a later launch), the leaderboard file beside it and the
    // scene after its first frame, with LANG as the system language
    public static GameManager Start(string prefsPath = null, bool testMode = false, TestParameter param = null, string lang = "en_US.UTF-8")
    {
        Engine.Reset();
        ResetGameStatics();
        if (prefsPath == null)
        {
            prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
        }
        PrefsPath = prefsPath;
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefsPath);
        Environment.SetEnvironmentVariable("LEADERBOARD_PATH", prefsPath + ".leaderboard");
        Environment.SetEnvironmentVariable("LANG", lang);
        UnityEngine.Random.InitState(1);
        GameManager gm = SceneBuilder.Build(testMode, param);
        Engine.Frame();
        return gm;
    }

    // As in a new process: the game's static fields (first contact, remote settings, localizer,
    // sound player...) back to the values they had before the first scene
    static List<KeyValuePair<FieldInfo, object>> PV_Statics;

    static void ResetGameStatics()
    {
        if (PV_Statics == null)
        {
            PV_Statics = new List<KeyValuePair<FieldInfo, object>>();
            foreach (Type t in typeof(GameManager).Assembly.GetTypes())
            {
                if (t.ContainsGenericParameters) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsLiteral && !f.IsInitOnly) PV_Statics.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
                }
            }
        }
        foreach (KeyValuePair<FieldInfo, object> s in PV_Statics)
        {
            s.Key.SetValue(null, Copy(s.Value));
        }
    }

    // A new collection with the same items; other values as they are
    static object Copy(object v)
    {
        if (v is Array a) return a.Clone();
        if (v is IDictionary d)
        {
            IDictionary c = (IDictionary)Activator.CreateInstance(v.GetType());
            foreach (DictionaryEntry e in d) c.Add(e.Key, e.Value);
            return c;
        }
        if (v is IList l)
        {
            IList c = (IList)Activator.CreateInstance(v.GetType());
            foreach (object o in l) c.Add(o);
            return c;
        }
        return v;
    }

    // Types commands as a player would at the program's prompt
    public static void Type(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Execute(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
    }

    public static string Show()
    {
        return Program.Show();
    }

    // No script threw while the test ran
    public static void NoErrors()
    {
        Assert.Empty(Engine.Errors);
    }
}
