/*
 * A fever sign, checked against the car's heading on entry, whose touch action grades how close
 * the car passed with fixed 0.3 and 0.75 score limits. It starts fever with 2 for great or 1 for
 * good, and does nothing on bad. Entry only records the sign, so other code calls OnSignAction.
 */
using UnityEngine;

public class SignFever : SignBase {
    public override bool NeedTouchGuide(int _dirIdx) {
        return IsCorrectDirection(_dirIdx);
    }

    public override void OnSignAction(CarActor _ctlCar) {
        base.OnSignAction(_ctlCar);

        var d = GetTouchScore(_ctlCar.compTransform, _ctlCar.ctlParam.move.useX);
        var result = ACTION_RESULT.bad;
        if (d < 0.3f) {
            result = ACTION_RESULT.great;   // 0f - 0.3f
        } else if (d < 0.75f) {
            result = ACTION_RESULT.good;    // 0.3f - 0.75f
        }

        if (result == ACTION_RESULT.great) {
            _ctlCar.OnSign_Fever(2f);
        } else if (result == ACTION_RESULT.good) {
            _ctlCar.OnSign_Fever(1f);
        }
    }
}
