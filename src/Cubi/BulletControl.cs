/*
 * Straight bullet: Init, which relies on Awake having cached the transform, sets its height, its
 * speed and a 4-second lifetime. Each frame it moves along its negative forward axis by speed
 * times Game.deltaTime, and it destroys itself once that time has passed.
 */
using UnityEngine;

namespace Cubi
{
	public class BulletControl : BulletControlBase
	{
		private float speed;

		public void Init( float _y, float _speed )
		{
			compTransform.SetPositionY( _y );

			speed = _speed;

			duration = 4F;
			elapsedTime = 0F;
		}

		private void Update()
		{
			elapsedTime += Game.deltaTime;

			if ( elapsedTime >= duration )
			{
				Destroy( gameObject );
			}
			else
			{
				compTransform.position += -compTransform.forward * speed * Game.deltaTime;
			}
		}
	}
}
