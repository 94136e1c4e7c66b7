// Stand-in for NGUI: tweens (UITweener, TweenPosition, TweenScale, TweenAlpha), run by the player loop's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public bool steeperCurves = false;
	public bool useFixedUpdate = false;
	public float timeScale = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[NonSerialized] bool mStarted = false;
	[NonSerialized] float mDelayLeft = 0f;
	[NonSerialized] float mDuration = 0f;
	[NonSerialized] float mAmountPerDelta = 1000f;
	[NonSerialized] float mFactor = 0f;

	// Signed change of the factor per second: positive plays forward, negative in reverse.
	public float amountPerDelta {
		get {
			if (duration == 0f) return 1000f;
			if (mDuration != duration) {
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(1f / duration) * Mathf.Sign(mAmountPerDelta);
			}
			return mAmountPerDelta;
		}
	}

	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

	protected virtual void Start() { DoUpdate(); }

	protected virtual void Update() { if (!useFixedUpdate) DoUpdate(); }

	protected virtual void FixedUpdate() { if (useFixedUpdate) DoUpdate(); }

	protected void DoUpdate()
	{
		float delta = ignoreTimeScale && !useFixedUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!mStarted) {
			delta = 0f;
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f) {
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}
		mFactor += duration == 0f ? 1f : amountPerDelta * delta * timeScale;
		if (style == Style.Loop) {
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		} else if (style == Style.PingPong) {
			if (mFactor > 1f) {
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			} else if (mFactor < 0f) {
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}
		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f)) {
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			RaiseFinished();
		} else Sample(mFactor, false);
	}

	// Runs onFinished with current set to this tween; delegates added during the callbacks are kept.
	void RaiseFinished()
	{
		if (current == this) return;
		UITweener before = current;
		current = this;
		try {
			if (onFinished != null) {
				List<EventDelegate> running = onFinished;
				onFinished = new List<EventDelegate>();
				EventDelegate.Execute(running);
				foreach (EventDelegate ed in running)
					if (ed != null && !ed.oneShot) EventDelegate.Add(onFinished, ed, ed.oneShot);
			}
		} finally {
			current = before;
		}
	}

	public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
	public void SetOnFinished(EventDelegate del) { EventDelegate.Set(onFinished, del); }

	protected virtual void OnDisable() { mStarted = false; }

	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		if (method == Method.EaseIn) {
			val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
			if (steeperCurves) val *= val;
		} else if (method == Method.EaseOut) {
			val = Mathf.Sin(0.5f * Mathf.PI * val);
			if (steeperCurves) { val = 1f - val; val = 1f - val * val; }
		} else if (method == Method.EaseInOut) {
			const float pi2 = Mathf.PI * 2f;
			val = val - Mathf.Sin(val * pi2) / pi2;
			if (steeperCurves) {
				val = val * 2f - 1f;
				float sign = Mathf.Sign(val);
				val = 1f - Mathf.Abs(val);
				val = 1f - val * val;
				val = sign * val * 0.5f + 0.5f;
			}
		} else if (method == Method.BounceIn) val = BounceLogic(val);
		else if (method == Method.BounceOut) val = 1f - BounceLogic(1f - val);
		OnUpdate(val, isFinished);
	}

	static float BounceLogic(float val)
	{
		if (val < 0.363636f) return 7.5685f * val * val;
		if (val < 0.727272f) { val -= 0.545454f; return 7.5625f * val * val + 0.75f; }
		if (val < 0.909090f) { val -= 0.818181f; return 7.5625f * val * val + 0.9375f; }
		val -= 0.9545454f;
		return 7.5625f * val * val + 0.984375f;
	}

	public void Play() { Play(true); }
	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	public virtual void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		if (!enabled) {
			enabled = true;
			mStarted = false;
		}
		DoUpdate();
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	public void Toggle()
	{
		if (mFactor > 0f) mAmountPerDelta = -amountPerDelta;
		else mAmountPerDelta = Mathf.Abs(amountPerDelta);
		enabled = true;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace = false;

	public Vector3 value {
		get { return worldSpace ? transform.position : transform.localPosition; }
		// This stub always writes the transform directly, unlike NGUI, which moves the rectangle
		// through NGUIMath.MoveRect when a local-space tween drives an anchored UIRect on the same
		// object.
		set {
			if (worldSpace) transform.position = value;
			else transform.localPosition = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	[NonSerialized] bool mCached = false;
	[NonSerialized] UIRect mRect;

	/// <summary>
	/// This stub looks only for a UIRect on this object or a child. NGUI also reads and writes the
	/// alpha of a SpriteRenderer or renderer material when there is no UIRect. Here such an object
	/// reads as alpha 1, and setting value does nothing.
	/// </summary>
	void Cache()
	{
		mCached = true;
		mRect = GetComponent<UIRect>();
		if (mRect == null) mRect = GetComponentInChildren<UIRect>();
	}

	public float value {
		get { if (!mCached) Cache(); return mRect != null ? mRect.alpha : 1f; }
		set { if (!mCached) Cache(); if (mRect != null) mRect.alpha = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
}
