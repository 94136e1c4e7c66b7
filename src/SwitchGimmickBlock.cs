/*
 * Toggles between on and off child objects and moves the collider with them. Switching on slides
 * it back to its original center and enables it at the end. Switching off slides it by
 * colliderMoveAmount and disables it at the end. Toggles to the current state, or within
 * toggleDuration of the last toggle, are ignored.
 */
using UnityEngine;

public class SwitchGimmickBlock : GimmickBlockBase, IToggleTriggerTarget
{
	public GameObject	onState;
	public GameObject	offState;
	public float		toggleDuration;
	public bool			hasActiveDuration;

	//
	private bool isOn;
	private float toggleTimeElapsed;
	
	protected override void Init()
	{
		// Called from the base Start after the collider is cached.
		isOn = NGUITools.GetActive(onState);
	}
	//---------------------------------------------------------------------------------------------
	// loop
	//---------------------------------------------------------------------------------------------
	private void Update ()
	{
		if ( ! started )
			return;
		UpdateCollider( colliderToggleAfterSecond );

		toggleTimeElapsed +=Game.deltaTime;
		if ( toggleTimeElapsed >= toggleDuration )
		{
			started = false;
		}
	}
	//---------------------------------------------------------------------------------------------
	// public
	//---------------------------------------------------------------------------------------------
	public void OnSignTriggerToggle ( bool _isOn )
	{
		if( isOn == _isOn ) return;
		if (started) return;
		started = true;
		
		isOn = _isOn;
		onState.SetActive(isOn);
		offState.SetActive(!isOn);
		toggleTimeElapsed = 0;
		
		if (isOn)
		{
			if(sfxEffect!=SoundType.None)	// : 사운드 이펙트의 경우는 DispatchEvent 대상에서 제외
			{
			}
			InitColliderMove( colliderPosOrig, isOn );
		}
		else
		{
			// collider
			InitColliderMove( colliderPosOrig+colliderMoveAmount, isOn );
		}
		// Without hasActiveDuration, switching on enables the collider at once instead of after
		// the move.
		if ( isOn && hasActiveDuration == false )
		{
			// 유지기간이 없는 경우는 곧바로 일단 활성화
			compCollider.enabled = true;
		}
	}
}
