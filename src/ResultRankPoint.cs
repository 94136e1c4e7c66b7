/*
 * Shows a point tally on a result screen, in one of two modes: a lone total with the reset notice
 * shown, or an old total plus a gain with the notice hidden. Playing starts the gain panel's
 * tween, then the total panel's tween 0.1s later. Once the total tween finishes and another 0.1s
 * passes, both counters run Plus with the gain over 0.5s, and the end callback fires when the
 * total counter finishes. Skipping cancels the pending delays and jumps both panels and counters
 * to their end state.
 */
using System.Collections;
using UnityEngine;


public class ResultRankPoint : MonoBehaviour
{
	#region Inspector
	[SerializeField] GameObject resetPeriod;

	[SerializeField] UITweener tweenAddPoint;
	[SerializeField] NumberPlusActor addPointAct;

	[SerializeField] UITweener tweenTotalPoint;
	[SerializeField] NumberPlusActor totalPointAct;
	#endregion


	#region Field
	int oldPoint;
	int addPoint;
	int totalPoint;

	Coroutine tweenTotalDelayCoroutine;
	Coroutine plusDelayCoroutine;
	#endregion


	#region Property
	/// <summary>
	/// Length in seconds of each counter's run in PlayAct.
	/// </summary>
	readonly float ACT_DURATION = 0.5f;
	#endregion


	#region Public
	public void Init(int _totalPoint)
	{
		this.totalPoint = _totalPoint;

		resetPeriod.gameObject.SetActive(true);
	}


	/// <summary>
	/// The total is the sum: old 120 and gain 30 give 150. The gain counter starts at 0 and the
	/// total counter at 120, and SkipAct sets them to 30 and 150.
	/// </summary>
	public void Init(int _oldPoint, int _addPoint)
	{
		this.oldPoint = _oldPoint;
		this.addPoint = _addPoint;
		this.totalPoint = oldPoint + addPoint;

		InitAddPoint();
		InitTotalPoint();

		resetPeriod.gameObject.SetActive(false);
	}


	public void PlayAct(System.Action _onEnd)
	{
		PlayTween(tweenAddPoint, 
			() => 
			{ 
			
			});

		// Kept so SkipAct can cancel this delay before the total panel starts.
		tweenTotalDelayCoroutine = StartCoroutine(DoAfterDelay(0.1f, 
			() => 
			{
				PlayTween(tweenTotalPoint, 
					() => 
					{
						plusDelayCoroutine = StartCoroutine(DoAfterDelay(0.1f, 
							() =>
							{ 
								addPointAct.Plus(addPoint, ACT_DURATION, () => { });
								// Only the total counter's completion ends the act; the gain
								// counter runs for the same duration, but its callback is empty.
								totalPointAct.Plus(addPoint, ACT_DURATION, 
									() => 
									{ 
										_onEnd();
									});					
							}));
					});
			}));
	}
	
	
	/// <summary>
	/// Stops the pending delays and the counting, snaps both tweens to their end poses and both
	/// counters to final values, then ends 0.1s later.
	/// </summary>
	public void SkipAct(System.Action _onEnd)
	{
		if (tweenTotalDelayCoroutine != null)
		{
			StopCoroutine(tweenTotalDelayCoroutine);
		}

		if (plusDelayCoroutine != null)
		{
			StopCoroutine(plusDelayCoroutine);
		}		

		SkipTween(tweenAddPoint);
		addPointAct.Stop();
		addPointAct.SetNumberDirectly(addPoint);

		SkipTween(tweenTotalPoint);
		totalPointAct.Stop();
		totalPointAct.SetNumberDirectly(totalPoint);

		StartCoroutine(DoAfterDelay(0.1f, 
			() => 
			{ 
				_onEnd();
			}));
	}
	#endregion


	#region PrivateMethod
	void InitAddPoint()
	{
		addPointAct.Init(0);

		InitTween(tweenAddPoint);
	}

	void InitTotalPoint()
	{
		totalPointAct.Init(oldPoint);

		InitTween(tweenTotalPoint);
	}

	/// <summary>
	/// Disables the tween and parks it at its start pose, so nothing moves until PlayTween. Only
	/// position and scale tweens get a pose; other kinds are just disabled.
	/// </summary>
	void InitTween(UITweener _tween)
	{
		_tween.enabled = false;

		if (_tween is TweenPosition)
		{
			_tween.transform.localPosition = (_tween as TweenPosition).from;
		}
		else if (_tween is TweenScale)
		{
			_tween.transform.localScale = (_tween as TweenScale).from;
		}
	}

	void PlayTween(UITweener _tween, System.Action _onEnd)
	{
		_tween.ResetToBeginning();
		_tween.PlayForward();

		// EventDelegate.Set replaces any earlier finish handler on this tween instead of adding
		// another.
		EventDelegate.Set(_tween.onFinished,
			() => 
			{
				_onEnd();
			});
	}

	void SkipTween(UITweener _tween)
	{
		_tween.enabled = false;

		if (_tween is TweenPosition)
		{
			_tween.transform.localPosition = (_tween as TweenPosition).to;
		}
		else if (_tween is TweenScale)
		{
			_tween.transform.localScale = (_tween as TweenScale).to;
		}
	}

	IEnumerator DoAfterDelay(float _delay, System.Action _do)
	{
		yield return new WaitForSeconds(_delay);

		_do();
	}
	#endregion
}
