using System;
using UnityEngine;

/// <summary>
/// Catches a game clock (Time.realtimeSinceStartup) that runs faster than the server's. RequestUtil
/// hands in the "_tm" of every API reply (server time, seconds since the epoch); the first one is
/// kept with the game clock of that moment, and each later one compares how far both clocks have
/// gone since. The handler set by StartDetection is called once, with TYPE_SPEED_HACK.time; the
/// scenes arm it again after reporting.
/// </summary>
public static class SpeedHackDetector {
	// "_tm" is stamped while the server handles a request and read when the reply arrives, up to
	// Request.TIME_OUT (37 s) later, and both stamps are cut to whole seconds. So an honest client
	// can be up to about 38 s ahead between two replies; 40 s stays above that, and a clock sped
	// up twice shows after 40 s of play.
	private const float TOLERANCE = 40f;

	private static Action<TYPE_SPEED_HACK> onDetected;
	private static bool hasStart;
	private static int startServerTime;
	private static float startRealtime;

	public static void StartDetection(Action<TYPE_SPEED_HACK> _onDetected) {
		onDetected = _onDetected;
	}

	public static void CheckTime(int _serverTime) {
		if (!hasStart) {
			hasStart = true;
			startServerTime = _serverTime;
			startRealtime = Time.realtimeSinceStartup;
			return;
		}

		float ahead = (Time.realtimeSinceStartup - startRealtime) - (_serverTime - startServerTime);
		if (ahead > TOLERANCE && onDetected != null) {
			// Both clocks start again from here, so the gap just reported is not reported again.
			hasStart = false;
			Action<TYPE_SPEED_HACK> handler = onDetected;
			onDetected = null;
			handler(TYPE_SPEED_HACK.time);
		}
	}
}
