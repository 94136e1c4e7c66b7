/*
 * Runs game-server sign-in in three chained phases, each reporting through its own stored
 * callback. CheckAccounts asks the server which accounts match the current platforms and, when
 * more than one comes back, lets the player pick one in a popup. CheckPlatforms logs out each
 * social, game or guest session whose platform ID does not match that account. Login either opens
 * a status popup or initialises the account on the server, then loads friends, the store and the
 * profile image. Logout unregisters the social account, then the server account, and clears stored
 * user data. The account field is written by both CheckPlatforms and Login, so the later call
 * replaces what the earlier one stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class GSLogin433 : GSLoginImpl
{
	// --------------------------------------------------
	private DAccount account;

	/// <summary>
	/// Each public operation has one pending callback. It is cleared just before it is invoked, so
	/// it fires at most once, and a new request started from inside it keeps its new callback.
	/// </summary>
	private Action<bool, DAccount> onCompleteCheckAccounts;
	private Action<bool, DAccount> onCompleteCheckPlatforms;
	private Action<GSLogin.LoginStatus, bool> onCompleteLogin;
	private Action<bool> onCompleteLogout;

	// --------------------------------------------------
	public override void CheckAccounts(Action<bool, DAccount> onComplete)
	{
		this.onCompleteCheckAccounts = onComplete;

		// Stays visible until CheckAccounts_Error or CheckAccounts_Complete hides it.
		PopupControl.ToggleMiniLoadingPopup(true);
		DRequestParam param = new DRequestParam();
		param.Add("ps", DRequestDefaultParam.PLATFORMS);
		GSApi.impl.CheckAccounts(param, CheckAccounts_Complete, CheckAccounts_Error);
	}
	private void CheckAccounts_Error(TYPE_ERROR_MSG type)
	{
		Debug.LogError(string.Format("[SOLVONOR::GSLogin433] {0}:: {1}", "CheckAccounts_Error", type));
		PopupControl.ToggleMiniLoadingPopup(false);

		Action<bool, DAccount> cb = this.onCompleteCheckAccounts;
		this.onCompleteCheckAccounts = null;
		if( cb != null )
		{
			// On failure the account is null, the same value an empty server list produces, so
			// callers must check the flag to tell the two cases apart.
			cb(false, null);
		}
	}
	private void CheckAccounts_Complete(Dictionary<string, object> json)
	{
		PopupControl.ToggleMiniLoadingPopup(false);

		// A missing "accounts" key throws KeyNotFoundException here; a value that is not a list
		// reaches DAccount.Parse as null.
		List<DAccount> list = DAccount.Parse(json["accounts"] as List<object>);
		// Zero accounts complete with null, which CheckPlatforms treats as nothing to verify. A
		// single account is taken without asking the player.
		if(list.Count == 0)
		{
			CheckAccounts_Final(null);
		}
		else if(list.Count == 1)
		{
			CheckAccounts_Final(list[0]);
		}
		else
		{
			// With two or more accounts, the one whose uid text equals the stored user ID is
			// preselected, for example uid 42 against userId "42". It is used only if it is marked
			// connected; otherwise the popup opens with no preselection.
			DAccount cur = list.Find(a => a.uid.ToString() == UserStorage.User.userId);
			if(cur != null)
			{
				if(!cur.isConnected) cur = null;
			}

			if(cur != null)
			{
				Debug.Log("CUR=" + cur.ToString());
			}

			// Debug output of at most the first three accounts.
			if(list.Count > 0)
			{
				Debug.Log(string.Format("[SOLVONOR::GSLogin433] ++ {0}:: {1} / account[0]={2}", "CheckAccounts_Complete", "선택", list[0]));
			}

			if(list.Count > 1)
			{
				Debug.Log(string.Format("[SOLVONOR::GSLogin433] ++ {0}:: {1} / account[1]={2}", "CheckAccounts_Complete", "선택", list[1]));
			}

			if(list.Count > 2)
			{
				Debug.Log(string.Format("[SOLVONOR::GSLogin433] ++ {0}:: {1} / account[2]={2}", "CheckAccounts_Complete", "선택", list[2]));
			}

			(PopupControl.OpenPopup(TYPE_POPUP.selectAccount) as PanelSelectAccount).Init(cur, list, CheckAccounts_Final);
		}
	}
	/// <summary>
	/// Every outcome of CheckAccounts_Complete ends here, including the player's choice in the
	/// popup, and each reports success, possibly with a null account.
	/// </summary>
	private void CheckAccounts_Final(DAccount account)
	{
		Action<bool, DAccount> cb = this.onCompleteCheckAccounts;
		this.onCompleteCheckAccounts = null;
		if( cb != null )
		{
			cb(true, account);
		}
	}

	public override void CheckPlatforms(DAccount account, Action<bool, DAccount> onComplete)
	{
		this.account = account;
		this.onCompleteCheckPlatforms = onComplete;

		PopupControl.ToggleMiniLoadingPopup(true);

		// With no account there is nothing to compare, so the step finishes at once.
		if(account == null)
		{
			CheckPlatforms_Final();
		}
		else
		{
			CheckPlatforms_Next(true);
		}
	}
	/// <summary>
	/// Re-entrant loop. Each mismatching session is logged out, and this method is passed as that
	/// logout's completion, so the checks run again in the order Friend, Game, Guest until no
	/// logged-in session fails IsCorrectAccount. The success flag is not consulted.
	/// </summary>
	private void CheckPlatforms_Next(bool success)
	{
		PopupControl.ToggleMiniLoadingPopup(true);

		if(SocialControl.IsLoggedIn(SocialService.SocialServiceType.Friend) == true && IsCorrectAccount(SocialService.SocialServiceType.Friend) == false)
		{
		 	SingletonMB<SocialControl>.instance.LogOutFriendSocial(CheckPlatforms_Next);
		}
		else if(SocialControl.IsLoggedIn(SocialService.SocialServiceType.Game) == true && IsCorrectAccount(SocialService.SocialServiceType.Game) == false)
		 {
			SingletonMB<SocialControl>.instance.LogOutGameSocial(CheckPlatforms_Next);
		}
		else if(SocialControl.IsLoggedIn(SocialService.SocialServiceType.Guest) == true && IsCorrectAccount(SocialService.SocialServiceType.Guest) == false)
		{
			SingletonMB<SocialControl>.instance.LogOutGuest(CheckPlatforms_Next);
		}
		else
		{
		 	CheckPlatforms_Final();
		}
	}
	private void CheckPlatforms_Final()
	{
		PopupControl.ToggleMiniLoadingPopup(false);

		Action<bool, DAccount> cb = this.onCompleteCheckPlatforms;
		this.onCompleteCheckPlatforms = null;
		if( cb != null )
		{
			cb(true, this.account);
		}
	}
	/// <summary>
	/// A session counts as correct only if the account lists that platform type and its stored pid
	/// equals the current platform ID. A type the account lacks counts as wrong, so that session
	/// gets logged out. The method needs a non-null account, which CheckPlatforms ensures before
	/// the first pass.
	/// </summary>
	private bool IsCorrectAccount(SocialService.SocialServiceType type)
	{
		if(account.platforms.Has(type))
		{
		 	return account.platforms[type].pid == SocialControl.GetPlatformID(type);
		}

		return false;
	}

	public override void Login(DAccount account, Action<GSLogin.LoginStatus, bool> onComplete)
	{
		this.account = account;
		this.onCompleteLogin = onComplete;

		// Null, new or "N" accounts go to server initialisation once the friend list loads. The
		// other listed statuses open a popup whose close handler completes the login with a
		// matching LoginStatus instead. A status that matches no branch leaves onCompleteLogin
		// pending and calls nothing.
		if(account == null || account.isNew == true || account.status == "N")
		{
			PopupControl.ToggleMiniLoadingPopup(true);
			SingletonMB<SocialControl>.instance.GetFriends(Login_OnGetFriends);
		}
		else if(account.status == "U")  // 탈퇴상태
		{
			(PopupControl.OpenPopup(TYPE_POPUP.loginUnregist) as PanelLoginUnregist).Init(account, OnClosePanel_UnregistCancel);
		}
		else if(account.status == "S")  // 수면상태
		{
			(PopupControl.OpenPopup(TYPE_POPUP.loginSleep) as PanelLoginSleep).Init(account, OnClosePanel_SleepCancel);
		}
		else if(account.status == "B")  // 영구정지
		{
			(PopupControl.OpenPopup(TYPE_POPUP.loginBan) as PanelLoginBan).Init(account, OnClosePanel_Ban);
		}
		else if(account.status == "P")  // 일시정지
		{
			(PopupControl.OpenPopup(TYPE_POPUP.loginSanctionP) as PanelLoginSanctionP).Init(account, OnClosePanel_Sanction);
		}
		else if(account.status == "E")  // 기간정지
		{
			(PopupControl.OpenPopup(TYPE_POPUP.loginSanctionE) as PanelLoginSanctionE).Init(account, OnClosePanel_Sanction);
		}
	}
	/// <summary>
	/// The GetFriends result is not checked; the request uses whatever G.FRIENDS holds.
	/// </summary>
	private void Login_OnGetFriends(bool success)
	{
		// Login_Complete dereferences G.ME, so it must be set again before that callback runs.
		G.ME = null;
		// -1 stands for no existing account. For example, a null account sends aid -1 plus the
		// "car" value from PlayerPrefs, which defaults to "1".
		int aid = (account == null ? -1 : account.uid);
		DRequestParam param = new DRequestParam();
		param.Add("ps", DRequestDefaultParam.PLATFORMS);
		param.Add("aid", aid);
		param.Add("name", UserStorage.User.name);
		param.Add("face", WWW.EscapeURL(UserStorage.User.faceUrl));
		param.Add("sms", UserStorage.Setting.smsStatus);
		param.Add("push", UserStorage.Setting.pushStatus);
		param.Add("public", UserStorage.Setting.publicStatus);
		if(aid == -1) param.Add("car", PlayerPrefs.GetString("_TUT_CAR_", "1"));
		param.Add("friend", G.FRIENDS.GetFriendIdList());
		GSApi.impl.InitAccount(param, Login_Complete, Login_Error);
	}
	private void Login_Error(TYPE_ERROR_MSG type)
	{
		Debug.LogError(string.Format("[GSLogin433] {0}:: {1}", "Login_Error", type));
		PopupControl.ToggleMiniLoadingPopup(false);
		isLoggedIn = false;

		Action<GSLogin.LoginStatus, bool> cb = this.onCompleteLogin;
		this.onCompleteLogin = null;
		if( cb != null )
		{
			// Uses the same LoginStatus.Login value as Login_Final, but with false.
			cb(GSLogin.LoginStatus.Login, false);
		}
	}
	private void Login_Complete(Dictionary<string, object> json)
	{
		// AddByServer is called once per entry, and nothing here clears G.FRIENDS first.
		if(json.Has("friends"))
		{
			List<object> list = json["friends"] as List<object>;
			foreach(object node in list)
			{
				G.FRIENDS.AddByServer(node as Dictionary<string, object>);
			}
		}

		// isNew is taken from the account passed to Login, not from the server reply.
		AnalyticService.impl.user = new AnalyticService.DAnalyticUser()
		{
			isNew = this.account == null || this.account.isNew,
			uid = G.ME.uid.ToString()
		};
		AnalyticService.impl.SetUserId(G.ME.uid.ToString(), G.ME.name);

		// A missing "products" entry initialises the store with an empty array. The login
		// continues through Login_OnInitStore whether or not the store succeeds.
		StoreControl.Init(json.Has("products") ? (json["products"] as List<object>).ToStringArray() : new string[0], Login_OnInitStore);
	}
	private void Login_OnInitStore(bool success)
	{
		Login_LoadProfile();
	}
	private void Login_LoadProfile()
	{
		// The face image is downloaded only when both a cache path and a remote URL exist and the
		// cached file is missing. Every branch, including a download error, ends in Login_Final.
		if(!string.IsNullOrEmpty(G.ME.faceCachePath) && !string.IsNullOrEmpty(G.ME.faceRemoteUrl))
		{
			if(PersistentAssetService.impl.IsExists(G.ME.faceCachePath))
			{
				Login_Final();
			}
			else
			{
				RequestUtil.Byte(G.ME.faceRemoteUrl, Login_LoadProfile_Complete, Login_LoadProfile_Error, false);
			}
		}
		else
		{
			Login_Final();
		}
	}
	private void Login_LoadProfile_Error(TYPE_ERROR_MSG type)
	{
		Debug.LogError(string.Format("[GSLogin433] {0}:: {1}", "Login_LoadProfile_Error", type));
		Login_Final();
	}
	private void Login_LoadProfile_Complete(byte[] response)
	{
		PersistentAssetService.impl.WriteBytes(G.ME.faceCachePath, response);
		Login_Final();
	}
	private void Login_Final()
	{
		PopupControl.ToggleMiniLoadingPopup(false);

		isLoggedIn = true;

		Action<GSLogin.LoginStatus, bool> cb = this.onCompleteLogin;
		this.onCompleteLogin = null;
		if( cb != null )
		{
			cb(GSLogin.LoginStatus.Login, true);
		}
	}
	/// <summary>
	/// The four popup close handlers differ only in the LoginStatus they report. Success comes
	/// straight from the popup, and the loading popup is left untouched.
	/// </summary>
	private void OnClosePanel_UnregistCancel(bool success)
	{
		Action<GSLogin.LoginStatus, bool> cb = this.onCompleteLogin;
		this.onCompleteLogin = null;
		if(cb != null)
		{
			cb(GSLogin.LoginStatus.UnregistCancel, success);
		}
	}
	private void OnClosePanel_SleepCancel(bool success)
	{
		Action<GSLogin.LoginStatus, bool> cb = this.onCompleteLogin;
		this.onCompleteLogin = null;
		if(cb != null)
		{
			cb(GSLogin.LoginStatus.SleepCancel, success);
		}
	}
	private void OnClosePanel_Ban(bool success)
	{
		Action<GSLogin.LoginStatus, bool> cb = this.onCompleteLogin;
		this.onCompleteLogin = null;
		if(cb != null)
		{
			cb(GSLogin.LoginStatus.BanEnd, success);
		}
	}
	private void OnClosePanel_Sanction(bool success)
	{
		Action<GSLogin.LoginStatus, bool> cb = this.onCompleteLogin;
		this.onCompleteLogin = null;
		if(cb != null)
		{
			cb(GSLogin.LoginStatus.SanctionEnd, success);
		}
	}

	public override void Logout(Action<bool> onComplete)
	{
		this.onCompleteLogout = onComplete;

		PopupControl.ToggleMiniLoadingPopup(true);
		// The server unregistration in Logout_SocialLogout runs whatever the social result was.
		SingletonMB<SocialControl>.instance.Unregister(Logout_SocialLogout);
	}
	private void Logout_SocialLogout(bool success)
	{
		GSApi.impl.Unregist(Logout_Complete, Logout_Error);
	}
	private void Logout_Error(TYPE_ERROR_MSG type)
	{
		Debug.LogError(string.Format("[GSLogin433] {0}:: {1}", "Logout_Error", type));
		PopupControl.ToggleMiniLoadingPopup(false);

		// Stored user data is cleared even when the server call fails.
		UserStorage.Clear();

		Action<bool> cb = this.onCompleteLogout;
		this.onCompleteLogout = null;
		if(cb != null)
		{
			cb(false);
		}
	}
	private void Logout_Complete(Dictionary<string, object> json)
	{
		PopupControl.ToggleMiniLoadingPopup(false);

		UserStorage.Clear();

		G.ME = null;

		isLoggedIn = false;

		// The caller is not notified until the player closes this popup.
		PopupControl.OpenPopup(TYPE_POPUP.unregistDone).OnClosePanel = Logout_Final;
	}
	private void Logout_Final()
	{
		Action<bool> cb = this.onCompleteLogout;
		this.onCompleteLogout = null;
		if(cb != null)
		{
			// The failure path and this completion path both report false to the caller.
			cb(false);
		}
	}
}
