/*
 * Moves this object to a target in a jump arc built from three separate iTween value tweens. X and
 * Z move linearly over the whole duration. Height rises by maxJumpHeight over the first half, and
 * its completion starts a second height tween that lands on the target's y over the other half.
 * Each update callback rewrites only its own axis and keeps the other two, so the tweens combine
 * into one path. The onEnd callback runs after the landing.
 */
using System;
using UnityEngine;

public class JumpActor : MonoBehaviour
{
	private Transform target;

	private float maxJumpHeight;

	private float duration;

	/// <summary>
	/// Easing for the landing half. The four-argument overload passes easeInBack.
	/// </summary>
	private iTween.EaseType lastJumpTween = iTween.EaseType.easeInBack;

	private Action onEnd = delegate
	{
	};

	public void Jump(Transform _target, float _maxJumpHeight, float _duration, iTween.EaseType _lastJumpTween, Action _onEnd)
	{
		// Stops by name, only among the tweens on this actor.
		StopJump();
		// State must be stored before the tweens start, because the tween helpers read target,
		// duration, maxJumpHeight and lastJumpTween from these fields.
		target = _target;
		maxJumpHeight = _maxJumpHeight;
		duration = _duration;
		lastJumpTween = _lastJumpTween;
		onEnd = _onEnd;
		StartTweenX();
		StartTweenHeightToMax();
		StartTweenZ();
	}

	public void Jump(Transform _target, float _maxJumpHeight, float _duration, Action _onEnd)
	{
		Jump(_target, _maxJumpHeight, _duration, iTween.EaseType.easeInBack, _onEnd);
	}

	private void StartTweenX()
	{
		// From and to are read once here, so the target moving later does not change the X path.
		// The same holds for Z.
		iTween.ValueTo(base.gameObject, iTween.Hash("name", "StartTweenX", "from", base.transform.position.x, "to", target.position.x, "time", duration, "easetype", "linear", "onupdate", "OnUpdatePosX", "onupdatetarget", base.gameObject));
	}

	private void StartTweenZ()
	{
		iTween.ValueTo(base.gameObject, iTween.Hash("name", "StartTweenZ", "from", base.transform.position.z, "to", target.position.z, "time", duration, "easetype", "linear", "onupdate", "OnUpdatePosZ", "onupdatetarget", base.gameObject));
	}

	private void StartTweenHeightToMax()
	{
		// Example: start y 0, maxJumpHeight 2, duration 1 rises from 0 to 2 in 0.5 s with
		// easeOutCubic.
		iTween.ValueTo(base.gameObject, iTween.Hash("name", "StartTweenHeightToMax", "from", base.transform.position.y, "to", base.transform.position.y + maxJumpHeight, "time", duration * 0.5f, "easetype", iTween.EaseType.easeOutCubic, "onupdate", "OnUpdateHeight", "onupdatetarget", base.gameObject, "oncomplete", "OnCompleteTweenHeightToMax", "oncompletetarget", base.gameObject));
	}

	private void StartTweenHeightToTarget()
	{
		// Starts from the current y, which is the peak after the rise. Continuing the example with
		// target y 1, it goes from 2 to 1 in 0.5 s using lastJumpTween, and its completion
		// triggers onEnd.
		iTween.ValueTo(base.gameObject, iTween.Hash("name", "StartTweenHeightToMax", "from", base.transform.position.y, "to", target.transform.position.y, "time", duration * 0.5f, "easetype", lastJumpTween, "onupdate", "OnUpdateHeight", "oncomplete", "OnCompleteTweenHeightToTarget", "onupdatetarget", base.gameObject));
	}

	private void StopJump()
	{
		iTween.StopByName(base.gameObject, "StartTweenX");
		iTween.StopByName(base.gameObject, "StartTweenZ");
		iTween.StopByName(base.gameObject, "StartTweenHeightToMax");
		iTween.StopByName(base.gameObject, "StartTweenHeightToTarget");
	}

	private void OnUpdatePosX(float _curValue)
	{
		base.transform.position = new Vector3(_curValue, base.transform.position.y, base.transform.position.z);
	}

	private void OnUpdatePosZ(float _curValue)
	{
		base.transform.position = new Vector3(base.transform.position.x, base.transform.position.y, _curValue);
	}

	private void OnUpdateHeight(float _curValue)
	{
		base.transform.position = new Vector3(base.transform.position.x, _curValue, base.transform.position.z);
	}

	/// <summary>
	/// Chaining from the rise's completion keeps the two halves in order, so they never overlap.
	/// </summary>
	private void OnCompleteTweenHeightToMax()
	{
		StartTweenHeightToTarget();
	}

	private void OnCompleteTweenHeightToTarget()
	{
		onEnd();
	}
}
