/*
 * Random box whose reward is picked only when its fly-in ends. OnActionGet just stores the car and
 * starts the flight. ProcDestroy, run by ItemBase.Update on arrival, chooses the item, takes an
 * instance from RandomBoxItemRepository and sends it to the car, logs and reports it, then returns
 * the box.
 */
using UnityEngine;
public class FieldItemRandomBox : FieldItemBase
{
	public TYPE_RANDOM_ITEM randomType;
	private CarActor ctlCar;

	protected override void Awake()
	{
		base.Awake();
		itemType = TYPE_ITEM.randomBooster;
	}
	
	public override void OnActionGet( CarActor _ctlCar )
	{
		// Kept for ProcDestroy, which runs after the flight and clears it again.
		ctlCar = _ctlCar;
		DoGet( ctlCar.compTransform );
	}
	
	protected override void ProcDestroy()
	{
		TYPE_ITEM resultItemType = TYPE_ITEM.none;
		// The random kind uses the setting's forced result when one is set, otherwise
		// Game.GetRandomFieldItem. A positive fail probability can then turn the result into none.
		// Every other kind maps to its matching item.
		if ( randomType == TYPE_RANDOM_ITEM.random )
		{
			// 타입 별도 지정인 경우
			resultItemType = ((ctlCar.ctlParam.setting.randomItemResult != TYPE_ITEM.none)
			 	? ctlCar.ctlParam.setting.randomItemResult : Game.GetRandomFieldItem() );

			// 절대 실패인 경우
			if ( ctlCar.ctlParam.setting.randomItemFailProb > 0
				&& MathUtil.Chance01( ctlCar.ctlParam.setting.randomItemFailProb ) )
			{
				resultItemType = TYPE_ITEM.none;
			}
		}
		else
		{
			switch ( randomType )
			{
				case TYPE_RANDOM_ITEM.fever:		resultItemType = TYPE_ITEM.fever; break;
				case TYPE_RANDOM_ITEM.shield:		resultItemType = TYPE_ITEM.shield; break;
				case TYPE_RANDOM_ITEM.score2x:		resultItemType = TYPE_ITEM.score2x; break;
				case TYPE_RANDOM_ITEM.magnet:		resultItemType = TYPE_ITEM.magnet; break;
				case TYPE_RANDOM_ITEM.giant:		resultItemType = TYPE_ITEM.giant; break;
			}
		}
		
		// On none, nothing is given or logged, but the box is still destroyed.
		if ( resultItemType != TYPE_ITEM.none )
		{
			ItemBase item = SingletonMB2<RandomBoxItemRepository>.instance.GetItem(resultItemType, pos);
			item.DoGet(ctlCar.compTransform);
			ctlCar.ctlLogger.AddFieldItem(ctlCar.pos, resultItemType);
			ctlCar.OnHit_FieldItem(tid, resultItemType);
		}
		
		ctlCar = null;
		DestroyAll();
	}
}
