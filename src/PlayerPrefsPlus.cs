using UnityEngine;

/// <summary>
/// PlayerPrefs with bools and a counter. Everything is kept as a plain PlayerPrefs int, so the
/// same key can also be read with PlayerPrefs.GetInt; a bool is 1 or 0.
/// </summary>
public static class PlayerPrefsPlus
{
	public static bool GetBool(string key, bool defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	/// <summary>
	/// Adds to the stored value, a missing key counting as 0, and returns the new value.
	/// </summary>
	public static int AddInt(string key, int amount)
	{
		int value = PlayerPrefs.GetInt(key, 0) + amount;
		PlayerPrefs.SetInt(key, value);
		return value;
	}
}
