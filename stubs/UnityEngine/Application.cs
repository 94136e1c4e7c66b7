// Stand-in for the Unity engine: UnityEngine.Application (paths from the host, platform Android, log events).
using System;
namespace UnityEngine {
	public enum RuntimePlatform {
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13,
		LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, TizenPlayer = 23, PSP2 = 24,
		PS4 = 25, XboxOne = 27, WiiU = 30, tvOS = 31
	}
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Application {
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;

		/// <summary>
		/// These are fixed values. Unity reports the player's real settings, platform and network
		/// state.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string version { get { return "1.0.0"; } }
		public static string productName { get { return "Game"; } }
		public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
		public static string streamingAssetsPath { get { return Engine.StreamingAssetsPath; } }
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		static bool isQuitting;

		/// <summary>
		/// This only logs and sends OnApplicationQuit once, and the program keeps running. Unity's
		/// Quit ends the player.
		/// </summary>
		public static void Quit() {
			if (isQuitting) return;
			isQuitting = true;
			Debug.Log("Application.Quit");
			foreach (GameObject g in Engine.AllObjects)
				foreach (Component c in g.m_components.ToArray()) if (c is MonoBehaviour) Messages.Call(c, "OnApplicationQuit");
		}
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }

		// The stand-in device has no advertising identifier service: the request cannot be made.
		public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod) { return false; }

		internal static void RaiseLog(string condition, string stackTrace, LogType type) {
			LogCallback threaded = logMessageReceivedThreaded;
			if (threaded != null) threaded(condition, stackTrace, type);
			LogCallback main = logMessageReceived;
			if (main == null) return;
			if (Engine.IsMainThread) main(condition, stackTrace, type);
			else Engine.Post(() => main(condition, stackTrace, type));
		}
	}
}
