/*
 * Asks the track manager to replace obstacles with itemType items, passing the car's position and
 * dist, then spends one charge through ars.
 */
using UnityEngine;

namespace Cubi
{
	public class ABConvertObsToItem : AbilityBase
	{
		public TYPE_ITEM itemType;
		public float dist;
		
		public ABConvertObsToItem( TYPE_ITEM _item, float _dist )
		{
			itemType = _item;
			dist     = _dist;
		}
		
		public override void Execute()
		{
			owner.ctlCar.ctlGame.mgrTrack.ReplaceObs2Item( owner.ctlCar.pos, dist, itemType );
			
			ars.Use();
		}
	}
}
