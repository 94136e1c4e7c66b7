/*
 * On the start trigger, plays a named animation once, ignores repeat triggers, and when
 * destroyAfterSecond is positive destroys the object that many seconds later.
 */
using UnityEngine;

public class GimmickEffectAnimation : GimmickBase, IStartTriggerTarget
{
	public WELVANIXAnimation anim;
	public string animName;
	public float destroyAfterSecond;
	private float elapsed;
	//---------------------------------------------------------------------------------------------
	// System
	//---------------------------------------------------------------------------------------------
	private void Update()
	{
		if (!started)return;
		
		// With zero or less, the object stays and started is never cleared, so later triggers do
		// nothing.
		if( destroyAfterSecond>0f )
		{
			elapsed+=Game.deltaTime;
			if( elapsed >= destroyAfterSecond ) Destroy(gameObject);
		}
	}
	//---------------------------------------------------------------------------------------------
	public void OnSignTriggerStart ()
	{
		if(started)return;
		started = true;
		
		anim.Play(animName);
		elapsed = 0;

		if(sfxEffect!=SoundType.None)	// : 사운드 이펙트의 경우는 DispatchEvent 대상에서 제외
		{
		}
	}
}
