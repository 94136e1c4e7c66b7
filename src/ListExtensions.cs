/*
 * IList helpers matching ArrayExtensions: null-or-empty and membership tests, random pick and
 * Fisher–Yates shuffle with UnityEngine.Random, index swap, wrapping index access, element-wise
 * conversion through ToString and parsing, and a for-loop ForEach.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ListExtensions
{
	public static bool IsNullOrEmpty<T>(this IList<T> list)
	{
		return list == null || list.Count == 0;
	}

	public static bool Has<T>(this IList<T> list, T item)
	{
		return list.IsNullOrEmpty() ? false : list.IndexOf(item) > -1;
	}

	public static T Choice<T>(this IList<T> list)
	{
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	public static void Shuffle<T>(this IList<T> list)
	{
		if (list.IsNullOrEmpty())
		{
			return;
		}

		int size = list.Count;
		if (size < 2)
		{
			return;
		}

		int max = size - 1;
		for (int i = 0; i < max; i++)
		{
			int r = UnityEngine.Random.Range(i, size);
			var val = list[i];
			list[i] = list[r];
			list[r] = val;
		}
	}

	public static void Swap<T>(this IList<T> list, int srcIndex, int dstIndex)
	{
		if (list.IsNullOrEmpty())
		{
			return;
		}

		// Only dstIndex is range-checked, so callers must pass a valid srcIndex.
		if (dstIndex < 0 || dstIndex >= list.Count)
		{
			return;
		}

		T val = list[dstIndex];
		list[dstIndex] = list[srcIndex];
		list[srcIndex] = val;
	}

	public static T Get<T>(this IList<T> list, int index)
	{
		if (index < 0)
		{
			// Indexes wrap around Count, which must be non-zero: with 5 items, -1 reads item 4 and
			// 7 reads item 2; negative indexes are valid only from -Count upward.
			return list[(index + list.Count) % list.Count];
		}
		else
		{
			return list[index % list.Count];
		}
	}

	public static float[] ToFloatArray<T>(this IList<T> list)
	{
		float[] ret = new float[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			// Each element's ToString text goes through float.Parse, so elements must print as
			// numbers; the int 3 becomes 3f.
			ret[i] = float.Parse(list[i].ToString());
		}

		return ret;
	}

	public static int[] ToIntArray<T>(this IList<T> list)
	{
		int[] ret = new int[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			ret[i] = int.Parse(list[i].ToString());
		}

		return ret;
	}

	public static string[] ToStringArray<T>(this IList<T> list)
	{
		string[] ret = new string[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			ret[i] = list[i].ToString();
		}

		return ret;
	}

	public static void ForEach<T>(this IList<T> list, Action<T> action)
	{
		for (int i = 0; i < list.Count; i++)
		{
			action.Invoke(list[i]);
		}
	}
}
