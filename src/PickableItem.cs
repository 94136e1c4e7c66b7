/*
 * Pickable field item: on collection it plays the get step, logs its position, and reports its tid
 * and position to the car.
 */
using UnityEngine;

public class PickableItem : ItemBase
{
    protected override void ProcTriggerEnter(CarActor _ctlCar)
    {
        DoGet(_ctlCar.compTransform);
        _ctlCar.ctlLogger.AddPickable(pos);
        _ctlCar.OnHit_Pickable(tid, pos);
        SetObjectId(_ctlCar);
    }
}
