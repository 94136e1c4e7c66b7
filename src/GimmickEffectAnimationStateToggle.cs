/*
 * Plays the on or off animation state when toggled, then ignores further toggles until
 * toggleDuration seconds have passed.
 */
using UnityEngine;

public class GimmickEffectAnimationStateToggle : GimmickBase, IToggleTriggerTarget
{
	public WELVANIXAnimation anim;
	public string onState;
	public string offState;
	public float toggleDuration;
	private float elapsed;

	//---------------------------------------------------------------------------------------------
	// System
	//---------------------------------------------------------------------------------------------
	private void Update ()
	{
		if (!started)return;

		elapsed +=Game.deltaTime;
		if ( elapsed >= toggleDuration )
			started = false;
	}

	//---------------------------------------------------------------------------------------------
	public void OnSignTriggerToggle ( bool _isOn )
	{
		// No current state is stored here, so a toggle to the same state replays its animation.
		if (started)return;
		started = true;
		
		anim.Stop();
		anim.Play(_isOn ? onState : offState);
		elapsed = 0;
		
		if(_isOn && sfxEffect!=SoundType.None)	// : 사운드 이펙트의 경우는 DispatchEvent 대상에서 제외
		{
		}
	}
}
