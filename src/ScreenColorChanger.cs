/*
 * Drives a full-screen NGUI sprite for fades and a scale tween. SetWhite and SetBrightness
 * activate the sprite, colour it white or grey, reset alpha to 0 and hand off to TweenAlpha.
 * TweenAlpha runs a single named iTween value tween that writes alpha each frame and then calls
 * the stored completion action. TweenScale plays the serialized TweenScale and runs the given
 * action when it finishes. Init hides the overlay.
 */
using UnityEngine;

public class ScreenColorChanger : MonoBehaviour
{
	[SerializeField]
	private UISprite screen;
	[SerializeField]
	private TweenScale tweenScale;

	private System.Action onEndTweenAlpha = () => { };

	public void Init()
	{
		NGUITools.SetActive( screen.gameObject, false );
	}

	public void SetWhite( float _fromRate, float _toRate, float _duration, iTween.EaseType _easeType, System.Action _onEnd )
	{
		NGUITools.SetActive( screen.gameObject, true );
		screen.color = Color.white;
		SetAlpha( 0.0f );

		TweenAlpha( _fromRate, _toRate, _duration, _easeType, _onEnd );
	}

	public void SetBrightness( float _fromRate, float _toRate, float _duration, iTween.EaseType _easeType, System.Action _onEnd )
	{
		NGUITools.SetActive( screen.gameObject, true );
		screen.color = Color.grey;
		SetAlpha( 0.0f );

		// Alpha is the inverse of the brightness rate: rate 1 gives alpha 0, full brightness, and
		// rate 0.3 gives a grey overlay at alpha 0.7.
		float from = 1.0f - _fromRate;
		float to = 1.0f - _toRate;

		TweenAlpha( from, to, _duration, _easeType, _onEnd );
	}

	public void TweenScale( float _duration, System.Action _onEnd )
	{
		tweenScale.enabled = true;
		tweenScale.duration = _duration;
		tweenScale.PlayForward();
		// EventDelegate.Set replaces earlier onFinished delegates, so only the latest _onEnd runs.
		EventDelegate.Set( tweenScale.onFinished, () => _onEnd() );
	}

	public void TweenAlpha( float _from, float _to, float _duration, iTween.EaseType _easeType, System.Action _onEnd )
	{
		// Stopping the running tween by name means its completion never fires; only the newest
		// _onEnd is kept.
		onEndTweenAlpha = _onEnd;
		iTween.StopByName( "ScreenColorChanger_TweenAlpha" );
		// iTween finds OnUpdateAlpha and OnCompleteAlpha by name on this GameObject, so renaming
		// them stops the fade from updating or completing.
		iTween.ValueTo( gameObject, iTween.Hash(
			"name", "ScreenColorChanger_TweenAlpha",
			"from", _from,
			"to", _to,
			"time", _duration,
			"easetype", _easeType,
			"onupdate", "OnUpdateAlpha",
			"onupdatetarget", gameObject,
			"oncomplete", "OnCompleteAlpha",
			"oncompletetarget", gameObject ) );
	}

	private void Awake()
	{
		// Keeps the scale tween from playing until TweenScale enables it.
		tweenScale.enabled = false;
	}

	private void SetAlpha( float _alpha )
	{
		Color alpha = screen.color;
		alpha.a = _alpha;
		screen.color = alpha;
	}

	private void OnUpdateAlpha( float _curAlpha )
	{
		SetAlpha( _curAlpha );
	}

	private void OnCompleteAlpha()
	{
		// Only a fade that ends fully transparent deactivates the overlay; a fade ending partly
		// visible stays shown. The check comes first, so a fade that the callback starts stays shown.
		if ( screen.color.a == 0 )
		{
			NGUITools.SetActive( screen.gameObject, false );
		}

		onEndTweenAlpha();
	}
}
