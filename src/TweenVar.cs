/*
 * Stores start, end, duration and ease so a float can be interpolated from elapsed time without
 * creating a tween.
 */
using UnityEngine;

using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;

public class TweenVar
{
	public float 	startVal;
	public float 	endVal;
	public float 	duration;
	public Ease 	easeType;

	public TweenVar(float _startVal, float _endVal, float _duration, Ease _easeType)
	{
		startVal = _startVal;
		endVal = _endVal;
		duration = _duration;
		easeType = _easeType;
	}

	public float Update(float _elapsed)
	{
		// Maps DOTween's eased progress for _elapsed out of duration onto the start-to-end range.
		return startVal + (endVal - startVal) * EaseManager.Evaluate(easeType, null, _elapsed, duration, 1, 0);
	}
}
