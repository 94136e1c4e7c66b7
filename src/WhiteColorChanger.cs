/*
 * Flashes this object's materials white through MaterialColorManager. Play tweens the white amount
 * from 0 to 0.9 over half the duration with cubic ease-out. OnCompleteWhite then tweens it back to
 * 0 linearly over the other half, and OnCompleteRevert restores the materials. PlayDirectly sets
 * full white without a tween.
 */
using UnityEngine;

public class WhiteColorChanger : MonoBehaviour
{
	private float duration;

	public void Play( float _duration )
	{
		duration = _duration;
		// Play(0.6) gives 0.3 s up to 0.9 and 0.3 s back down.
		PlayTween( 0.0f, 0.9f, duration * 0.5f, iTween.EaseType.easeOutCubic, "OnCompleteWhite" );
	}

	public void PlayDirectly()
	{
		SetWhite( 1.0f );
	}

	private void OnDestroy()
	{
		// Restores the materials if the object is destroyed mid-flash.
		MaterialColorManager.instance.RevertMaterial( gameObject );
	}

	private void PlayTween( float _from, float _to, float _duration, iTween.EaseType _easeType, string _onComplete )
	{
		iTween.ValueTo
		( gameObject, iTween.Hash(
			"name", "TweenWhiteColorAlpha",
			"from", _from,
			"to", _to,
			"time", _duration,
			"easetype", _easeType,
			"onupdate", "OnUpdateAlpha",
			"onupdatetarget", gameObject,
			"oncomplete", _onComplete,
			"oncompletetarget", gameObject ) );
	}

	private void SetWhite( float _alpha )
	{
		MaterialColorManager.instance.SetWhite( gameObject, _alpha );
	}

	private void OnUpdateAlpha( float _alpha )
	{
		SetWhite( _alpha );
	}

	private void OnCompleteWhite()
	{
		PlayTween( 0.9f, 0.0f, duration * 0.5f, iTween.EaseType.linear, "OnCompleteRevert" );
	}

	private void OnCompleteRevert()
	{
		MaterialColorManager.instance.RevertMaterial( gameObject );
	}

	private void Update()
	{
		// Pressing the 1 key starts a 0.6 s flash.
		if ( Input.GetKeyDown( KeyCode.Alpha1 ) )
		{
			Play( 0.6f );
		}
	}
}
