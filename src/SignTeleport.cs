/*
 * A teleport sign that accepts only cars heading in its own direction, and only when an exit
 * transform is set. Without an exit, every direction check fails, so the base trigger rejects all
 * entries. Its action shows the press state and hands the sign to the car for teleporting.
 * ClearActionState resets the count and visuals only for signs that have an exit.
 */
using UnityEngine;

public class SignTeleport : SignBase {
    public Transform exit;

    public override bool IsCorrectDirection(int _dirIdx) {
        if (exit != null && dirIdx == _dirIdx) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// プレイヤーが対象のトリガーに向かっている場合
    /// </summary>
    /// <param name="_dirIdx"></param>
    /// <returns></returns>
    public override bool NeedTouchGuide(int _dirIdx) {
        return IsCorrectDirection(_dirIdx);
    }

    public override void ClearActionState() {
        if (exit == null) {
            return;
        }
        touchCount = 0;
        ChangeActionState(-1);
    }

    public override void OnSignAction(CarActor _ctlCar) {
        base.OnSignAction(_ctlCar);
        ChangeActionState(0);

        if (exit != null) {
            _ctlCar.OnSign_Teleport(this);
        }
    }
}
