/*
 * Null-or-empty test for dictionaries, and a key test that also needs a non-null value whose
 * ToString is non-empty.
 */
using System.Collections.Generic;

public static class DictionaryExtensions
{
	public static bool IsNullOrEmpty<T1, T2>(this Dictionary<T1, T2> _dict)
	{
		return _dict == null || _dict.Count == 0;
	}

	public static bool Has<T1, T2>(this Dictionary<T1, T2> _dict, T1 _key)
	{
		if (_dict == null || !_dict.ContainsKey(_key))
		{
			return false;
		}

		if (_dict[_key] == null || string.IsNullOrEmpty(_dict[_key].ToString()))
		{
			return false;
		}

		return true;
	}
}
