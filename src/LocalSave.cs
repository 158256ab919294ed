using UnityEngine;

/// <summary>
/// ローカル保存（PlayerPrefs）
/// The saves' key/value store. SetString reports false when the store refuses the write (a full
/// store throws PlayerPrefsException), so callers can ask for a retry.
/// </summary>
public static class LocalSave
{
	public static bool SetString(string key, string value)
	{
		try
		{
			PlayerPrefs.SetString(key, value);
		}
		catch (PlayerPrefsException e)
		{
			Debug.LogError("LocalSave.SetString(" + key + ") : " + e.Message);
			return false;
		}
		return true;
	}

	public static string GetString(string key)
	{
		return PlayerPrefs.GetString(key);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}

	public static void DeleteAll()
	{
		PlayerPrefs.DeleteAll();
	}

	// ディスクへ書き出し
	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
