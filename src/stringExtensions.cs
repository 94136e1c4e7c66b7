/*
 * Parses comma-separated text into vectors, rotations and number arrays. The digits "0" to "3"
 * alone stand for a yaw of that many 90-degree turns. Empty parts read as zero or a given default,
 * matching the compact text written by the Vector3 extensions. float.Parse and int.Parse throw on
 * text that is not a number.
 */
using UnityEngine;
using System;

/// <summary>
/// string类型扩展.
/// </summary>
public static class stringExtensions
{
    /// <summary>
    /// string类型扩展,返回Vector3.
    /// </summary>
    /// <returns>The vector.</returns>
    /// <param name="_s">S.</param>
    public static Vector3 ToVector3(this string _s)
    {
        if (string.IsNullOrEmpty(_s) || _s == "0")
        {
            return Vector3.zero;
        }
        else if (_s == "1")
        {
            return new Vector3(0, 90, 0);
        }
        else if (_s == "2")
        {
            return new Vector3(0, 180, 0);
        }
        else if (_s == "3")
        {
            return new Vector3(0, 270, 0);
        }

        // Fewer than three comma parts throws IndexOutOfRangeException; extra parts are ignored.
        var s_splits = _s.Split(',');
        var ret = Vector3.zero;
        ret.x = string.IsNullOrEmpty(s_splits[0]) ? 0 : float.Parse(s_splits[0]);
        ret.y = string.IsNullOrEmpty(s_splits[1]) ? 0 : float.Parse(s_splits[1]);
        ret.z = string.IsNullOrEmpty(s_splits[2]) ? 0 : float.Parse(s_splits[2]);
        return ret;
    }

    public static Vector3 ToVector3(this string _s, Vector3 _default)
    {
        if (string.IsNullOrEmpty(_s))
        {
            return _default;
        }

        var s_splits = _s.Split(',');
        var ret = Vector3.zero;
        // Missing or empty parts take the default's component; for example "5,,2" with default
        // (0,9,0) gives (5,9,2). Here "1" means x 1, not a turn.
        ret.x = s_splits.Length < 1 || string.IsNullOrEmpty(s_splits[0]) ? _default.x : float.Parse(s_splits[0]);
        ret.y = s_splits.Length < 2 || string.IsNullOrEmpty(s_splits[1]) ? _default.y : float.Parse(s_splits[1]);
        ret.z = s_splits.Length < 3 || string.IsNullOrEmpty(s_splits[2]) ? _default.z : float.Parse(s_splits[2]);
        return ret;
    }

    /// <summary>
    /// string扩展,返回Quaternion.
    /// </summary>
    /// <returns>The Quaternion.</returns>
    /// <param name="_s">S.</param>
    public static Quaternion ToQuaternion(this string _s)
    {
        if (string.IsNullOrEmpty(_s) || _s == "0")
        {
            return Quaternion.identity;
        }
        else if (_s == "1")
        {
            return Quaternion.Euler(0, 90, 0);
        }
        else if (_s == "2")
        {
            return Quaternion.Euler(0, 180, 0);
        }
        else if (_s == "3")
        {
            return Quaternion.Euler(0, 270, 0);
        }

        var s_splits = _s.Split(',');
        var ret = Vector3.zero;
        // Same parsing as ToVector3, then converted as Euler angles in degrees through
        // Vector3.ToQuaternion.
        ret.x = string.IsNullOrEmpty(s_splits[0]) ? 0 : float.Parse(s_splits[0]);
        ret.y = string.IsNullOrEmpty(s_splits[1]) ? 0 : float.Parse(s_splits[1]);
        ret.z = string.IsNullOrEmpty(s_splits[2]) ? 0 : float.Parse(s_splits[2]);
        return ret.ToQuaternion();
    }

    /// <summary>
    /// string类型扩展,返回float[].
    /// </summary>
    /// <returns>The float array.</returns>
    /// <param name="_s">S.</param>
    public static float[] ToFloatArray(this string _s)
    {
        string[] s_splits = _s.Split(',');
        float[] ret = new float[s_splits.Length];
        for (int i = 0; i < s_splits.Length; i++)
        {
            // Every part must be a number, so an empty part, as in "1,,2", throws.
            ret[i] = float.Parse(s_splits[i]);
        }
        return ret;
    }


    public static int[] ToIntArray(this string _s)
    {
        var s_splits = _s.Split(',');
        int[] ret;
        // With a comma, each part is a whole integer. Without one, each character is read as a
        // single digit, so "12,5" gives [12,5], "125" gives [1,2,5] and an empty string gives an
        // empty array.
        if (s_splits.Length > 1)
        {
            ret = new int[s_splits.Length];
            for (int i = 0; i < s_splits.Length; i++)
            {
                ret[i] = int.Parse(s_splits[i].ToString());
            }
        }
        else
        {
            ret = new int[_s.Length];
            for (int i = 0; i < _s.Length; i++)
            {
                ret[i] = int.Parse(_s[i].ToString());
            }
        }
        return ret;
    }
}
