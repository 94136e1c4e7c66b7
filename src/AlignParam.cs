/*
 * Eases the car along one axis toward a target taken from a sign's position, over a set duration.
 * InitAction arms it and fixes both ends of the move. CheckAlign then moves the car by
 * Game.deltaTime on each call and turns itself off at the end.
 */
using UnityEngine;

public class AlignParam
{
    public bool active;

    private ParamControl ctlParam;
    private float from;
    private float to;
    private float duration;
    private float elapsed;

    public AlignParam(ParamControl _ctlParam)
    {
        ctlParam = _ctlParam;
        active = false;
    }

    public void Reset()
    {
        active = false;
    }

    public void InitAction(Vector3 _car, Vector3 _sign, int _to, float _sizeHalf, float _duration)
    {
        active = true;

        if (ctlParam.move.useX)
        {
            from = _car.x;
            to = _sign.x;
        }
        else
        {
            from = _car.z;
            to = _sign.z;
        }

        // For _to of -1 the target shifts by 0.5 - _sizeHalf (half size 2 gives -1.5); for 1 it
        // shifts by the opposite amount; any other value keeps the sign's coordinate.
        if (_to == -1)
        {
            to += 0.5f - _sizeHalf;
        }
        else if (_to == 1)
        {
            to += _sizeHalf - 0.5f;
        }

        duration = _duration;
        elapsed = 0.0f;
    }

    public void CheckAlign(Transform _car)
    {
        if (!active) return;

        elapsed += Game.deltaTime;

        // Clamping makes the last step land exactly on to, which lets the equality check below end
        // the action.
        if (elapsed > duration)
        {
            elapsed = duration;
        }

        if (ctlParam.move.useX)
        {
            _car.SetPositionX(EasingUtil.SineOut(elapsed, from, (to - from), duration));
        }
        else
        {
            _car.SetPositionZ(EasingUtil.SineOut(elapsed, from, (to - from), duration));
        }

        if (elapsed == duration)
        {
            active = false;
        }

    }
}
