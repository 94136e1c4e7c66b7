using UnityEngine;

public class ItemCoin : ItemBase
{
	public bool		isBig;
	
	protected override void ProcTriggerEnter( CarActor _ctlCar )
	{
		DoGet( _ctlCar.compTransform );
		
		// A big coin is logged and reported as coinBig.
		_ctlCar.ctlLogger.AddFieldItem( _ctlCar.pos, (isBig ? TYPE_ITEM.coinBig : TYPE_ITEM.coin) );
		_ctlCar.OnHit_FieldItem( tid, (isBig ? TYPE_ITEM.coinBig : TYPE_ITEM.coin) );
		SetObjectId(_ctlCar);
	}
}
