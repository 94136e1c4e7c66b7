/*
 * Missile that flies along its negative forward axis at a fixed speed. Without a target it expires
 * after 4 seconds like a bullet. SetTarget shrinks its collider and turns it once toward the
 * target's collider centre, and from then on the lifetime check stops. It is never turned again
 * after that.
 */
using UnityEngine;

namespace Cubi
{
	public class MissileControl : BulletControlBase
	{
		[System.NonSerialized]
		public Transform target = null;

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
			// Only an untargeted missile ages; a targeted one keeps flying until something else
			// destroys it.
			if ( target == null )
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
			else
			{
				compTransform.position += -compTransform.forward * speed * Game.deltaTime;
			}
		}

		public void SetTarget( Transform _target )
		{
			this.target = _target;

			SphereCollider coll = GetComponent<SphereCollider>();

			coll.radius = 0.18F;
			coll.SetCenterZ( -0.1F );

			SphereCollider targetCol = _target.GetComponent<SphereCollider>();
			// Aims at the target's SphereCollider centre rather than its pivot; the target must
			// have that component.
			Quaternion rotation = Quaternion.LookRotation( target.position + targetCol.center - compTransform.position );

			// Negating pitch and adding 180° of yaw turns the looked-at direction into the
			// negative forward axis, which is the axis Update moves along.
			compTransform.rotation = Quaternion.Euler( -rotation.eulerAngles.x, rotation.eulerAngles.y + 180F, rotation.eulerAngles.z );
		}
	}
}
