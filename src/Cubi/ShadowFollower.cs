/*
 * Moves a shadow with its target: each frame it copies the target's position but keeps the height
 * offset fixed. For example, a shadow at y 0 and a target at y 2 in Awake put the shadow at y 1
 * when the target reaches 3. targetTransform must be set before Awake, or both heights stay 0.
 */
using UnityEngine;

namespace Cubi
{
	public class ShadowFollower : MonoBehaviour
	{
		public Transform targetTransform = null;

		private float shadowY = 0F;
		private float targetY = 0F;

		private Vector3 pos;

		private void Awake()
		{
			if ( targetTransform == null ) return;

			shadowY = this.transform.position.y;
			targetY = targetTransform.position.y;
		}

		private void Update()
		{
			if ( targetTransform == null ) return;

			pos = targetTransform.position;
			pos.y = shadowY + ( pos.y - targetY );
			this.transform.position = pos;
		}
	}
}
