/*
 * Swaps between on and off child objects when toggled, with the start state read from whether
 * onState is active. A toggle to the current state is ignored, and so is one that comes within
 * toggleDuration of the last swap.
 */
using UnityEngine;

public class GimmickEffectToggle : GimmickBase, IToggleTriggerTarget
{
	public GameObject onState;
	public GameObject offState;
	public float toggleDuration;
	private bool isOn;
	private float elapsed;
	private void Start ()
	{
		isOn = NGUITools.GetActive(onState);
	}
	private void Update ()
	{
		if (!started)return;

		elapsed +=Game.deltaTime;
		if ( elapsed >= toggleDuration )
			started = false;
	}
	public void OnSignTriggerToggle ( bool _isOn )
	{
		if( isOn == _isOn )return;
		if (started)return;
		started = true;
		
		isOn = _isOn;
		onState.SetActive(isOn);
		offState.SetActive(!isOn);
		elapsed = 0;
		
		if(isOn && sfxEffect!=SoundType.None)	// : 사운드 이펙트의 경우는 DispatchEvent 대상에서 제외
		{
		}
	}
}
