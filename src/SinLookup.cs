using UnityEngine;

/// <summary>
/// Sine and cosine for EasingUtil, angles in radians.
/// </summary>
public static class SinLookup {
	public static float SinWithRadian(float _radian) {
		return Mathf.Sin(_radian);
	}

	public static float CosWithRadian(float _radian) {
		return Mathf.Cos(_radian);
	}
}
