using UnityEngine;

public class ItemBattery : ItemBase
{
	public bool		isBig;
	
	protected override void ProcTriggerEnter( CarActor _ctlCar )
	{
		DoGet( _ctlCar.compTransform );

		// A big battery is logged and reported as batteryBig.
		_ctlCar.ctlLogger.AddFieldItem( _ctlCar.pos, (isBig ? TYPE_ITEM.batteryBig : TYPE_ITEM.battery) );
		_ctlCar.OnHit_FieldItem( tid, (isBig ? TYPE_ITEM.batteryBig : TYPE_ITEM.battery) );
		SetObjectId(_ctlCar);
	}
}
