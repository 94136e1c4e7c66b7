/*
 * Holds curve and interpolation helpers for animating values. The easing functions share the
 * signature (t, b, c, d): elapsed time, start value, total change and duration. Most of them
 * return b at t = 0 and b + c at t = d. The OutIn variants build their curve by calling the Out
 * and In functions with doubled time and half the change. SpringLerp turns a strength and a frame
 * time into a blend fraction that does not depend on frame rate.
 */
using UnityEngine;

public class EasingUtil
{
    private static readonly float PI_HALF = Mathf.PI / 2f;



    /// <summary>
    /// Quadratic Bezier with the endpoints first and the control point last: t = 0 gives _p1, t = 1
    /// gives _p2, and _c1 pulls the curve toward itself without being reached.
    /// </summary>
    public static Vector3 Bezier2(Vector3 _p1, Vector3 _p2, Vector3 _c1, float _t)
    {
        // B(t) = (1-t)^2 * p0 + 2 * (1 - t) * t * p1 + t^2 * p2
        return (1f - _t) * (1f - _t) * _p1 + 2f * _t * (1f - _t) * _c1 + _t * _t * _p2;
    }



    /// <summary>
    /// Cubic Bezier in Horner form; in the formula above, p0, p1, p2 and p3 are _p1, _c1, _c2 and
    /// _p2.
    /// </summary>
    public static Vector3 Bezier3(Vector3 _p1, Vector3 _p2, Vector3 _c1, Vector3 _c2, float _t)
    {
        // B(t) = (-p0 + 3 * (p1 - p2) + p3) * t^3 + (3 * (p0 + p2) - 6 * p1) * t^2 + (3 * (p1 - p0)) * t + p0;
        return (((-_p1 + 3f * (_c1 - _c2) + _p2) * _t + (3f * (_p1 + _c2) - 6f * _c1)) * _t + 3f * (_c1 - _p1)) * _t + _p1;
    }



    /// <summary>
    /// Runs one Lerp step per millisecond, each moving 0.001 * strength of the remaining gap toward
    /// 1, which gives 1 - (1 - 0.001 * strength)^n. With strength 10 over 0.016 s there are 16
    /// steps, so 1 - 0.99^16 ≈ 0.149. Splitting the same time across two calls compounds to the
    /// same result.
    /// </summary>
    public static float SpringLerp(float _strength, float _deltaTime)
    {
        int delta = Mathf.RoundToInt(_deltaTime * 1000f);
        float deltaValue = 0.001f * _strength;
        float start = 0f;
        float end = 1f;
        
        for (int i = 0; i < delta; i++)
        {
            // Mathf.Lerp clamps its fraction, so a strength of 1000 or more reaches 1 in the first
            // step, and under half a millisecond rounds to zero steps and returns 0.
            start = Mathf.Lerp(start, end, deltaValue);
        }
        
        return start;
    }



    public static float SpringLerp(float _from, float _to, float _strength, float _deltaTime)
    {
        // Called every frame with the current value as _from, this approaches _to exponentially
        // without overshooting.
        return Mathf.Lerp(_from, _to, SpringLerp(_strength, _deltaTime));
    }



    public static Vector3 SpringLerp(Vector3 _from, Vector3 _to, float _strength, float _deltaTime)
    {
        return Vector3.Lerp(_from, _to, SpringLerp(_strength, _deltaTime));
    }



    public static Quaternion SpringLerp(Quaternion _from, Quaternion _to, float _strength, float _deltaTime)
    {
        return Quaternion.Slerp(_from, _to, SpringLerp(_strength, _deltaTime));
    }



    private static float Punch(float _t, float _b, float _c, float _d)
    {
                float value = _t / _d;

        if (value == 0 || value == 1)
        {
            return 1f;
        }

        const float PERIOD_AMP = 0.3f;
        
        float s = PERIOD_AMP / (2 * Mathf.PI) * Mathf.Asin(0f);

        return 1f + _c * Mathf.Pow(2f, -10f * value) * SinLookup.SinWithRadian((value * 1f - s) * (2f * Mathf.PI) / PERIOD_AMP);
    }
    
    // Linear

    public static float Linear(float _t, float _b, float _c, float _d)
    {
        return _c * _t / _d + _b;
    }



    // Sine

    public static float SineIn(float _t, float _b, float _c, float _d)
    {
        // Taking SinLookup.CosWithRadian as a cosine, this is b + c * (1 - cos(π/2 · t / d)),
        // which starts flat at b and ends at b + c.
        return -_c * SinLookup.CosWithRadian(_t / _d * PI_HALF) + _c + _b;
    }



    public static float SineOut(float _t, float _b, float _c, float _d)
    {
        return _c * SinLookup.SinWithRadian(_t / _d * PI_HALF) + _b;
    }



    public static float SineInOut(float _t, float _b, float _c, float _d)
    {
        return -_c / 2f * (SinLookup.CosWithRadian(Mathf.PI * _t / _d) - 1) + _b;
    }



    public static float SineOutIn(float _t, float _b, float _c, float _d)
    {
        // The first half plays SineOut over doubled time with half the change and ends at b + c /
        // 2; the second half plays SineIn from there over t * 2 - d. Every OutIn function below
        // splits the time the same way.
        if (_t < _d / 2f)
        {
            return SineOut(_t * 2f, _b, _c / 2f, _d);
        }

        return SineIn((_t * 2f) - _d, _b + _c / 2f, _c / 2f, _d);
    }



    // Quad

    public static float QuadIn(float _t, float _b, float _c, float _d)
    {
        _t /= _d;
        return _c * _t * _t + _b;
    }



    public static float QuadOut(float _t, float _b, float _c, float _d)
    {
        _t /= _d;
        return -_c * _t * (_t - 2) + _b;
    }



    public static float QuadInOut(float _t, float _b, float _c, float _d)
    {
        // Dividing by d / 2 rescales t to 0..2, so values below 1 belong to the first half; every
        // InOut function below uses this test.
        if ((_t /= _d / 2) < 1f) return _c / 2f * _t * _t + _b;
        // --t shifts the second half to 0..1, so at t = d this gives -c/2 * (1 * -1 - 1) + b = b +
        // c.
        return -_c / 2f * ((--_t) * (_t - 2f) - 1) + _b;
    }



    public static float QuadOutIn(float _t, float _b, float _c, float _d)
    {
        if (_t < _d / 2f)
        {
            return QuadOut(_t * 2f, _b, _c / 2f, _d);
        }

        return QuadIn((_t * 2f) - _d, _b + _c / 2f, _c / 2f, _d);
    }



    // Cubic

    public static float CubicIn(float _t, float _b, float _c, float _d)
    {
        _t /= _d;
        return _c * _t * _t * _t + _b;
    }



    public static float CubicOut(float _t, float _b, float _c, float _d)
    {
        _t /= _d;
        // Shifting the normalized time to -1..0 makes t³ + 1 run from 0 to 1, which reaches b + c
        // at t = d.
        _t--;
        return _c * ((_t) * _t * _t + 1) + _b;
    }



    public static float CubicInOut(float _t, float _b, float _c, float _d)
    {
        if ((_t /= _d / 2) < 1f) return _c / 2f * _t * _t * _t + _b;
        _t -= 2;
        return _c / 2f * ((_t) * _t * _t + 2) + _b;
    }



    public static float CubicOutIn(float _t, float _b, float _c, float _d)
    {
        if (_t < _d / 2f)
        {
            return CubicOut(_t * 2f, _b, _c / 2f, _d);
        }

        return CubicIn((_t * 2f) - _d, _b + _c / 2f, _c / 2f, _d);
    }



    // Quart

    public static float QuartIn(float _t, float _b, float _c, float _d)
    {
        _t /= _d;
        return _c * _t * _t * _t * _t + _b;
    }



    public static float QuartOut(float _t, float _b, float _c, float _d)
    {
        _t /= _d;
        _t--;
        return -_c * ((_t) * _t * _t * _t - 1) + _b;
    }



    public static float QuartInOut(float _t, float _b, float _c, float _d)
    {
        if ((_t /= _d / 2) < 1f) return _c / 2f * _t * _t * _t * _t + _b;
        _t -= 2;
        return -_c / 2f * ((_t) * _t * _t * _t - 2) + _b;
    }



    public static float QuartOutIn(float _t, float _b, float _c, float _d)
    {
        if (_t < _d / 2f)
        {
            return QuartOut(_t * 2f, _b, _c / 2f, _d);
        }

        return QuartIn((_t * 2f) - _d, _b + _c / 2f, _c / 2f, _d);
    }



    // Quint

    public static float QuintIn(float _t, float _b, float _c, float _d)
    {
        _t /= _d;
        return _c * _t * _t * _t * _t * _t + _b;
    }



    public static float QuintOut(float _t, float _b, float _c, float _d)
    {
        _t /= _d;
        _t--;
        return _c * ((_t) * _t * _t * _t * _t + 1) + _b;
    }



    public static float QuintInOut(float _t, float _b, float _c, float _d)
    {
        if ((_t /= _d / 2) < 1) return _c / 2 * _t * _t * _t * _t * _t + _b;
        _t -= 2;
        return _c / 2 * ((_t) * _t * _t * _t * _t + 2) + _b;
    }



    public static float QuintOutIn(float _t, float _b, float _c, float _d)
    {
        if (_t < _d / 2f)
        {
            return QuintOut(_t * 2f, _b, _c / 2f, _d);
        }

        return QuintIn((_t * 2f) - _d, _b + _c / 2f, _c / 2f, _d);
    }



    // Expo

    public static float ExpoIn(float _t, float _b, float _c, float _d)
    {
        // There is no special case for the endpoints: at t = 0 this returns b + c / 1024, not
        // exactly b.
        return _c * Mathf.Pow(2f, 10f * ((_t / _d) - 1f)) + _b;
    }



    public static float ExpoOut(float _t, float _b, float _c, float _d)
    {
        return _c * (-Mathf.Pow(2f, -10f * (_t / _d)) + 1f) + _b;
    }



    public static float ExpoInOut(float _t, float _b, float _c, float _d)
    {
        if ((_t /= _d / 2f) < 1f)
        {
            return _c / 2f * Mathf.Pow(2f, 10f * (_t - 1f)) + _b;
        }

        return _c / 2f * (-Mathf.Pow(2f, -10f * (_t - 1f)) + 2f) + _b;
    }



    public static float ExpoOutIn(float _t, float _b, float _c, float _d)
    {
        if (_t < _d / 2f)
        {
            return ExpoOut(_t * 2f, _b, _c / 2f, _d);
        }

        return ExpoIn((_t * 2f) - _d, _b + _c / 2f, _c / 2f, _d);
    }



    // circ

    public static float CircIn(float _t, float _b, float _c, float _d)
    {
        _t /= _d;
        // t / d must stay within 0..1; beyond that the square root of a negative number gives NaN.
        return -_c * (Mathf.Sqrt(1f - _t * _t) - 1f) + _b;
    }



    public static float CircOut(float _t, float _b, float _c, float _d)
    {
        _t /= _d;
        _t--;
        return _c * Mathf.Sqrt(1f - _t * _t) + _b;
    }



    public static float CircInOut(float _t, float _b, float _c, float _d)
    {
        if ((_t /= _d / 2f) < 1f)
        {
            return -_c / 2f * (Mathf.Sqrt(1f - _t * _t) - 1f) + _b;
        }

        _t -= 2f;
        return _c / 2f * (Mathf.Sqrt(1f - _t * _t) + 1f) + _b;
    }



    public static float CircOutIn(float _t, float _b, float _c, float _d)
    {
        if (_t < _d / 2f)
        {
            return CircOut(_t * 2f, _b, _c / 2f, _d);
        }

        return CircIn((_t * 2f) - _d, _b + _c / 2f, _c / 2f, _d);
    }



    public static float BackOut(float _t, float _b, float _c, float _d)
    {
        // Here s holds the change c; the literals 2.70158 and 1.70158 play the parts of s + 1 and
        // s that BackInOut uses before its 1.525 scaling.
        float s = _c;
        _t = _t / _d - 1;
        // At t = 0 the shifted time is -1 and the bracket is -2.70158 + 1.70158 + 1 = 0, giving b.
        // At t/d = 0.8 it is about 1.046, so the value goes past b + c before settling there.
        return s * (_t * _t * (2.70158f * _t + 1.70158f) + 1f) + _b;
    }



    public static float BackIn(float _t, float _b, float _c, float _d)
    {
        float s = _c;
        _t = _t / _d;
        // Near the start the curve dips below b before rising to b + c; at t/d = 0.2 the product
        // is 0.04 * (0.54 - 1.70) ≈ -0.046.
        return s * _t * _t * (2.70158f * _t - 1.70158f) + _b;
    }



    public static float BackInOut(float _t, float _b, float _c, float _d)
    {
        float s = 1.70158f;

        if ((_t /= _d / 2) < 1)
        {
            float c = _c / 2;
            float t2 = _t * _t;
            s *= 1.525f;
            return c * (t2 * ((s + 1) * _t - s)) + _b;
        }
        else
        {
            float c = _c / 2;
            float t2 = _t - 2;
            _t = t2;
            float t3 = t2 * _t;
            s *= 1.525f;
            return c * (t3 * ((s + 1) * _t + s) + 2) + _b;
        }
    }



    public static float BackOutIn(float _t, float _b, float _c, float _d)
    {
        if (_t < _d / 2f)
        {
            return BackOut(_t * 2f, _b, _c / 2f, _d);
        }

        return BackIn((_t * 2f) - _d, _b + _c / 2f, _c / 2f, _d);
    }



    public static float BounceOut(float _t, float _b, float _c, float _d)
    {
        // The first piece rises from 0 to 1 at t = 1/2.75, because 7.5625 * (1/2.75)² = 1. Each
        // later piece is that parabola re-centred on its own interval, with a minimum of .75,
        // .9375 or .984375, and it touches 1 at both ends.
        if ((_t /= _d) < (1f / 2.75f))
        {
            return _c * (7.5625f * _t * _t) + _b;
        }
        else if (_t < (2f / 2.75f))
        {
            return _c * (7.5625f * (_t -= (1.5f / 2.75f)) * _t + .75f) + _b;
        }
        else if (_t < (2.5f / 2.75f))
        {
            return _c * (7.5625f * (_t -= (2.25f / 2.75f)) * _t + .9375f) + _b;
        }
        else
        {
            return _c * (7.5625f * (_t -= (2.625f / 2.75f)) * _t + .984375f) + _b;
        }
    }



    public static float BounceIn(float _t, float _b, float _c, float _d)
    {
        return _c - BounceOut(_d - _t, 0f, _c, _d) + _b;
    }



    public static float BounceInOut(float _t, float _b, float _c, float _d)
    {
        if (_t < _d / 2)
        {
            return BounceIn(_t * 2, 0f, _c, _d) * .5f + _b;
        }
        else
        {
            return BounceOut(_t * 2 - _d, 0f, _c, _d) * .5f + _c * .5f + _b;
        }
    }



    public static float BounceOutIn(float _t, float _b, float _c, float _d)
    {
        if (_t < _d / 2f)
        {
            return BounceOut(_t * 2f, _b, _c / 2f, _d);
        }

        return BounceIn((_t * 2f) - _d, _b + _c / 2f, _c / 2f, _d);
    }



    public static float ElasticOut(float _t, float _b, float _c, float _d)
    {
        if ((_t /= _d) == 1f)
        {
            return _b + _c;
        }

        // The period is 0.3 * d and the phase shift is a quarter period, so at t = 0 the sine is
        // sin(-π/2) = -1 and the result is exactly b. 2^(-10t) damps the swing around b + c.
        float p = _d * 0.3f;
        float s = p / 4f;
        return (_c * Mathf.Pow(2f, -10f * _t) * Mathf.Sin((_t * _d - s) * (2f * Mathf.PI) / p) + _c + _b);
    }



    public static float ElasticIn(float _t, float _b, float _c, float _d)
    {
        if ((_t /= _d) == 1f)
        {
            return _b + _c;
        }

        float p = _d * 0.3f;
        float s = p / 4f;
        // _t -= 1 inside the Pow also shifts the time the sine sees, so the swing grows toward the
        // end, and at t = 0 the result is only near b.
        return -(_c * Mathf.Pow(2f, 10f * (_t -= 1f)) * Mathf.Sin((_t * _d - s) * (2f * Mathf.PI) / p)) + _b;
    }

    public static float ElasticInOut(float _t, float _b, float _c, float _d)
    {
        if ((_t /= _d / 2) == 2)
        {
            return _b + _c;
        }

        float p = _d * (0.3f * 1.5f);
        float s = p / 4f;

        if (_t < 1f)
        {
            return -.5f * (_c * Mathf.Pow(2f, 10f * (_t -= 1f)) * Mathf.Sin((_t * _d - s) * (2f * Mathf.PI) / p)) +
                   _b;
        }

        return _c * Mathf.Pow(2f, -10f * (_t -= 1f)) * Mathf.Sin((_t * _d - s) * (2f * Mathf.PI) / p) * .5f + _c + _b;
    }

    public static float ElasticOutIn(float _t, float _b, float _c, float _d)
    {
        if (_t < _d / 2f)
        {
            return ElasticOut(_t * 2f, _b, _c / 2f, _d);
        }

        return ElasticIn((_t * 2f) - _d, _b + _c / 2f, _c / 2f, _d);
    }
}
