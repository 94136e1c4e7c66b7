/*
 * When prob passes Chance01, forces the car's actionPerfectProb to 1 for a cooldown of duration
 * seconds, keeping the previous value in probOrig. When the recharge strategy ends that cooldown
 * it calls OnEndCooltime, which writes the saved value back. A failed roll only spends a charge.
 */
using UnityEngine;

namespace Cubi
{
	public class ABPerfectAction : AbilityBase
	{
		public float prob;
		public float duration;

		private float probOrig;

		public ABPerfectAction( float _prob, float _duration )
		{
			prob     = _prob;
			duration = _duration;
		}
		
		public override void Execute()
		{
			if ( !prob.Chance01() )
			{
				ars.Use();
				return;
			}

			CarSetting setting = owner.ctlCar.ctlParam.setting;
			
			// Any other change made to actionPerfectProb during the window is overwritten when
			// probOrig is restored.
			probOrig = setting.actionPerfectProb;
			
			setting.actionPerfectProb = 1F;
			
			ars.SetCooltime( duration );
			ars.Use();
		}
		
		public override void OnEndCooltime()
		{
			CarSetting setting = owner.ctlCar.ctlParam.setting;

			setting.actionPerfectProb = probOrig;
		}
	}
}
