/*
 * A trigger sign, accepted from any heading, that calls OnSignTriggerStart on every
 * IStartTriggerTarget found on the listed GameObjects. In once mode this happens on entry. In stay
 * mode it waits until the car has stayed for duration seconds in one visit. Targets are collected
 * in Awake, and null entries or objects without the interface are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class SignTriggerStart : SignBase {
    public float duration;
    public GameObject[] targetList;

    /// <summary>
    /// Time accumulated during the current visit. Reset clears it on each accepted entry, because
    /// the base calls Reset before any action hook.
    /// </summary>
    float elapsed;

    public TYPE_TRIGGER triggerType = TYPE_TRIGGER.once;

    protected override void Awake() {
        base.Awake();

        if (0 < targetList.Length) {
            InitTriggerTargets();
        }

        useTriggerEnter = true;
    }

    List<IStartTriggerTarget> triggerTargetList = new List<IStartTriggerTarget>();

    public void InitTriggerTargets() {
        for (int i = 0; i < targetList.Length; i++) {
            if (targetList[i] == null) {
                continue;
            }
            var res = targetList[i].GetComponent<IStartTriggerTarget>();
            if (res == null) {
                continue;
            }
            triggerTargetList.Add(res);
        }
    }

    protected override bool GetCheckDirection() {
        return false;
    }

    public override void Reset(CarActor _ctlCar) {
        elapsed = 0f;
    }

    public override void OnSignAction(CarActor _ctlCar) {
        // Stay mode returns here without calling base, so touchCount is not incremented in that
        // mode.
        if (triggerType != TYPE_TRIGGER.once) {
            return;
        }

        if (targetList.IsNullOrEmpty()) {
            return;
        }

        base.OnSignAction(_ctlCar);

        for (int i = 0; i < triggerTargetList.Count; i++) {
            triggerTargetList[i].OnSignTriggerStart();
        }
    }

    public override void OnSignActionStay(CarActor _ctlCar) {
        if (triggerType != TYPE_TRIGGER.stay) {
            return;
        }

        if (targetList.IsNullOrEmpty()) {
            return;
        }

        // Time is summed from Game.deltaTime. With duration 1.5 and steps of 0.5, the targets fire
        // on the third stay frame.
        elapsed += Game.deltaTime;
        if (elapsed < duration) {
            return;
        }
        // Clearing the flag stops the base class from sending further stay calls, so the targets
        // fire only once per visit until the car enters again.
        triggerEntered = false;

        for (int i = 0; i < triggerTargetList.Count; i++) {
            triggerTargetList[i].OnSignTriggerStart();
        }
    }
}
