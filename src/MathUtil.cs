/*
 * Holds direction and angle helpers for a grid, plus float extensions for chance rolls and loose
 * equality. Direction indices 0 to 3 mean -z, -x, +z and +x.
 */
using System;
using UnityEngine;

public static class MathUtil
{
    public static int AddDirectionIndex(int _currDir, int _offset)
    {
        // Adding 8 keeps the sum non-negative for offsets down to -8, so direction 0 with offset
        // -1 gives 7 % 4 = 3.
        return (_currDir + _offset + 8) % 4;
    }

    public static Vector3 MoveByDirectionIndex(int _currDir, float _dist)
    {
        return MoveByDirectionIndex(_currDir, Vector3.zero, _dist);
    }

    public static Vector3 MoveByDirectionIndex(int _currDir, Vector3 _from, float _dist)
    {
        switch (_currDir)
        {
            case 0:
                _from.z -= _dist;
                break;
            case 1:
                _from.x -= _dist;
                break;
            case 2:
                _from.z += _dist;
                break;
            case 3:
                _from.x += _dist;
                break;
        }

        return _from;
    }

    /// <summary>
    /// The comparison is strict, so equal positions give false. Moving +z with pos.z 5.1 and
    /// target.z 5 gives true, and an unknown index gives false.
    /// </summary>
    public static bool IsPast(int _dirIdx, Vector3 _pos, Vector3 _target)
    {
        bool ret = false;
        switch (_dirIdx)
        {
            case 0:
                if (_pos.z < _target.z)
                    ret = true;
                break;
            case 1:
                if (_pos.x < _target.x)
                    ret = true;
                break;
            case 2:
                if (_pos.z > _target.z)
                    ret = true;
                break;
            case 3:
                if (_pos.x > _target.x)
                    ret = true;
                break;
        }

        return ret;
    }

    /// <summary>
    /// Folds the angle into 0..360 and keeps 360 itself: -30 becomes 330 and 720 becomes 360.
    /// </summary>
    public static float ToPositiveAngle(float _angle)
    {
        while (_angle > 360)
        {
            _angle -= 360;
        }

        while (_angle < 0)
        {
            _angle += 360;
        }

        return _angle;
    }

    public static float AngleY(Vector3 _v1, Vector3 _v2)
    {
        _v2.x = _v1.x;
        _v2.z = _v1.z;
        return (Vector3.Angle(_v1, _v2));
    }

    public static bool Chance01(this float _dst)
    {
        // A chance of zero or less is always false. Random.value can reach 1, so a chance of 1 or
        // more is always true.
        return _dst > 0f && UnityEngine.Random.value <= _dst;
    }

    public static float RoundToNearest(float _v, float _roundToNearest)
    {
        // Mathf.Round sends halves to the even integer, so RoundToNearest(5, 2) is round(2.5) * 2
        // = 4.
        return Mathf.Round(_v / _roundToNearest) * _roundToNearest;
    }
	
	public static bool IsSame(this float _a, float _b)
	{
		return Mathf.Abs(_a - _b) < 0.01f;
	}
}
