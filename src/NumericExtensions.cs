/*
 * Inclusive range checks for int and float, and a test that two floats differ by no more than a
 * tolerance.
 */
using UnityEngine;

public static class NumericExtensions
{
	public static bool Between(this int _n, int _min, int _max)
	{
		return _n >= _min && _n <= _max;
	}

	public static bool Between(this float _n, float _min, float _max)
	{
		return _n >= _min && _n <= _max;
	}

	public static bool Tolerance(this float _n, float _other, float _tolerance)
	{
		return Mathf.Abs(_n - _other) <= _tolerance;
	}
}
