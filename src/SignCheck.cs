/*
 * A checkpoint sign that notifies the car on a direction-checked entry. Toggle switches its on and
 * off animation objects. Only when it is switched on does it dispatch a UI event for the left or
 * right checkpoint, chosen by isLeft.
 */
using UnityEngine;

public class SignCheck : SignBase {
    public GameObject aniOn;
    public GameObject aniOff;
    public bool isLeft;

    protected override void Awake() {
        base.Awake();
        useTriggerEnter = true;
    }

    public override void OnSignAction(CarActor _ctlCar) {
        base.OnSignAction(_ctlCar);
        _ctlCar.OnEnterSignCheck(this);
    }

    public void Toggle(bool _b) {
        aniOn.SetActive(_b);
        aniOff.SetActive(!_b);

        // UI表示
        if (_b) {
            if (isLeft) {
                G.DispatchEvent<EActionEvent>(EventCreator.CheckPointLeftOn());
            } else {
                G.DispatchEvent<EActionEvent>(EventCreator.CheckPointRightOn());
            }
        }
    }
}
