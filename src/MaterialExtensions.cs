/*
 * Edits a material's main color in place: sets alpha only, or sets red, green and blue to one
 * value.
 */
using UnityEngine;

public static class MaterialExtensions
{
	public static void SetAlpha(this Material _m, float _n)
	{
		if (_m.color.a == _n)
		{
			return;
		}
		Color c = _m.color;
		c.a = _n;
		_m.color = c;
	}

	public static void SetBrightness(this Material _m, float _rate)
	{
		Color c = _m.color;
		c.r = _rate;
		c.g = _rate;
		c.b = _rate;
		_m.color = c;
	}
}
