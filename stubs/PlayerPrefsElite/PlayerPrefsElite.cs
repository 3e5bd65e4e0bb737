// Stand-in for the PlayerPrefsElite encrypted-prefs package: values are stored as they are through
// UnityEngine.PlayerPrefs (booleans as 0/1). The key index names which secret key the package would
// sign the value with; no key is made or checked here, so the index is accepted and not used.
using UnityEngine;

public static class PlayerPrefsElite
{
    public static int GetInt(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    public static float GetFloat(string key)
    {
        return PlayerPrefs.GetFloat(key);
    }

    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(key);
    }

    public static bool GetBoolean(string key)
    {
        return PlayerPrefs.GetInt(key) != 0;
    }

    public static void SetInt(string key, int value, int keyIndex = 0)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static void SetFloat(string key, float value, int keyIndex = 0)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static void SetString(string key, string value, int keyIndex = 0)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static void SetBoolean(string key, bool value, int keyIndex = 0)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
