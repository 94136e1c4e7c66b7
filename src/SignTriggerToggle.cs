/*
 * A switch sign, accepted from any heading, that flips isOn on each entry. It updates its on and
 * off visuals when both are assigned and passes the new state to every IToggleTriggerTarget found
 * on the listed GameObjects. Targets are gathered in Awake, skipping null entries and objects
 * without the interface.
 */
using System.Collections.Generic;
using UnityEngine;

public class SignTriggerToggle : SignBase {
    /// <summary>
    /// Holds the starting state from the inspector. The first entry sends the opposite of this
    /// value.
    /// </summary>
    public bool isOn;
    public GameObject onState;
    public GameObject offState;

    public GameObject[] targetList;

    List<IToggleTriggerTarget> triggerTargetList = new List<IToggleTriggerTarget>();

    public void InitTriggerTargets() {
        for (int i = 0; i < targetList.Length; i++) {
            if (targetList[i] == null) {
                continue;
            }
            var res = targetList[i].GetComponent<IToggleTriggerTarget>();
            if (res == null) {
                continue;
            }
            triggerTargetList.Add(res);
        }
    }

    protected override void Awake() {
        base.Awake();

        if (0 < targetList.Length) {
            InitTriggerTargets();
        }

        useTriggerEnter = true;
    }

    protected override bool GetCheckDirection() {
        return false;
    }

    public override void OnSignAction(CarActor _ctlCar) {
        // With no listed targets the sign does nothing: no count, no flip and no visual change.
        if (targetList.IsNullOrEmpty()) {
            return;
        }

        base.OnSignAction(_ctlCar);

        isOn = !isOn;

        if (onState != null && offState != null) {
            onState.SetActive(isOn);
            offState.SetActive(!isOn);
        }

        for (int i = 0; i < triggerTargetList.Count; i++) {
            triggerTargetList[i].OnSignTriggerToggle(isOn);
        }
    }
}
