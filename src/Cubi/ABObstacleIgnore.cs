/*
 * Gives the car a momentary shield for duration when prob passes Chance01, and holds the ability
 * in cooldown for the same time; a failed roll still spends a charge. OnEndCooltime is empty, so
 * nothing is restored afterwards.
 */
using UnityEngine;

namespace Cubi
{
	public class ABObstacleIgnore : AbilityBase
	{
		public float prob;
		public float duration;

		public ABObstacleIgnore( float _prob, float _duration )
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

			owner.ctlCar.ctlParam.status.SetMomentaryShield( duration );
			
			ars.SetCooltime( duration );
			ars.Use();
		}
		
		public override void OnEndCooltime()
		{
		}
	}
}
