// Stand-in for the Unity engine: UnityEngine.Time (advanced by Engine.FrameTime per frame, not the wall clock).
namespace UnityEngine {
	public static class Time {
		static float s_time, s_unscaled, s_delta, s_unscaledDelta, s_levelLoad;
		static int s_frame;
		public static float time { get { return s_time; } }
		public static float unscaledTime { get { return s_unscaled; } }
		public static float deltaTime { get { return s_delta; } }
		public static float unscaledDeltaTime { get { return s_unscaledDelta; } }
		/// <summary>
		/// Changes only as frames advance, so repeated reads within a frame match, unlike Unity's,
		/// which keeps rising.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_unscaled; } }
		public static float timeSinceLevelLoad { get { return s_time - s_levelLoad; } }
		public static int frameCount { get { return s_frame; } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void Advance(float step) {
			s_frame++;
			s_unscaledDelta = step;
			s_unscaled += step;
			s_delta = step * timeScale;
			s_time += s_delta;
		}
		internal static void LevelLoaded() { s_levelLoad = s_time; }
		internal static void ResetAll() { s_time = s_unscaled = s_delta = s_unscaledDelta = s_levelLoad = 0f; s_frame = 0; timeScale = 1f; }
	}
}
