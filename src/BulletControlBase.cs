/*
 * Base for projectiles: Awake caches the transform and collider, then hands an event built from
 * this component to G.DispatchEvent; DestroyAll removes the whole GameObject.
 */
using UnityEngine;

public class BulletControlBase : MonoBehaviour
{
	protected Transform compTransform;

	protected float duration;
	protected float elapsedTime;

	private Collider coll;

	public Collider GetCollider()
	{
		return coll;
	}

	private void Awake()
	{
		compTransform = transform;
		coll = gameObject.GetComponent<Collider>();

		G.DispatchEvent( EventCreator.CreateBulletControl( this ) );
	}

	public void DestroyAll()
	{
		Object.Destroy( gameObject );
	}
}
