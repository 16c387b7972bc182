using UnityEngine;

/// <summary>
/// Saved values over PlayerPrefs; every save is written at once, so it survives a restart.
/// </summary>
public static class SgData
{
	public static void SaveInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value); PlayerPrefs.Save();
	}

	public static int LoadInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SaveBool(string key, bool value)
	{
		SaveInt(key, value == true ? 1 : 0);
	}

	public static bool LoadBool(string key, bool defaultValue)
	{
		return LoadInt(key, defaultValue == true ? 1 : 0) != 0;
	}

	public static void SaveFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(key, value); PlayerPrefs.Save();
	}

	public static float LoadFloat(string key, float defaultValue)
	{
		return PlayerPrefs.GetFloat(key, defaultValue);
	}
}
