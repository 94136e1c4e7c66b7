/*
 * The start sign. In Start it creates one of two door prefabs at the holder and registers the
 * door's start animation at the child "ShowinAniPivot". Each frame it waits until ctlGame and its
 * car are set and the car is more than 2.5 units away horizontally. It then marks itself ready and
 * asks the track manager to replace it with an end sign, which happens only once. Entry and exit
 * notify the car only for the first two touches.
 */
using System;
using UnityEngine;

public class SignStart : SignBase {
    public Transform holder;
    public Transform[] otherPosList;

    [NonSerialized]
    public CubiDoor door;
    [NonSerialized]
    public GameModeBase ctlGame;

    public bool isReady { get; private set; }

    protected override void Awake() {
        base.Awake();

        useTriggerEnter = true;
        useTriggerExit = true;
    }

    void Start() {
        GameObject go = null;
        // Door variant 2 is used only when the rule enables the intro animation and the stage id
        // is 1; every other case uses variant 1.
        if (Game.gameRule.useIntroAnimOnFirstStage && G.stageId == 1) {
            go = ResourceAssetService.CreateGameObject(holder, PrefabUtil.GetDoor(2));
        } else {
            go = ResourceAssetService.CreateGameObject(holder, PrefabUtil.GetDoor(1));
        }
        go.transform.position = holder.position;
        go.transform.rotation = holder.rotation;
        door = go.GetComponent<CubiDoor>();
        door.Regist_StartAnim(compTransform.Find("ShowinAniPivot"));
    }

    void Update() {
        if (isReady) { return; }
        if (ctlGame == null || ctlGame.ctlCar == null) { return; }

        var c0 = ctlGame.ctlCar.compTransform.position;
        var c1 = compTransform.position;
        // Only the horizontal distance counts. Once isReady is true, the check stops for good.
        c0.y = c1.y = 0f;
        if (Vector3.Distance(c0, c1) > 2.5f) {
            isReady = true;
            ctlGame.mgrTrack.ReplaceStartSignToEndSign();
        }
    }

    public override void OnSignAction(CarActor _ctlCar) {
        // touchCount goes 0→1 on the first entry and 1→2 on the second. From the third entry on
        // this returns, so the car is notified at most twice.
        if (touchCount > 1) { return; }
        base.OnSignAction(_ctlCar);

        _ctlCar.OnEnterSignStart(this);
    }

    public override void OnSignActionEnd(CarActor _ctlCar) {
        // After the second entry touchCount is 2, so that exit and all later ones are not passed
        // to the car.
        if (touchCount > 1) { return; }

        _ctlCar.OnExitSignStart(this);
    }
}
