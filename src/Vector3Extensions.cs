/*
 * Extension helpers for Vector3 that snap Euler yaw to one of four 90-degree directions, normalize
 * angles, round components, write comma-separated text and build rotations. The text forms are
 * read back by the string extensions, which take empty parts as zero or a default.
 */
using UnityEngine;

/// <summary>
/// Vector3扩展，方便使用
/// </summary>
public static class Vector3Extensions
{
    /// <summary>
    /// 返回朝向的id.
    /// </summary>
    /// <returns>The index of the dir.</returns>
    /// <param name="_v">V.</param>
    public static int ToDirIndex(this Vector3 _v)
    {
        // Adding 720 keeps y non-negative for values down to -720. % 360 brings it into 0..359,
        // and integer division by 90 truncates to 0..3; for example y -90 gives 630, then 270,
        // then 3, and y 135 gives 1.
        return Mathf.RoundToInt((Mathf.RoundToInt(_v.y) + 720) % 360 / 90) % 4;
    }

    public static int ToDirIndex(this Vector3 _v, Vector3 _t)
    {
        if (_v.x == _t.x)
        {
            // Only axis-aligned pairs get an index, by exact float equality; the same point counts
            // as 2, and a diagonal pair gives -1.
            return _v.z > _t.z ? 0 : 2;
        }
        else if (_v.z == _t.z)
        {
            return _v.x > _t.x ? 1 : 3;
        }

        return -1;
    }

    public static int To90Y(this Vector3 _v)
    {
        // The result is degrees in 0..359 without snapping; for example -30 gives 330.
        return (Mathf.RoundToInt(_v.y) + 720) % 360;
    }

    public static Vector3 ToPositive(this Vector3 _v)
    {
        var ret = Vector3.zero;
        ret.x = (_v.x + 720) % 360;
        ret.y = (_v.y + 720) % 360;
        ret.z = (_v.z + 720) % 360;
        return ret;
    }

    public static Quaternion To90(this Vector3 _v)
    {
        // Same snapping as the one-argument ToDirIndex, times 90, with x and z dropped; for
        // example y 200 becomes 180.
        return Quaternion.Euler(0, Mathf.RoundToInt((Mathf.RoundToInt(_v.y) + 720) % 360 / 90) % 4 * 90, 0);
    }

    public static Vector3 ToRound(this Vector3 _v)
    {
        return new Vector3(Mathf.RoundToInt(_v.x), Mathf.RoundToInt(_v.y), Mathf.RoundToInt(_v.z));
    }

    public static string ToStringCode(this Vector3 _v)
    {
        return string.Format("{0},{1},{2}", _v.x, _v.y, _v.z);
    }

    public static string ToStringCode(this Vector3 _v, int _precision)
    {
        // Formatting with F and parsing back drops trailing zeros, so 1.50 at precision 2 prints
        // as 1.5.
        var pre =  "F" + _precision;
        return string.Format("{0},{1},{2}",
            float.Parse(_v.x.ToString(pre)),
            float.Parse(_v.y.ToString(pre)),
            float.Parse(_v.z.ToString(pre)));
    }
    
    public static string ToStringCodeRound(this Vector3 _v)
    {
        return string.Format("{0},{1},{2}",
            Mathf.RoundToInt(_v.x),
            Mathf.RoundToInt(_v.y),
            Mathf.RoundToInt(_v.z));
    }

    public static string ToStringCodeRound(this Vector3 _v, int _x, int _y, int _z)
    {
        return string.Format("{0},{1},{2}",
            _x + Mathf.RoundToInt(_v.x),
            _y + Mathf.RoundToInt(_v.y),
            _z + Mathf.RoundToInt(_v.z));
    }

    public static string ToStringCodeCompact(this Vector3 _v)
    {
        // Rounds to three decimals and writes zero components as empty text, and all three zero
        // give an empty string; for example (1.23456, 0, -2) gives "1.235,,-2".
        var x = Mathf.RoundToInt(_v.x * 1000) * 0.001f;
        var y = Mathf.RoundToInt(_v.y * 1000) * 0.001f;
        var z = Mathf.RoundToInt(_v.z * 1000) * 0.001f;
        var s = string.Format("{0},{1},{2}",
            x == 0 ? string.Empty : x.ToString(),
            y == 0 ? string.Empty : y.ToString(),
            z == 0 ? string.Empty : z.ToString());
        return s == ",," ? string.Empty : s;
    }

    public static Vector3 ToIntVector3(this Vector3 _v)
    {
        return new Vector3(Mathf.RoundToInt(_v.x), Mathf.RoundToInt(_v.y), Mathf.RoundToInt(_v.z));
    }

    public static Vector3 LookRotationY(this Vector3 _pos, Vector3 _rot, Vector3 _lookPos)
    {
        // The yaw points along _pos - _lookPos, from _lookPos toward _pos; x and z come from _rot
        // unchanged.
        return new Vector3(_rot.x, Quaternion.LookRotation(_pos - _lookPos).eulerAngles.y, _rot.z);
    }

    public static Quaternion ToQuaternion(this Vector3 _v)
    {
        return Quaternion.Euler(_v.x, _v.y, _v.z);
    }

    public static Quaternion ToQuaternion(this Vector3 _v, COORDINATE_SYSTEM _type)
    {
        switch (_type)
        {
            case COORDINATE_SYSTEM.toUnit5:
                // The two modes negate x and shift y by 180 in opposite directions, so each undoes
                // the other's y shift modulo 360.
                return Quaternion.Euler(-_v.x, _v.y + 180f, _v.z);
            case COORDINATE_SYSTEM.toNormal:
                return Quaternion.Euler(-_v.x, _v.y - 180f, _v.z);
            default:
                return Quaternion.Euler(_v.x, _v.y, _v.z);
        }
    }
}
