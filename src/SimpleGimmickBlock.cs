/*
 * On the start trigger, plays an animation and slides the collider by colliderMoveAmount, keeping
 * it enabled during the slide and disabling it after colliderToggleAfterSecond. After
 * destroyAfterSecond the object may be destroyed. After restoreAfterSecond the collider may be
 * restored and the trigger re-armed.
 */
using UnityEngine;

public class SimpleGimmickBlock : GimmickBlockBase, IStartTriggerTarget
{
	public WELVANIXAnimation anim;
	public string animName;
	public float destroyAfterSecond;
	public float restoreAfterSecond;		// 이후 팩셀 원복
	private float destroyTimeElapsed;
	private float restoreTimeElapsed;
	//---------------------------------------------------------------------------------------------
	// update
	//---------------------------------------------------------------------------------------------
	private void Update ()
	{
		if (!started) return;
		UpdateCollider(colliderToggleAfterSecond);
		
		if( destroyAfterSecond>0f )
		{
			destroyTimeElapsed += Game.deltaTime;
			if( destroyTimeElapsed >= destroyAfterSecond ) Destroy(gameObject);
		}
		if( restoreAfterSecond>0f )
		{
			restoreTimeElapsed += Game.deltaTime;
			if( restoreTimeElapsed >= restoreAfterSecond )
			{
				// The last target state was off, so ResetCollider puts the center back and
				// re-enables the collider.
				ResetCollider();
				started = false;
			}
		}
	}
	public void OnSignTriggerStart ()
	{
		if(started)return;
		started = true;
			
		anim.Play( animName );
		destroyTimeElapsed = 0f;
		restoreTimeElapsed = 0f;
		
		if(sfxEffect!=SoundType.None)	// : 사운드 이펙트의 경우는 DispatchEvent 대상에서 제외
		{
		}
		
		// collider
		InitColliderMove( colliderPosOrig+colliderMoveAmount, false );
	}
}
