/*
 * A score pickup on the field: at start a small one swaps its placeholder model for the one set by
 * the local player's car, and on collection it reports a small or big score item to the car's
 * logger and to the car itself.
 */
using UnityEngine;

public class ItemScore : ItemBase
{
    public bool isBig;
    public Transform baseModel;

    protected override void Start()
    {
        base.Start();
        
        if (isBig == false && G.ME != null && G.ME.car != null)
        {
            ReplaceScoreModel(G.ME.car.scoreItemId);
        }
    }

    public void ReplaceScoreModel(int _id)
    {
        if (isBig)
            return;

        var replaceObj = ResourceAssetService.CreateGameObject(baseModel.parent, PrefabUtil.GetScoreItem(_id));
        replaceObj.transform.position = baseModel.position;
        replaceObj.transform.rotation = baseModel.rotation;
        // Destroy only takes effect later in the frame, so baseModel is pointed at the new
        // instance right away and the next swap replaces that one.
        Destroy(baseModel.gameObject);
        baseModel = replaceObj.transform;
    }

    protected override void ProcTriggerEnter(CarActor _ctlCar)
    {
        DoGet(_ctlCar.compTransform);
        _ctlCar.ctlLogger.AddFieldItem(_ctlCar.pos, isBig ? TYPE_ITEM.scoreBig : TYPE_ITEM.score);
        _ctlCar.OnHit_FieldItem(tid, isBig ? TYPE_ITEM.scoreBig : TYPE_ITEM.score);
        SetObjectId(_ctlCar);
    }
}
