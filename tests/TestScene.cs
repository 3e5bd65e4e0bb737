using System;
using System.IO;
using StandIn;
using Xunit;

// Starts the scene the program builds on a fresh engine, with its own prefs file.
public static class TestScene
{
    public static string PrefsPath;

    // A new prefs file (or the given one, for a later launch) and the scene after its first frame
    public static GameManager Start(string prefsPath = null, bool testMode = false, TestParameter param = null)
    {
        Engine.Reset();
        if (prefsPath == null)
        {
            prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
        }
        PrefsPath = prefsPath;
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefsPath);
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        UnityEngine.Random.InitState(1);
        GameManager gm = SceneBuilder.Build(testMode, param);
        Engine.Frame();
        return gm;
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

    // No script threw while the job ran
    public static void NoErrors()
    {
        Assert.Empty(Engine.Errors);
    }
}
