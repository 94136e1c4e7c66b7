/*
 * Coordinates the three login channels that SocialService exposes (guest, game and friend) and
 * keeps the request default parameters and the local user profile in step with them. Init chains
 * guest, game and friend initialization, and CheckAuth chains game and friend. Each asynchronous
 * operation stores its caller's callback in its own field, then clears that field before invoking
 * it, so the callback fires once. After login, logout, unregister or info fetch, UpdateMyInfo
 * recomputes the platform parameters. It also copies the profile of the highest-priority logged-in
 * channel (friend, then game, then guest) into me and UserStorage. Starting the same operation
 * again before it completes replaces the earlier stored callback, so the earlier caller is never
 * called back.
 */
using System.Collections.Generic;
using UnityEngine;

public class SocialControl : SingletonMB<SocialControl> {
	public static readonly int SEND_LIMIT = 50;

	private bool inited = false;

	private System.Action<bool> onCompleteInit;
	private System.Action<bool> onCompleteCheckAuth;
	private System.Action<bool> onCompleteLogout;
	private System.Action<bool> onCompleteUnregister;
	private System.Action<bool> onCompleteGetMyInfo;

	public Dictionary<string, string> me = new Dictionary<string, string>();
	public List<string> friends = new List<string>();

	/// <summary>
	/// pt is compared against the decimal text of SocialPlatformType values, e.g. "97" gives Friend
	/// and "98" gives Game, while "5" or any unlisted value, including an empty string, falls to
	/// Guest.
	/// </summary>
	public static SocialService.SocialServiceType GetSocialType(string pt) {
		if (pt == ((int) SocialService.SocialPlatformType.Line).ToString() ||
		    pt == ((int) SocialService.SocialPlatformType.Facebook).ToString() || 
		    pt == ((int) SocialService.SocialPlatformType.FakeFriendPlatform).ToString()) {
			return SocialService.SocialServiceType.Friend;
		}
		if (pt == ((int) SocialService.SocialPlatformType.GameCenter).ToString() ||
		    pt == ((int) SocialService.SocialPlatformType.GooglePlay).ToString() ||
		    pt == ((int) SocialService.SocialPlatformType.JallaVex).ToString() || 
		    pt == ((int) SocialService.SocialPlatformType.FakeGamePlatform).ToString()) {
			return SocialService.SocialServiceType.Game;
		}
		return SocialService.SocialServiceType.Guest;
	}

	public static bool isGuestLoggedIn {
		get {
			return SocialService.guest.isLoggedIn;
		}
	}

	public static bool isGameLoggedIn {
		get {
			return SocialService.game.isLoggedIn;
		}
	}

	public static bool isFriendLoggedIn {
		get {
			return SocialService.friend.isLoggedIn;
		}
	}

	public static bool IsLoggedIn(SocialService.SocialServiceType type) {		
		switch (type) {
			case SocialService.SocialServiceType.Friend:
				return SocialService.friend.isLoggedIn;
			case SocialService.SocialServiceType.Game:
				return SocialService.game.isLoggedIn;
			case SocialService.SocialServiceType.Guest:
				return SocialService.guest.isLoggedIn;
			default:
				return false;
		}
	}

	/// <summary>
	/// Returns string.Empty when the channel is logged out, when its profile has no "platformId"
	/// entry, or when the type matches no case.
	/// </summary>
	public static string GetPlatformID(SocialService.SocialServiceType type) {
		string id = string.Empty;
		switch (type) {
			case SocialService.SocialServiceType.Friend:
				if (SocialService.friend.isLoggedIn && SocialService.friend.me.Has("platformId")) {
					id = SocialService.friend.me["platformId"];
				}
				break;
			case SocialService.SocialServiceType.Game:
				if (SocialService.game.isLoggedIn && SocialService.game.me.Has("platformId")) {
					id = SocialService.game.me["platformId"];
				}
				break;
			case SocialService.SocialServiceType.Guest:
				if (SocialService.guest.isLoggedIn && SocialService.guest.me.Has("platformId")) {
					id = SocialService.guest.me["platformId"];
				}
				break;
		}
		return id;
	}

	#region INIT
	public void Init(System.Action<bool> onComplete) {
		// Once inited is set, later calls report true immediately without rerunning the chain,
		// even if the first chain has not finished yet.
		if (inited) {
			onComplete.Invoke(true);
			return;
		}

		// Set before the asynchronous chain starts, so a second Init made while the chain runs
		// does not start another one.
		inited = true;

		// 기본 통신 파라미터 초기화
		DRequestDefaultParam.USER_TYPE = string.Empty;
		DRequestDefaultParam.DEVICE = string.Empty;
		DRequestDefaultParam.OS = DeviceService.GetDeviceType();
		DRequestDefaultParam.MARKET = StoreControl.marketId;
		DRequestDefaultParam.COUNTRY = DeviceService.impl.GetCountryCode(false);
		DRequestDefaultParam.LANGUAGE = DeviceService.impl.GetLanguageCode(false);
		DRequestParam.defaultParam.isDirty = true;

		onCompleteInit = onComplete;
		// The guest, game and friend steps run in sequence; the success values of the guest and
		// game steps are ignored, and only the friend step's result reaches the caller.
		SocialService.guest.Init(FlowInit_Guest);
	}

	private void FlowInit_Guest(bool success) {
		// Applies only when no channel was ever recorded as connected: the guest channel is then
		// marked connected and the device identity becomes the guest platform code plus AD_ID.
		if (!UserStorage.Social.guestConnected && !UserStorage.Social.gameConnected && !UserStorage.Social.friendConnected) {
			UserStorage.Social.guestConnected = true;
			DRequestDefaultParam.PF_DEVICE_TYPE = SocialService.guest.platformCode;
			DRequestDefaultParam.PF_DEVICE_ID = DRequestDefaultParam.AD_ID;
		}

		SocialService.game.Init(FlowInit_Game);
	}

	private void FlowInit_Game(bool success) {
		SocialService.friend.Init(FlowInit_Friend);
	}

	private void FlowInit_Friend(bool success) {
		// Clearing the field before invoking lets the callback start a new flow without having its
		// new callback wiped afterwards.
		System.Action<bool> tmp = onCompleteInit;
		onCompleteInit = null;
		if (tmp != null) {
			tmp.Invoke(success);
		}
	}
	#endregion

	#region AUTH
	public void CheckAuth(System.Action<bool> onComplete) {
		onCompleteCheckAuth = onComplete;
		// Runs game then friend authentication; the game result is ignored, and UpdatePlatformCode
		// runs before the friend result goes back to the caller.
		SocialService.game.CheckAuth(FlowCheckAuth_Game);
	}

	private void FlowCheckAuth_Game(bool success) {
		SocialService.friend.CheckAuth(FlowCheckAuth_Friend);
	}

	private void FlowCheckAuth_Friend(bool success) {
		UpdatePlatformCode();
		
		System.Action<bool> tmp = onCompleteCheckAuth;
		onCompleteCheckAuth = null;
		if (tmp != null) {
			tmp.Invoke(success);
		}
	}
	#endregion

	#region LOGIN
	public void LogInGameSocial(System.Action<bool> onComplete) {
		// Wraps the caller's callback so the profile and platform parameters are refreshed before
		// the caller sees the result, whether the login succeeded or not.
		System.Action<bool> callback = delegate(bool success) {
			UpdateMyInfo();
			onComplete.Invoke(success);
		};

		SocialService.game.LogIn(callback);
	}

	public void LogInFriendSocial(System.Action<bool> onComplete) {
		System.Action<bool> callback = delegate(bool success) {
			UpdateMyInfo();
			onComplete.Invoke(success);
		};

		SocialService.friend.LogIn(callback);
	}
	#endregion

	#region LOGOUT
	public void LogOutFriendSocial(System.Action<bool> onComplete) {
		onCompleteLogout = onComplete;

		// Before leaving a social channel, the guest channel becomes the device identity if it is
		// not logged in yet.
		if (!SocialService.guest.isLoggedIn) {
			UserStorage.Social.guestConnected = true;
			DRequestDefaultParam.PF_DEVICE_TYPE = SocialService.guest.platformCode;
			DRequestDefaultParam.PF_DEVICE_ID = DRequestDefaultParam.AD_ID;
		}

		if (SocialService.friend.isLoggedIn) {
			SocialService.friend.LogOut(Logout_Complete);
		} else {
			// If the friend channel is already logged out, completion runs synchronously and
			// reports false.
			Logout_Complete(false);
		}
	}

	public void LogOutGameSocial(System.Action<bool> onComplete) {
		onCompleteLogout = onComplete;
		
		if (!SocialService.guest.isLoggedIn) {
			UserStorage.Social.guestConnected = true;
			DRequestDefaultParam.PF_DEVICE_TYPE = SocialService.guest.platformCode;
			DRequestDefaultParam.PF_DEVICE_ID = DRequestDefaultParam.AD_ID;
		}

		if (SocialService.game.isLoggedIn) {
			SocialService.game.LogOut(Logout_Complete);
		} else {
			Logout_Complete(false);
		}
	}

	public void LogOutGuest(System.Action<bool> onComplete) {
		onCompleteLogout = onComplete;

		if (SocialService.guest.isLoggedIn) {
			SocialService.guest.LogOut(Logout_Complete);
		} else {
			// Same rule as the other logouts: a guest that is already logged out completes at once
			// with false.
			Logout_Complete(false);
		}
	}

	private void Logout_Complete(bool success) {
		UpdateMyInfo();

		System.Action<bool> tmp = onCompleteLogout;
		onCompleteLogout = null;
		if (tmp != null) {
			tmp.Invoke(success);
		}
	}
	#endregion

	#region UNREGISTER
	public void Unregister(System.Action<bool> onComplete) {
		onCompleteUnregister = onComplete;
		// Starts the loop: the friend channel is unregistered first, then the game channel, and
		// each completion re-enters Unregister_Next. The loop ends only when both channels are
		// logged out, so each Unregister must leave its service logged out.
		Unregister_Next(true);
	}

	private void Unregister_Next(bool success) {
		if (SocialService.friend.isLoggedIn) {
			SocialService.friend.Unregister(Unregister_Next);
		} else if (SocialService.game.isLoggedIn) {
			SocialService.game.Unregister(Unregister_Next);
		} else {
			// Completion passes false whatever the earlier steps returned.
			Unregister_Complete(false);
		}
	}

	private void Unregister_Complete(bool success) {
		UpdateMyInfo();

		System.Action<bool> tmp = onCompleteUnregister;
		onCompleteUnregister = null;
		if (tmp != null) {
			tmp.Invoke(success);
		}
	}
	#endregion

	#region GET MY INFO
	public void GetMyInfo(System.Action<bool> onComplete) {
		onCompleteGetMyInfo = onComplete;

		// Each skipped step passes false onward, and only the friend step's result reaches the
		// caller. For example, a game fetch that succeeds followed by a logged-out friend channel
		// reports false.
		if (SocialService.game.isLoggedIn) {
			SocialService.game.GetMyInfo(FlowGetMyInfo_Game);
		} else {
			FlowGetMyInfo_Game(false);
		}
	}

	private void FlowGetMyInfo_Game(bool success) {
		if (SocialService.friend.isLoggedIn) {
			SocialService.friend.GetMyInfo(FlowGetMyInfo_Friend);
		} else {
			FlowGetMyInfo_Friend(false);
		}
	}

	private void FlowGetMyInfo_Friend(bool success) {
		FlowGetMyInfo_Complete(success);
	}

	private void FlowGetMyInfo_Complete(bool success) {
		UpdateMyInfo();

		System.Action<bool> tmp = onCompleteGetMyInfo;
		onCompleteGetMyInfo = null;
		if (tmp != null) {
			tmp.Invoke(success);
		}
	}
	#endregion

	#region UTIL
	/// <summary>
	/// Chooses the platform identity used by requests and clears the fields of each logged-out
	/// channel. PF_TYPE and PF_ID start as the device values, are replaced by the game values when
	/// the game channel is logged in with a non-empty profile, and then by the friend values under
	/// the same rule. So with game and friend both logged in, the friend values win.
	/// </summary>
	private void UpdatePlatformCode() {
		// Falls back to the guest device identity only when no channel is logged in;
		// guestConnected then stays true in storage.
		if (!SocialService.guest.isLoggedIn && !SocialService.game.isLoggedIn && !SocialService.friend.isLoggedIn) {
			UserStorage.Social.guestConnected = true;
			DRequestDefaultParam.PF_DEVICE_TYPE = SocialService.guest.platformCode;
			DRequestDefaultParam.PF_DEVICE_ID = DRequestDefaultParam.AD_ID;
		}

		if (!SocialService.guest.isLoggedIn) {
			DRequestDefaultParam.PF_DEVICE_TYPE = string.Empty;
			DRequestDefaultParam.PF_DEVICE_ID = string.Empty;
		}

		if (!SocialService.game.isLoggedIn) {
			DRequestDefaultParam.PF_GAME_TYPE = string.Empty;
			DRequestDefaultParam.PF_GAME_ID = string.Empty;
		}

		if (!SocialService.friend.isLoggedIn) {
			DRequestDefaultParam.PF_FRIEND_TYPE = string.Empty;
			DRequestDefaultParam.PF_FRIEND_ID = string.Empty;
		}

		DRequestDefaultParam.PF_TYPE = DRequestDefaultParam.PF_DEVICE_TYPE;
		DRequestDefaultParam.PF_ID = DRequestDefaultParam.PF_DEVICE_ID;
		if (SocialService.game.isLoggedIn && !SocialService.game.me.IsNullOrEmpty()) {
			DRequestDefaultParam.PF_TYPE = DRequestDefaultParam.PF_GAME_TYPE;
			DRequestDefaultParam.PF_ID = DRequestDefaultParam.PF_GAME_ID;
		}
		if (SocialService.friend.isLoggedIn && !SocialService.friend.me.IsNullOrEmpty()) {
			DRequestDefaultParam.PF_TYPE = DRequestDefaultParam.PF_FRIEND_TYPE;
			DRequestDefaultParam.PF_ID = DRequestDefaultParam.PF_FRIEND_ID;
		}

		// The timezone offset and id are refreshed on every call, and the default parameters are
		// marked dirty once at the end.
		DRequestDefaultParam.TZ_OFFSET = TimeUtil.GetTimeZoneOffset();
		DRequestDefaultParam.TZ_ID = DeviceService.impl.GetTimeZoneId(false);
		DRequestParam.defaultParam.isDirty = true;
	}

	private void UpdateMyInfo() {
		UpdatePlatformCode();

		if (SocialService.friend.isLoggedIn && !SocialService.friend.me.IsNullOrEmpty()) {
			// new Dictionary copies the entries, so later changes to the service's dictionary do
			// not alter me.
			me = new Dictionary<string, string>(SocialService.friend.me);
			
			if (SocialService.friend.me.Has("timezone")) {
				DRequestParam.defaultParam.isDirty = true;
			}
		} else if (SocialService.game.isLoggedIn && !SocialService.game.me.IsNullOrEmpty()) {
			me = new Dictionary<string, string>(SocialService.game.me);
		} else {
			// Reached whenever neither social channel has a profile, even if the guest channel
			// itself is not logged in.
			me = new Dictionary<string, string>(SocialService.guest.me);
		}

		// The chosen profile must contain name, faceUrl, smsStatus, pushStatus and publicStatus. A
		// missing key throws KeyNotFoundException, and a status value that is not an integer makes
		// int.Parse throw FormatException.
		UserStorage.User.name = me["name"];
		UserStorage.User.faceUrl = me["faceUrl"];

		UserStorage.Setting.smsStatus = int.Parse(me["smsStatus"]);
		UserStorage.Setting.pushStatus = int.Parse(me["pushStatus"]);
		UserStorage.Setting.publicStatus = int.Parse(me["publicStatus"]);
	}
	#endregion

	#region UPDATE ACHIEVEMENTS
	/// <summary>
	/// Does nothing unless the game channel is logged in. Each id must be an integer string, or
	/// int.Parse throws. After InjectInfo, only quests with a non-empty qid are reported, each as
	/// fully complete (0 to 100 of 100 steps), and the results are ignored.
	/// </summary>
	public void UpdateAchievements(string[] ids) {
		if (!SocialService.game.isLoggedIn) {
			return;
		}
		
		List<DQuest> list = new List<DQuest>();
		foreach (string id in ids) {
			list.Add(new DQuest(int.Parse(id), TYPE_QUEST_STATUS.clear));
		}

		TableQuest.instance.InjectInfo(list);

		foreach (DQuest info in list) {
			if (!string.IsNullOrEmpty(info.qid)) {
				UpdateAchievement(info.qid, 0f, 100f, 100f, delegate(bool result) {});
			}
		}
	}
	#endregion

	#region SET SCORE
	public void SetScore(LeaderboardType leaderboardType, int score) {
		if (!SocialService.game.isLoggedIn) {
			return;
		}

		// Fire-and-forget: the score is dropped silently when the game channel is logged out, and
		// the result of the send is ignored.
		SocialService.game.SetScore(leaderboardType, score, delegate(bool success) {
		});
	}
	#endregion

	#region SHOW
	public void ShowAchievements(System.Action<bool> onComplete) {
		if (!SocialService.game.isLoggedIn) {
			// A logged-out channel counts as success, so the caller cannot tell a skipped request
			// from one that completed; GetFriends and the SendMessage methods follow the same
			// rule.
			onComplete.Invoke(true);
			return;
		}
		
		SocialService.game.ShowAchievements(onComplete);
	}

	public void ShowLeaderboard(System.Action<bool> onComplete) {
		if (!SocialService.game.isLoggedIn) {
			onComplete.Invoke(true);
			return;
		}
		
		SocialService.game.ShowLeaderboard(onComplete);
	}
	#endregion

	#region GET
	public void GetFriends(System.Action<bool> onComplete) {
		if (!SocialService.friend.isLoggedIn) {
			onComplete.Invoke(true);
			return;
		}
		
		SocialService.friend.GetFriends(onComplete);
	}
	#endregion

	#region SEND
	public void SendMessage_Invite(string[] _pid, System.Action<bool> onComplete) {
		if (!SocialService.friend.isLoggedIn) {
			onComplete.Invoke(true);
			return;
		}

		SocialService.friend.SendMessage_Invite(_pid, onComplete);
	}

	public void SendMessage_SendKey(string[] _pid, System.Action<bool> onComplete) {
		if (!SocialService.friend.isLoggedIn) {
			onComplete.Invoke(true);
			return;
		}

		SocialService.friend.SendMessage_SendKey(_pid, onComplete);
	}

	public void SendMessage_AskKey(string[] _pid, System.Action<bool> onComplete) {
		if (!SocialService.friend.isLoggedIn) {
			onComplete.Invoke(true);
			return;
		}

		SocialService.friend.SendMessage_AskKey(_pid, onComplete);
	}

	public void SendMessage_SendRaceMessage(string _pid, int _turn, System.Action<bool> onComplete) {
		if (!SocialService.friend.isLoggedIn) {
			onComplete.Invoke(true);
			return;
		}
		
		SocialService.friend.SendMessage_SendRaceMessage(_pid, _turn, onComplete);
	}
	#endregion

	#region ETC
	/// <summary>
	/// The callback may be null; when the game channel is logged out it is invoked with true only
	/// if it is present.
	/// </summary>
	private void UpdateAchievement(string achievementID, float prevStep, float currStep, float totalStep, System.Action<bool> onComplete) {
		if (SocialService.game.isLoggedIn) {
			SocialService.game.UpdateAchievement(achievementID, prevStep, currStep, totalStep, onComplete);
		} else if (onComplete != null) {
			onComplete.Invoke(true);
		}
	}
	#endregion
}
