/*
 * An invisible blocking zone whose box collider is sized from config values. While the car is
 * inside it, the car's blockTouch is set, and it is cleared on exit, whatever the car's heading.
 */
using UnityEngine;

public class SignBlockAction : SignBase {
    public Vector3 colliderPos = Vector3.zero;
    public Vector3 colliderSize = Vector3.one;

    public void Init(string[] _config) {
        // Config entries 1 to 6 become the centre and size vectors; entry 0 is not read here. Init
        // must run before Start, which copies these values onto the BoxCollider.
        colliderPos = (_config[1] + "," + _config[2] + "," + _config[3]).ToVector3();
        colliderSize = (_config[4] + "," + _config[5] + "," + _config[6]).ToVector3();
    }

    protected override void Awake() {
        base.Awake();
        useTriggerEnter = true;
        useTriggerExit = true;
    }

    void Start() {
        BoxCollider box = transform.GetComponent<BoxCollider>();
        box.center = colliderPos;
        box.size = colliderSize;
    }

    protected override bool GetCheckDirection() {
        return false;
    }

    public override void OnSignAction(CarActor _ctlCar) {
        base.OnSignAction(_ctlCar);
        _ctlCar.blockTouch = true;
    }

    public override void OnSignActionEnd(CarActor _ctlCar) {
        _ctlCar.blockTouch = false;
    }
}
