// Stand-in for DOTween's DG.Tweening.Core.Easing.EaseManager: the ease curves (Penner's equations).
using System;

namespace DG.Tweening.Core.Easing {
	public static class EaseManager {
		const float HalfPi = (float)(Math.PI / 2), TwoPi = (float)(Math.PI * 2);

		// Answers the eased fraction (0 at the start, 1 at the end) at time of duration; time past duration is not clamped.
		public static float Evaluate(Ease easeType, EaseFunction customEase, float time, float duration, float overshootOrAmplitude, float period) {
			// Any non-null customEase wins here whatever easeType is; DOTween calls customEase
			// only for Ease.INTERNAL_Custom.
			if (customEase != null) return customEase(time, duration, overshootOrAmplitude, period);
			if (duration <= 0f) return 1f;
			float t = time / duration, s = overshootOrAmplitude;
			switch (easeType) {
			case Ease.InSine: return 1f - Cos(t * HalfPi);
			case Ease.OutSine: return Sin(t * HalfPi);
			case Ease.InOutSine: return -0.5f * (Cos(t * (float)Math.PI) - 1f);
			case Ease.InQuad: return t * t;
			case Ease.OutQuad: return -t * (t - 2f);
			case Ease.InOutQuad: t *= 2f; if (t < 1f) return 0.5f * t * t; t -= 1f; return -0.5f * (t * (t - 2f) - 1f);
			case Ease.InCubic: return t * t * t;
			case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
			case Ease.InOutCubic: t *= 2f; if (t < 1f) return 0.5f * t * t * t; t -= 2f; return 0.5f * (t * t * t + 2f);
			case Ease.InQuart: return t * t * t * t;
			case Ease.OutQuart: t -= 1f; return -(t * t * t * t - 1f);
			case Ease.InOutQuart: t *= 2f; if (t < 1f) return 0.5f * t * t * t * t; t -= 2f; return -0.5f * (t * t * t * t - 2f);
			case Ease.InQuint: return t * t * t * t * t;
			case Ease.OutQuint: t -= 1f; return t * t * t * t * t + 1f;
			case Ease.InOutQuint: t *= 2f; if (t < 1f) return 0.5f * t * t * t * t * t; t -= 2f; return 0.5f * (t * t * t * t * t + 2f);
			case Ease.InExpo: return t == 0f ? 0f : Pow2(10f * (t - 1f));
			case Ease.OutExpo: return t == 1f ? 1f : 1f - Pow2(-10f * t);
			case Ease.InOutExpo:
				if (t == 0f || t == 1f) return t;
				t *= 2f; if (t < 1f) return 0.5f * Pow2(10f * (t - 1f));
				return 0.5f * (2f - Pow2(-10f * (t - 1f)));
			case Ease.InCirc: return -(Sqrt(1f - t * t) - 1f);
			case Ease.OutCirc: t -= 1f; return Sqrt(1f - t * t);
			case Ease.InOutCirc: t *= 2f; if (t < 1f) return -0.5f * (Sqrt(1f - t * t) - 1f); t -= 2f; return 0.5f * (Sqrt(1f - t * t) + 1f);
			case Ease.InBack: return t * t * ((s + 1f) * t - s);
			case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
			case Ease.InOutBack: s *= 1.525f; t *= 2f; if (t < 1f) return 0.5f * (t * t * ((s + 1f) * t - s)); t -= 2f; return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
			case Ease.InElastic: case Ease.OutElastic: case Ease.InOutElastic: return Elastic(easeType, t, s, period > 0f ? period / duration : 0f);
			case Ease.InBounce: return 1f - OutBounce(1f - t);
			case Ease.OutBounce: return OutBounce(t);
			case Ease.InOutBounce: return t < 0.5f ? 0.5f * (1f - OutBounce(1f - 2f * t)) : 0.5f * OutBounce(2f * t - 1f) + 0.5f;
			// Ease types with no case fall back to linear here, so Flash, InFlash, OutFlash and
			// InOutFlash give plain t in this stub, while DOTween has curves of their own for
			// them.
			default: return t;
			}
		}

		static float Elastic(Ease type, float t, float a, float p) {
			if (t == 0f || t == 1f) return t;
			if (p == 0f) p = type == Ease.InOutElastic ? 0.45f : 0.3f;
			float s;
			if (a < 1f) { a = 1f; s = p / 4f; } else s = p / TwoPi * (float)Math.Asin(1f / a);
			if (type == Ease.InElastic) { t -= 1f; return -(a * Pow2(10f * t) * Sin((t - s) * TwoPi / p)); }
			if (type == Ease.OutElastic) return a * Pow2(-10f * t) * Sin((t - s) * TwoPi / p) + 1f;
			t = t * 2f - 1f;
			if (t < 0f) return -0.5f * (a * Pow2(10f * t) * Sin((t - s) * TwoPi / p));
			return a * Pow2(-10f * t) * Sin((t - s) * TwoPi / p) * 0.5f + 1f;
		}

		static float OutBounce(float t) {
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
		}

		static float Sin(float x) => (float)Math.Sin(x);
		static float Cos(float x) => (float)Math.Cos(x);
		static float Sqrt(float x) => (float)Math.Sqrt(x);
		static float Pow2(float x) => (float)Math.Pow(2, x);
	}
}
