/*
 * A sign that fires on entry from any heading but does nothing, and does not call base, so
 * touchCount stays 0.
 */
using UnityEngine;

public class SignDummyBlock : SignBase {
    public ParticleSystem vfx;

    protected override void Awake() {
        base.Awake();
        useTriggerEnter = true;
    }

    protected override bool GetCheckDirection() {
        return false;
    }

    public override void OnSignAction(CarActor _ctlCar) {
    }
}
