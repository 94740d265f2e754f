using UnityEngine;

/// <summary>
/// Terms-of-service state: the birthday given with the terms, sent with gold purchases.
/// </summary>
public class TOSService : MonoBehaviour
{
	private const string keyBirthday = "TOSBirthday";

	private string birthday;

	public void Init()
	{
		birthday = PlayerPrefs.HasKey(keyBirthday) ? PlayerPrefs.GetString(keyBirthday) : null;
	}

	/// <summary>
	/// null while no birthday is known.
	/// </summary>
	public string GetBirthday()
	{
		return birthday;
	}
}
