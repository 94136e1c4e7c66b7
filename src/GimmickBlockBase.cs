/*
 * Gives a gimmick a BoxCollider whose center slides and whose enabled flag switches over time.
 * Start caches the original center and then calls Init, InitColliderMove sets a target and the
 * state to reach, and subclasses call UpdateCollider each frame.
 */
using UnityEngine;

public class GimmickBlockBase : GimmickBase
{
	public Vector3	colliderMoveAmount = Vector3.zero;
	public float	colliderMoveDuration;
	public float	colliderToggleAfterSecond;
	protected BoxCollider compCollider;
	protected Vector3 colliderPosOrig;
	protected float colliderMoveTime;
	protected Vector3 colliderPosFrom;
	protected Vector3 colliderPosTo;
	protected bool colliderActiveState;
	
	private void Start ()
	{
		compCollider = gameObject.GetComponent<BoxCollider>();
		colliderPosOrig = compCollider.center;
		Init();
	}
	protected virtual void Init () {}
	
	protected void ResetCollider ()
	{
		compCollider.center = colliderPosOrig;
		// Restores the original center, and the enabled flag becomes the opposite of the last
		// target state.
		compCollider.enabled = !this.colliderActiveState;
	}
	protected void InitColliderMove ( Vector3 _to, bool _colliderActiveState )
	{
		colliderMoveTime = 0;
		colliderPosFrom = compCollider.center;
		colliderPosTo = _to;
		colliderActiveState = _colliderActiveState;
		// The collider holds the opposite of the target state while moving; UpdateCollider
		// switches it once the duration passes.
		compCollider.enabled = !colliderActiveState;
	}
	protected void UpdateCollider ( float _duration )
	{
		colliderMoveTime += Game.deltaTime;
		if ( colliderMoveTime >= _duration )
			compCollider.enabled = colliderActiveState;
		// Progress is clamped time over duration: at 0.25 s of 0.5 s the center sits halfway, and
		// past 0.5 s it stays at the target.
		compCollider.SetCenter( Vector3.Lerp(colliderPosFrom, colliderPosTo, Mathf.Clamp(colliderMoveTime, 0, _duration) * 1f/_duration) );
	}
}
