/*
 * Wraps PlayerPrefs and tracks whether anything changed since the last save, so SaveData writes to
 * disk only after a set or delete. Pending changes are also saved when the application is paused.
 */
using UnityEngine;

public class PlayerPrefsService : MonoBehaviour
{
	/// <summary>
	/// True after any set or delete until SaveData writes; the getters never change it.
	/// </summary>
	private bool dirtyFlag = false;
	
	public void SetInt(string key, int value)
	{
		dirtyFlag = true;
		PlayerPrefs.SetInt(key, value);
	}

	public int GetInt(string key)
	{
		return PlayerPrefs.GetInt(key);
	}

	public int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public void SetFloat(string key, float value)
	{
		dirtyFlag = true;
		PlayerPrefs.SetFloat(key, value);
	}

	public float GetFloat(string key)
	{
		return PlayerPrefs.GetFloat(key);
	}

	public float GetFloat(string key, float defaultValue)
	{
		return PlayerPrefs.GetFloat(key, defaultValue);
	}

	public void SetString(string key, string value)
	{
		dirtyFlag = true;
		PlayerPrefs.SetString(key, value);
	}
	
	public string GetString(string key)
	{
		return PlayerPrefs.GetString(key);
	}
	
	public string GetString(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}


	public void DeleteKey(string key)
	{
		// Marks the data dirty only when the key exists, so deleting a missing key does not force
		// a save.
		if (HasKey(key))
		{
			dirtyFlag = true;
			PlayerPrefs.DeleteKey(key);
		}
	}

	public void DeleteAll()
	{
		dirtyFlag = true;
		PlayerPrefs.DeleteAll();
	}
	
	public bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}


	/// <summary>
	/// Skips PlayerPrefs.Save when nothing has changed since the last call.
	/// </summary>
	public void SaveData()
	{
		if (dirtyFlag)
		{
			PlayerPrefs.Save();
			dirtyFlag = false;
		}
	}
	
	/// <summary>
	/// Called with true when the app goes to the background, so changes are written before a pause.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			SaveData();
		}
	}
}
