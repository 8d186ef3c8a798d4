/*
 * Passes each key and value straight to Unity's PlayerPrefs, with no prefix or change, so keys
 * read through PlayerPrefs directly match these. The Get calls return the given default where a
 * key is absent. Nothing here calls PlayerPrefs.Save.
 */
using UnityEngine;

/// <summary>
/// The saved game's keys (profile and timers), kept through <c>PlayerPrefs</c>.
/// </summary>
public static class SPlayerPrefs
{
    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }
}
