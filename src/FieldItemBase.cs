/*
 * Base for pickup items that carry a TYPE_ITEM: a car's trigger contact starts the item flying to
 * the car, logs and reports the pickup with itemType, then tracks tid with the car's mission
 * manager.
 */
using UnityEngine;

public class FieldItemBase : ItemBase
{
	[System.NonSerialized] public TYPE_ITEM 	itemType;
	//---------------------------------------------------------------------------------------------
	public virtual void OnActionGet ( CarActor _ctlCar )
	{
		DoGet( _ctlCar.compTransform );
		_ctlCar.ctlLogger.AddFieldItem( _ctlCar.pos, itemType );
		_ctlCar.OnHit_FieldItem( tid, itemType );
	}
	protected override void ProcTriggerEnter( CarActor _ctlCar )
	{
		DoGet( _ctlCar.compTransform );
		OnActionGet(_ctlCar);
		SetObjectId(_ctlCar);
	}
}
