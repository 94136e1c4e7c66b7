/*
 * Moves each channel toward black or white on a 0..255 scale, keeping alpha.
 */
using UnityEngine;

public static class ColorExtensions
{
	// 色を明るくしたり暗くしたりする(-1 <= x <= 1)
	public static Color Adjust(this Color _c, float _factor)
	{
		_factor = Mathf.Clamp(_factor, -1f, 1f);
		if (NumericExtensions.Tolerance(_factor, 0f, 0.001f))
		{
			return _c;
		}

		float r = _c.r * 255f;
		float g = _c.g * 255f;
		float b = _c.b * 255f;

		if (_factor < 0.0f)
		{
			// A negative factor becomes a scale: -0.25 turns into 0.75, so a red of 200 drops to
			// 150.
			_factor++;
			r *= _factor;
			g *= _factor;
			b *= _factor;
		}
		else
		{
			// A positive factor closes that share of the gap to 255: red 100 with 0.5 becomes
			// 177.5.
			r = (255.0f - r) * _factor + r;
			g = (255.0f - g) * _factor + g;
			b = (255.0f - b) * _factor + b;
		}
		return new Color(Mathf.Clamp(r, 0f, 255f) / 255f, Mathf.Clamp(g, 0f, 255f) / 255f, Mathf.Clamp(b, 0f, 255f) / 255f, _c.a);
	}

	// 色を明るくする
	public static Color Lighten(this Color _c, float _factor)
	{
		return _c.Adjust(Mathf.Clamp01(_factor));
	}

	// 色を暗くする
	public static Color Darken(this Color _c, float _factor)
	{
		return _c.Adjust(-1f * Mathf.Clamp01(_factor));
	}
}
