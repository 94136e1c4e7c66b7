// Stand-in for the ReYun tracking SDK: ReYunSDK.Tracking, which logs each call.
using UnityEngine;

namespace ReYunSDK {
	public class Tracking {
		public static readonly Tracking Instance = new Tracking();

		/// <summary>
		/// This only logs. The real SDK starts reporting to its service here, but this stub sends
		/// nothing.
		/// </summary>
		public void init(string appId, string channelId) { Debug.Log("ReYun init " + appId + " " + channelId); }
		public void register(string account) { Debug.Log("ReYun register " + account); }
		public void login(string account) { Debug.Log("ReYun login " + account); }
		public void setryzfStart(string ryTID, string ryzfType, string hbType, float hbAmount) { Debug.Log("ReYun setryzfStart " + ryTID + " " + ryzfType + " " + hbType + " " + hbAmount); }
		public void setryzf(string ryTID, string ryzfType, string hbType, float hbAmount) { Debug.Log("ReYun setryzf " + ryTID + " " + ryzfType + " " + hbType + " " + hbAmount); }
		public void setDD(string ryTID, string hbType, float hbAmount) { Debug.Log("ReYun setDD " + ryTID + " " + hbType + " " + hbAmount); }
		public void setEvent(string eventName) { Debug.Log("ReYun setEvent " + eventName); }
	}
}
