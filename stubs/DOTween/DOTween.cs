// Stand-in for DOTween (DG.Tweening): tweens and sequences that run over the player loop's time.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core.Easing;

namespace DG.Tweening {
	/// <summary>
	/// DOTween's Ease also begins with Unset and has the Flash eases, and this stub has neither.
	/// Linear is 0 here, but 1 in the library.
	/// </summary>
	public enum Ease { Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce }
	/// <summary>
	/// The library also has LoopType.Incremental, which this stub lacks.
	/// </summary>
	public enum LoopType { Restart, Yoyo }
	public enum PathType { Linear, CatmullRom }
	/// <summary>
	/// The library also has the WorldAxisAdd and LocalAxisAdd rotate modes, which this stub lacks.
	/// </summary>
	public enum RotateMode { Fast, FastBeyond360 }
	public delegate void TweenCallback();
	public delegate float EaseFunction(float time, float duration, float overshootOrAmplitude, float period);

	public static class DOTween {
		public static Sequence Sequence() {
			var s = new Sequence();
			DOTweenRunner.Register(s);
			return s;
		}
	}

	// New tweens wait for Play, Restart or Goto: every caller in the game starts its sequences itself.
	public abstract class Tween {
		public float timeScale = 1f;
		internal float duration, elapsed, lastTime = -1f;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool autoKill = true, playing, killed, complete, nested;
		internal TweenCallback onComplete;

		internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

		// Renders the tween at time t of its whole timeline (all loops).
		internal void SetTime(float t) {
			lastTime = t;
			if (duration <= 0f) { Render(1f); return; }
			int loop = (int)Math.Min(Math.Floor(t / duration), loops < 0 ? int.MaxValue : loops - 1);
			float local = t - loop * duration;
			if (loopType == LoopType.Yoyo && (loop & 1) == 1) local = duration - local;
			Render(EaseManager.Evaluate(ease, null, local, duration, 1.70158f, 0f));
		}

		internal abstract void Render(float p);

		internal void Advance(float dt) {
			if (!playing || killed) return;
			Goto(elapsed + dt * timeScale, true);
		}

		internal void Goto(float to, bool andPlay) {
			if (killed) return;
			elapsed = Mathf.Clamp(to, 0f, FullDuration);
			complete = false;
			playing = andPlay;
			SetTime(elapsed);
			if (elapsed >= FullDuration) {
				playing = false;
				complete = true;
				onComplete?.Invoke();
				if (autoKill && complete) Kill(false);
			}
		}

		internal void Kill(bool andComplete) {
			if (killed) return;
			if (andComplete && !complete && loops >= 0) Goto(FullDuration, false);
			killed = true;
			playing = false;
			DOTweenRunner.live.Remove(this);
		}
	}

	public sealed class Tweener : Tween {
		readonly UnityEngine.Object target;
		readonly Func<Action<float>> startup;
		Action<float> apply;

		// startup reads the start value when the tween first renders and answers the setter for an eased fraction.
		internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup) {
			this.target = target;
			this.duration = duration;
			this.startup = startup;
			DOTweenRunner.Register(this);
		}

		internal override void Render(float p) {
			if (target == null) { Kill(false); return; }
			if (apply == null) apply = startup();
			apply(p);
		}
	}

	public sealed class Sequence : Tween {
		readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
		float last;

		internal Sequence() { ease = Ease.Linear; }

		internal void Insert(float at, Tween t) {
			t.nested = true;
			DOTweenRunner.live.Remove(t);
			int i = items.FindIndex(e => e.Key > at);
			items.Insert(i < 0 ? items.Count : i, new KeyValuePair<float, Tween>(at, t));
			duration = Mathf.Max(duration, at + t.FullDuration);
		}

		// Going forward renders the children in start order, going back in reverse, so each one starts from where the one before left.
		internal override void Render(float p) {
			float time = p * duration;
			bool back = time < last;
			last = time;
			for (int k = 0; k < items.Count; k++) {
				var e = items[back ? items.Count - 1 - k : k];
				if (time < e.Key && e.Value.lastTime < 0f) continue;
				float ct = Mathf.Clamp(time - e.Key, 0f, e.Value.FullDuration);
				if (ct != e.Value.lastTime) e.Value.SetTime(ct);
			}
		}
	}

	// Hidden object whose Update advances every live tween.
	class DOTweenRunner : MonoBehaviour {
		static DOTweenRunner instance;
		internal static readonly List<Tween> live = new List<Tween>();

		internal static void Register(Tween t) {
			if (instance == null) {
				var go = new GameObject("[DOTween]");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<DOTweenRunner>();
			}
			live.Add(t);
		}

		void Update() {
			foreach (var t in live.ToArray()) if (!t.nested) t.Advance(Time.deltaTime);
		}

		void OnDestroy() {
			if (instance == this) live.Clear();
		}
	}

	public static class TweenSettingsExtensions {
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Insert(atPosition, t); return s; }
	}

	public static class TweenExtensions {
		public static void Kill(this Tween t, bool complete = false) => t.Kill(complete);
		public static T Play<T>(this T t) where T : Tween { if (!t.killed && !t.complete) t.playing = true; return t; }
		public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
		/// <summary>
		/// DOTween uses includeDelay and changeDelayTo to keep or change the tween's start delay.
		/// This stub has no delays and ignores both.
		/// </summary>
		public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f) { if (!t.killed) t.Goto(0f, true); }
		public static void Goto(this Tween t, float to, bool andPlay = false) => t.Goto(to, andPlay);
		public static float Duration(this Tween t, bool includeLoops = true) => includeLoops ? t.FullDuration : t.duration;
	}

	public static class ShortcutExtensions {
		static Tweener To(UnityEngine.Object target, float duration, Func<Action<float>> startup) => new Tweener(target, duration, startup);

		/// <summary>
		/// DOTween rounds the moved values to whole numbers when snapping is true. This stub
		/// ignores snapping here and in DOMoveX, DOMoveY and DOMoveZ.
		/// </summary>
		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
			To(t, duration, () => { Vector3 a = t.position; return p => t.position = a + (endValue - a) * p; });
		public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
			To(t, duration, () => { float a = t.position.x; return p => { Vector3 v = t.position; v.x = a + (endValue - a) * p; t.position = v; }; });
		public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
			To(t, duration, () => { float a = t.position.y; return p => { Vector3 v = t.position; v.y = a + (endValue - a) * p; t.position = v; }; });
		public static Tweener DOMoveZ(this Transform t, float endValue, float duration, bool snapping = false) =>
			To(t, duration, () => { float a = t.position.z; return p => { Vector3 v = t.position; v.z = a + (endValue - a) * p; t.position = v; }; });
		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
			To(t, duration, () => { Vector3 a = t.localScale; return p => t.localScale = a + (endValue - a) * p; });
		public static Tweener DOFieldOfView(this Camera c, float endValue, float duration) =>
			To(c, duration, () => { float a = c.fieldOfView; return p => c.fieldOfView = a + (endValue - a) * p; });

		// Fast takes the shortest way to the end rotation; FastBeyond360 turns the Euler angles as given, full turns included.
		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
			To(t, duration, () => {
				Quaternion a = t.rotation;
				Vector3 e = t.eulerAngles;
				if (mode == RotateMode.FastBeyond360) return p => t.eulerAngles = e + (endValue - e) * p;
				Quaternion b = Quaternion.Euler(endValue);
				return p => t.rotation = Quaternion.Slerp(a, b, p);
			});

		// Moves through the waypoints from the current position at even speed along the path.
		public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear) =>
			To(t, duration, () => {
				var pts = new List<Vector3> { t.position };
				pts.AddRange(path);
				var len = new float[pts.Count];
				for (int i = 1; i < pts.Count; i++) len[i] = len[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
				return p => t.position = PathPoint(pts, len, pathType, p);
			});

		static Vector3 PathPoint(List<Vector3> pts, float[] len, PathType type, float p) {
			int n = pts.Count - 1;
			if (n < 1 || len[n] <= 0f) return pts[n];
			float d = Mathf.Clamp01(p) * len[n];
			int i = 1;
			while (i < n && len[i] < d) i++;
			float seg = len[i] - len[i - 1];
			float u = seg > 0f ? (d - len[i - 1]) / seg : 1f;
			Vector3 p1 = pts[i - 1], p2 = pts[i];
			if (type == PathType.Linear) return p1 + (p2 - p1) * u;
			Vector3 p0 = pts[Math.Max(i - 2, 0)], p3 = pts[Math.Min(i + 1, n)];
			float u2 = u * u, u3 = u2 * u;
			return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
		}
	}
}
