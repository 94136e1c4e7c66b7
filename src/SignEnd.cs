/*
 * A goal sign that creates a door from PrefabUtil.GetDoor(1) at the holder's pose during Awake. On
 * a direction-checked entry it plays the door's finish animation, resizes its own box collider and
 * tells the car it entered. On exit it tells the car it left.
 */
using System;
using UnityEngine;

public class SignEnd : SignBase {
    public Transform holder;
    public Transform slotCamPos;

    [NonSerialized]
    public CubiDoor door;

    public void PlayAni_Wait() {
        // Relies on the door created in Awake.
        door.PlayAnimation_Wait();
    }
    
    protected override void Awake() {
        base.Awake();

        useTriggerEnter = true;
        useTriggerExit = true;

        CreateDoor();
    }

    public override void OnSignAction(CarActor _ctlCar) {
        base.OnSignAction(_ctlCar);
        //ドアのアニメ再生
        door.PlayAnimation_Finish();
        var box = gameObject.GetComponent<BoxCollider>();
        // The collider becomes 1×3×1 centred at (0, 1.5, 0.1) after the first touch, and stays
        // that size for the following exit and any later entries.
        box.center = new Vector3(0f, 1.5f, 0.1f);
        box.size = new Vector3(1f, 3f, 1f);

        _ctlCar.OnEnterSignEnd(this);
    }

    public override void OnSignActionEnd(CarActor _ctlCar) {
        _ctlCar.OnExitSignEnd(this);
    }

    void CreateDoor() {
        var go = ResourceAssetService.CreateGameObject(holder, PrefabUtil.GetDoor(1));

        go.transform.position = holder.position;
        go.transform.rotation = holder.rotation;
        door = go.GetComponent<CubiDoor>();
    }
}
