/*
 * Wraps Unity's PlayerPrefs with typed reads that return the caller's default for a missing key,
 * and writes that flush to disk only when save is true or Save is called. Bools share the int
 * store, so GetInt and GetBool read the same entry.
 */
using UnityEngine;

/// <summary>
/// The game's access to PlayerPrefs: typed reads with defaults, writes that save at once when asked
/// (save: true), and bools kept as 1 or 0.
/// </summary>
public static class PlayerPrefManager
{
	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static string GetString(string key, string defaultValue = "")
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static int GetInt(string key, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static float GetFloat(string key, float defaultValue = 0.0f)
	{
		return PlayerPrefs.GetFloat(key, defaultValue);
	}

	public static bool GetBool(string key, bool defaultValue = false)
	{
		// Any nonzero int reads as true, so a key set with Set(key, 5) gives true. The default
		// becomes 1 or 0, so a missing key returns it unchanged.
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	public static void Set(string key, string value, bool save = false)
	{
		PlayerPrefs.SetString(key, value);
		SaveIf(save);
	}

	public static void Set(string key, int value, bool save = false)
	{
		PlayerPrefs.SetInt(key, value);
		SaveIf(save);
	}

	public static void Set(string key, float value, bool save = false)
	{
		PlayerPrefs.SetFloat(key, value);
		SaveIf(save);
	}

	public static void Set(string key, bool value, bool save = false)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
		SaveIf(save);
	}

	public static void Delete(string key, bool save = false)
	{
		PlayerPrefs.DeleteKey(key);
		SaveIf(save);
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}

	private static void SaveIf(bool save)
	{
		if (save)
		{
			PlayerPrefs.Save();
		}
	}
}
