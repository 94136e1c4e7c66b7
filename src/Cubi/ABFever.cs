/*
 * Triggers the car's fever and uses the duration it returns as the cooldown, so the ability
 * recharges only after fever ends.
 */
using UnityEngine;

namespace Cubi
{
	public class ABFever : AbilityBase
	{
		public ABFever( AbilityRechargeStrategy _ars )
		{
			ars = _ars;
		}
		
		public override void Execute()
		{
			float duration = owner.ctlCar.ctlParam.fever.Use();
			ars.SetCooltime( duration );
			ars.Use();
		}
	}
}
