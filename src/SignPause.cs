/*
 * A pause sign, accepted in both its own direction and the index two steps on, whose action
 * toggles the car between paused and moving. While the pause is being turned on, the collider
 * widens to 1.5 in x and z and the press state shows; turning it off restores the original size
 * and the normal state.
 */
using UnityEngine;

public class SignPause : SignBase {
    Vector3 sizeOrig;

    public SignPause() {
    }

    protected override void Awake() {
        base.Awake();
        var box = gameObject.GetComponent<BoxCollider>();
        // The size saved at Awake is what OnSignAction restores when the pause is released.
        sizeOrig = box.size;
    }

    public override bool IsCorrectDirection(int _dirIdx) {
        return dirIdx == _dirIdx || MathUtil.AddDirectionIndex(dirIdx, 2) == _dirIdx;
    }

    /// <summary>
    /// プレイヤーが対象のトリガーに向かっている場合
    /// </summary>
    /// <param name="_dirIdx"></param>
    /// <returns></returns>
    public override bool NeedTouchGuide(int _dirIdx) {
        return IsCorrectDirection(_dirIdx);
    }

    public override void OnSignAction(CarActor _ctlCar) {
        base.OnSignAction(_ctlCar);

        var box = gameObject.GetComponent<BoxCollider>();
        // Game.carPaused is read three times before OnSign_Pause runs, so the collider size, the
        // shown state and the requested pause all follow the same pre-toggle value.
        if (!Game.carPaused) {
            box.size = new Vector3(1.5f, sizeOrig.y, 1.5f);
        } else {
            box.size = sizeOrig;
        }

        ChangeActionState(Game.carPaused ? -1 : 0);

        _ctlCar.OnSign_Pause(!Game.carPaused);
    }
}
