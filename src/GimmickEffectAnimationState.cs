/*
 * On the start trigger, plays playAnimName. After delay seconds it either destroys the object or
 * goes back to idleAnimName and clears started, so the trigger can fire again.
 */
using UnityEngine;

public class GimmickEffectAnimationState : GimmickBase, IStartTriggerTarget
{
	public enum TYPE_ACTION_AFTER_PLAY
	{
		/// <summary>
		/// destroy starts at 1, so idle is 2 and a value of 0 matches neither case, and nothing
		/// happens after the delay.
		/// </summary>
		destroy = 1,
		idle
	}
	public WELVANIXAnimation anim;
	public string idleAnimName;
	public string playAnimName;
	public TYPE_ACTION_AFTER_PLAY actionAfterPlay;
	public float delay;
	private float elapsed;
	//---------------------------------------------------------------------------------------------
	// System
	//---------------------------------------------------------------------------------------------
	private void Update()
	{
		if (!started)return;
		
		// With delay zero or less, started stays set and later triggers are ignored.
		if( delay>0f )
		{
			elapsed+=Game.deltaTime;
			if( elapsed >= delay ) 
			{
				switch ( actionAfterPlay )
				{
				case TYPE_ACTION_AFTER_PLAY.destroy: Destroy(gameObject); break;
				case TYPE_ACTION_AFTER_PLAY.idle:
					anim.Stop();
					anim.Play(idleAnimName);
					started = false;
					break;
				}
			}
		}
	}
	//---------------------------------------------------------------------------------------------
	public void OnSignTriggerStart ()
	{
		if(started)return;
		started = true;
		
		anim.Stop();
		anim.Play(playAnimName);
		elapsed = 0;
		
		if(sfxEffect!=SoundType.None)	// : 사운드 이펙트의 경우는 DispatchEvent 대상에서 제외
		{
		}
	}
}
