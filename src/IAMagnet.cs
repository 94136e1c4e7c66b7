/*
 * While active, scales the track's item colliders to 5 to widen item pickup. Rollback restores the
 * scale from the car's setting and dispatches the magnet-end event.
 */
using UnityEngine;

public class IAMagnet : ItemActionBase
{
    public IAMagnet(ItemActionManager _owner)
    {
        owner = _owner;
        type = TYPE_ITEM.magnet;
    }

    public override void Execute()
    {
        owner.ctlGame.mgrTrack.SetItemColliderScale(5f);
    }

    public override void Rollback(bool _immediately = false)
    {
        var setting = owner.ctlCar.ctlParam.setting;
        owner.ctlGame.mgrTrack.SetItemColliderScale(setting.colliderScale);

        G.DispatchEvent(EventCreator.EndMagnet());
    }
}
