// Stand-in for the Unity engine: the device (Screen, QualitySettings, Input, SystemInfo of this machine, Handheld, Hash128).
using System;
using System.IO;

namespace UnityEngine {
	public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }
	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
	public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }
	public enum KeyCode { None = 0, Escape = 27, Alpha1 = 49, Alpha2 = 50 }

	public sealed class SleepTimeout {
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen {
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		/// <summary>
		/// The value is only stored, so it has no effect here; on a Unity device it controls when
		/// the screen dims.
		/// </summary>
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		/// <summary>
		/// The full-screen flag is ignored and only the size is stored, while Unity also switches
		/// between window and full screen.
		/// </summary>
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
	}

	public static class QualitySettings {
		/// <summary>
		/// These values are only stored, since nothing is rendered here; Unity applies them to its
		/// rendering.
		/// </summary>
		public static int vSyncCount { get; set; } = 1;
		public static int antiAliasing { get; set; }
		public static int pixelLightCount { get; set; } = 4;
		public static float shadowDistance { get; set; } = 150f;
		public static int shadowCascades { get; set; } = 4;
		public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.ForceEnable;
	}

	// No keyboard, mouse or touch on this machine: only a key the host presses (the phone's back key) is down, for one frame.
	public static class Input {
		internal static readonly System.Collections.Generic.HashSet<KeyCode> keysDown = new System.Collections.Generic.HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static int touchCount { get { return 0; } }
	}

	public static class SystemInfo {
		static string Read(string path) { try { return File.Exists(path) ? File.ReadAllText(path).Trim() : null; } catch (Exception) { return null; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceModel { get { return Read("/sys/devices/virtual/dmi/id/product_name") ?? Environment.MachineName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	public static class Handheld {
		// No screen to play on: the movie is only logged, and the call returns at once as when playback ends.
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) {
			Debug.Log("Handheld.PlayFullScreenMovie: " + path);
			return true;
		}
	}

	public struct Hash128 : IEquatable<Hash128> {
		readonly uint u0, u1, u2, u3;
		public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { u0 = u32_0; u1 = u32_1; u2 = u32_2; u3 = u32_3; }
		public static Hash128 Parse(string hashString) {
			var s = (hashString ?? "").Trim().PadRight(32, '0');
			Func<int, uint> part = i => { uint v; return uint.TryParse(s.Substring(i * 8, 8), System.Globalization.NumberStyles.HexNumber, null, out v) ? v : 0u; };
			return new Hash128(part(0), part(1), part(2), part(3));
		}
		public override string ToString() { return u0.ToString("x8") + u1.ToString("x8") + u2.ToString("x8") + u3.ToString("x8"); }
		public bool Equals(Hash128 o) { return u0 == o.u0 && u1 == o.u1 && u2 == o.u2 && u3 == o.u3; }
		public override bool Equals(object o) { return o is Hash128 && Equals((Hash128)o); }
		public override int GetHashCode() { return (int)(u0 ^ u1 ^ u2 ^ u3); }
		public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
		public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }
	}
}
