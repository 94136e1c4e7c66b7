/*
 * Stores bools in PlayerPrefs as 1 or 0; reading gives the default for a missing key and true only
 * for 1.
 */
using UnityEngine;

public static class PlayerPrefsExtensions
{
	public static void SetBool(this PlayerPrefs  _pp, string _key, bool _value)
	{
		PlayerPrefs.SetInt(_key, _value ? 1 : 0);
	}

	public static bool GetBool(this PlayerPrefs  _pp, string _key, bool _defaultValue = false)
	{
		if (!PlayerPrefs.HasKey(_key))
		{
			return _defaultValue;
		}

		return PlayerPrefs.GetInt(_key) == 1;
	}
}
