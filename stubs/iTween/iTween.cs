// Stand-in for iTween: value tweens run by a component on the target, reporting through SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core.Easing;

/// <summary>
/// Imitates iTween value tweens: ValueTo adds a component and registers it in a shared running
/// list, and each Update eases progress with DOTween's EaseManager, sending the interpolated value
/// and then the completion message by SendMessage.
/// </summary>
public class iTween : MonoBehaviour {
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic }

	static readonly List<iTween> running = new List<iTween>();

	string tweenName;
	object from, to;
	float time = 1f, elapsed;
	Ease ease;
	string onUpdate, onComplete;
	GameObject onUpdateTarget, onCompleteTarget;

	public static Hashtable Hash(params object[] args) {
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	// Tweens "from" to "to" (numbers, Vector2/3, Color) over "time", sending each value to "onupdate" on "onupdatetarget".
	public static void ValueTo(GameObject target, Hashtable args) {
		var t = target.AddComponent<iTween>();
		t.tweenName = args["name"] as string;
		t.from = Num(args["from"]);
		t.to = Num(args["to"]);
		if (args.Contains("time")) t.time = Convert.ToSingle(args["time"]);
		object e = args["easetype"];
		string en = e == null ? "easeOutExpo" : e.ToString();
		t.ease = en == "linear" ? Ease.Linear : (Ease)Enum.Parse(typeof(Ease), en.Substring(4));
		t.onUpdate = args["onupdate"] as string;
		t.onUpdateTarget = args["onupdatetarget"] as GameObject ?? target;
		t.onComplete = args["oncomplete"] as string;
		t.onCompleteTarget = args["oncompletetarget"] as GameObject ?? target;
		// Keys not read above, such as delay, looptype or oncompleteparams, are ignored here,
		// unlike iTween, which honours them.
		running.Add(t);
	}

	public static void StopByName(string name) {
		foreach (var t in running.ToArray()) if (t.tweenName == name) t.Stop();
	}

	public static void StopByName(GameObject target, string name) {
		foreach (var t in running.ToArray()) if (t.tweenName == name && t.gameObject == target) t.Stop();
	}

	static object Num(object v) => v is int || v is double || v is long ? Convert.ToSingle(v) : v;

	void Stop() {
		running.Remove(this);
		Destroy(this);
	}

	void Update() {
		if (!running.Contains(this)) return;
		elapsed = Math.Min(elapsed + Time.deltaTime, time);
		float p = EaseManager.Evaluate(ease, null, elapsed, time, 1.70158f, 0f);
		if (onUpdate != null && onUpdateTarget != null) onUpdateTarget.SendMessage(onUpdate, Value(p), SendMessageOptions.DontRequireReceiver);
		if (elapsed < time) return;
		Stop();
		if (onComplete != null && onCompleteTarget != null) onCompleteTarget.SendMessage(onComplete, SendMessageOptions.DontRequireReceiver);
	}

	object Value(float p) {
		switch (from) {
		case float f: return f + ((float)to - f) * p;
		case Vector3 v: return v + ((Vector3)to - v) * p;
		case Vector2 v: return v + ((Vector2)to - v) * p;
		case Color c: return c + ((Color)to - c) * p;
		default: return to;
		}
	}

	void OnDestroy() {
		running.Remove(this);
	}
}
