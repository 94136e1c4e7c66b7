/*
 * Grants an item effect on demand. Fever and magnet always apply and start a p2-second cooldown.
 * Shield, score2x, giant, randomBooster, the score and coin items and the batteries apply only
 * when p1.Chance01() returns true. Shield then holds the recharge strategy in its wait state until
 * a PARAM_END event for "shield" arrives, instead of running a timed cooldown. Every Execute ends
 * by spending a charge.
 */
using UnityEngine;

namespace Cubi
{
	public class ABInstantItem : AbilityBase
	{
		public TYPE_ITEM itemType;
		public float p1;
		public float p2;
		
		public ABInstantItem( TYPE_ITEM _item, float _p1, float _p2 )
		{
			itemType = _item;
			p1 = _p1;
			p2 = _p2;
		}
		
		public override void Init()
		{
			base.Init();
			
			if ( itemType == TYPE_ITEM.shield )
			{
				// Only shield abilities listen for PARAM_END; that event is how they leave the
				// wait state.
				G.ED.AddEventListener<EParamEvent>( SolvonorEventType.PARAM_END, OnEvent_ParamChange );
			}
		}
		
		public override void Execute()
		{
			switch ( itemType )
			{
			case TYPE_ITEM.fever:
			case TYPE_ITEM.magnet:
				// p2 is both a UseItem argument and the cooldown length, so the ability recharges
				// only after that span.
				owner.ctlCar.UseItem( itemType, p2, p1 );
				ars.SetCooltime( p2 );
				break;
				
			case TYPE_ITEM.shield:
				if ( p1.Chance01() )
				{
					owner.ctlCar.UseItem( itemType );
					// Parks the strategy in the wait state instead of a timed cooldown;
					// OnEvent_ParamChange releases it.
					ars.SetWait( true );
				}
				break;
				
			case TYPE_ITEM.score2x:
			case TYPE_ITEM.giant:
				if ( p1.Chance01() )
				{
					owner.ctlCar.UseItem( itemType, p2, 0F );
					ars.SetCooltime( p2 );
				}
				break;

			case TYPE_ITEM.randomBooster:
				if ( p1.Chance01() )
				{
					owner.ctlCar.UseRandomItem();
				}
				break;

			case TYPE_ITEM.score:
			case TYPE_ITEM.coin:
			case TYPE_ITEM.scoreBig:
			case TYPE_ITEM.coinBig:
				if ( p1.Chance01() )
				{
					owner.ctlCar.UseItem( itemType );
				}
				break;

			case TYPE_ITEM.battery:
			case TYPE_ITEM.batteryBig:
				if ( p1.Chance01() )
				{
					if ( itemType == TYPE_ITEM.batteryBig )
					{
						owner.ctlCar.UseItem( itemType );
					}
					else
					{
						// One use per 2 units of p2, capped at three: p2 = 5 gives repeat 2 and
						// two uses, p2 = 8 still gives three, and p2 = 1 gives none.
						int repeat = Mathf.FloorToInt( ( p2 / 2F ) );

						if ( repeat > 0 ) owner.ctlCar.UseItem( itemType );
						repeat--;
						if ( repeat > 0 ) owner.ctlCar.UseItem( itemType );
						repeat--;
						if ( repeat > 0 ) owner.ctlCar.UseItem( itemType );
						repeat--;
					}
				}
				break;
			}
			
			// Runs after every branch, so a failed roll or an item type without a case still
			// spends a charge.
			ars.Use();
		}
		
		private void OnEvent_ParamChange( EParamEvent _e )
		{
			// Only the "shield" param name matters here; other params ending are ignored.
			switch ( _e.paramName )
			{
			case "shield":
				ars.SetWait( false );
				break;
			}
		}
	}
}
