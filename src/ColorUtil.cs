/*
 * Builds Colors from channel values in the range 0 to 255, while alpha passes through unscaled, so
 * GetColor(255, 128, 0) gives roughly (1, 0.502, 0, 1).
 */
using UnityEngine;

public class ColorUtil
{
    public static Color GetColor(float _v)
    {
        return GetColor(_v, _v, _v, 1f);
    }

    public static Color GetColor(float _v, float _a)
    {
        return GetColor(_v, _v, _v, _a);
    }

    public static Color GetColor(float _r, float _g, float _b)
    {
        return GetColor(_r, _g, _b, 1f);
    }

    public static Color GetColor(float _r, float _g, float _b, float _a)
    {
        return new Color(_r / 255f, _g / 255f, _b / 255f, _a);
    }
}
