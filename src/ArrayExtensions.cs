/*
 * Extension helpers for arrays: null-or-empty tests, membership, random pick and in-place shuffle
 * with UnityEngine.Random, separator joins, GameObject array concatenation and filling every slot
 * with one value. Has, Shuffle and Join check IsNullOrEmpty first, so a null array gives false, no
 * change or an empty string instead of an exception.
 */
using System;
using UnityEngine;

public static class ArrayExtensions
{
	public static bool IsNullOrEmpty<T>(this T[] _list)
	{
		return _list == null || _list.Length == 0;
	}

	public static bool Has<T>(this T[] _list, T _item)
	{
		if (_list.IsNullOrEmpty())
		{
			return false;
		}

		return Array.IndexOf(_list, _item) > -1;
	}

	public static T Choice<T>(this T[] _list)
	{
		// Random.Range with int bounds excludes the upper bound, so the index lies in 0..Length-1;
		// the array must be non-empty.
		return _list[UnityEngine.Random.Range(0, _list.Length)];
	}

	public static void Shuffle<T>(this T[] _list)
	{
		if (_list.IsNullOrEmpty())
		{
			return;
		}

		int size = _list.Length;
		if (size < 2)
		{
			return;
		}

		int max = size - 1;
		for (int i = 0; i < max; i++)
		{
			// Each pass swaps slot i with a random slot from i to the end (a Fisher–Yates
			// shuffle); for 3 items, i runs 0 and 1.
			int r = UnityEngine.Random.Range(i, size);
			T val = _list[i];
			_list[i] = _list[r];
			_list[r] = val;
		}
	}

	public static string Join(this string[] _list, string _separator)
	{
		if (_list.IsNullOrEmpty())
		{
			return string.Empty;
		}

		string str = string.Empty;
		foreach (string item in _list)
		{
			str += _separator + item;
		}
		// Every item is prefixed by the separator, so cutting off the first separator leaves them
		// joined: ["a","b"] with "," builds ",a,b" and returns "a,b".
		return str.Substring(_separator.Length);
	}

	public static string Join(this int[] _list, string _separator)
	{
		if (_list.IsNullOrEmpty())
		{
			return string.Empty;
		}

		string str = string.Empty;
		foreach (int item in _list)
		{
			str += _separator + item.ToString();
		}
		return str.Substring(_separator.Length);
	}

	public static string Join(this float[] _list, string _separator)
	{
		if (_list.IsNullOrEmpty())
		{
			return string.Empty;
		}

		string str = string.Empty;
		foreach (float item in _list)
		{
			str += _separator + item.ToString();
		}
		return str.Substring(_separator.Length);
	}

	public static GameObject[] Concat(this GameObject[] _list, GameObject[] _append)
	{
		GameObject[] newList = new GameObject[_list.Length + _append.Length];
		Array.Copy(_list, newList, _list.Length);
		Array.Copy(_append, 0, newList, _list.Length, _append.Length);
		return newList;
	}

	public static void Fill(this int[] _list, int _val)
	{
		for (int i = 0; i < _list.Length; i++)
		{
			_list[i] = _val;
		}
	}

	public static void Fill(this float[] _list, float _val)
	{
		for (int i = 0; i < _list.Length; i++)
		{
			_list[i] = _val;
		}
	}

	public static void Fill(this string[] _list, string _val)
	{
		for (int i = 0; i < _list.Length; i++)
		{
			_list[i] = _val;
		}

	}
}
