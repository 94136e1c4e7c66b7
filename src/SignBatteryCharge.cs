/*
 * An energy-charge sign, accepted from any heading, whose touch action grades how close the car
 * passed and charges energy by 2 for great or 1 for good. The touch guide is offered only when the
 * car's heading matches the sign. Because useTriggerEnter stays false, entry only records the sign
 * and other code triggers the action.
 */
using UnityEngine;
using DG.Tweening;

public class SignBatteryCharge : SignBase {
    protected override bool GetCheckDirection() {
        return false;
    }

    public override bool NeedTouchGuide(int _dirIdx) {
        return IsCorrectDirection(_dirIdx);
    }

    public override void OnSignAction(CarActor _ctlCar) {
        base.OnSignAction(_ctlCar);

        var d = GetTouchScore(_ctlCar.compTransform, _ctlCar.ctlParam.move.useX);
        var result = ACTION_RESULT.bad;
        // The thresholds here are fixed at 0.3 and 0.75, not read from distGreat and distGood. A
        // bad result charges nothing.
        if (d < 0.3f) {
            result = ACTION_RESULT.great;   // 0f - 0.3f
        } else if (d < 0.75f) {
            result = ACTION_RESULT.good;    // 0.3f - 0.75f
        }

        if (result == ACTION_RESULT.great) {
            _ctlCar.OnSign_EnergyCharge(2);
        } else if (result == ACTION_RESULT.good) {
            _ctlCar.OnSign_EnergyCharge(1);
        }
    }
}
