/*
 * Passes each read and write straight to Unity's PlayerPrefs, with the same key and default;
 * IncFloat adds a read-modify-write on top. Nothing here calls PlayerPrefs.Save, so writes are
 * kept on disk only when Unity saves the prefs.
 */
using UnityEngine;

/// <summary>
/// The game's reads and writes of PlayerPrefs go through here.
/// </summary>
public static class PlayerPrefsWrapper
{
    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static float GetFloat(string key, float defaultValue = 0f)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static string GetString(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// An absent key reads as 0, so IncFloat(key, 2.5f) on a new key stores 2.5.
    /// </summary>
    public static void IncFloat(string key, float amount)
    {
        SetFloat(key, GetFloat(key, 0f) + amount);
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }
}
