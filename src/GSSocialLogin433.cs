/*
 * Switches the friend or game social sign-in while playing, then re-runs the GSLogin chain and
 * confirms the player is still on the same account. Each public method records the current uid and
 * the caller's callback, then starts the social change. On success it runs the auth check, the
 * profile fetch, CheckAccounts, CheckPlatforms and Login in sequence. A step that yields no
 * account, a different uid or a failed login sends the game to the title scene instead of calling
 * back.
 */
using System;

public sealed class GSSocialLogin433 : GSSocialLoginImpl
{
	// --------------------------------------------------
	private Action onComplete;
	private int uid = -1;

	// --------------------------------------------------
	private void GotoTitle()
	{
		PopupControl.ToggleMiniLoadingPopup(false);

		// Drops the pending callback so it cannot fire after the switch to the title scene.
		this.onComplete = null;
		SceneChanger.ChangeToTitle();
	}

	private void FlowChangeAuthState_OnLoginOrOut(bool success)
	{
		// A failed social change only hides the loading popup; the callback stays stored and the
		// account chain does not run.
		if(!success)
		{
			PopupControl.ToggleMiniLoadingPopup(false);
		}
		else
		{
			SingletonMB<SocialControl>.instance.CheckAuth(FlowChangeAuthState_OnCheckAuth);
		}
	}
	private void FlowChangeAuthState_OnCheckAuth(bool authorized)
	{
		// The authorized flag is not checked.
		SingletonMB<SocialControl>.instance.GetMyInfo(FlowChangeAuthState_OnGetMyInfo);
	}
	private void FlowChangeAuthState_OnGetMyInfo(bool success)
	{
		GSLogin.impl.CheckAccounts(FlowChangeAuthState_OnCheckAccounts);
	}
	private void FlowChangeAuthState_OnCheckAccounts(bool success, DAccount account)
	{
		if(account == null)
		{
			GotoTitle();
		}
		else
		{
		 	GSLogin.impl.CheckPlatforms(account, FlowChangeAuthState_OnCheckPlatforms);
		}
	}
	private void FlowChangeAuthState_OnCheckPlatforms(bool success, DAccount account)
	{
		// For example, uid 42 recorded before the change against uid 57 for the account chosen
		// afterwards sends the player to the title scene.
		if(account.uid != uid)
		{
			GotoTitle();
		}
		else
		{
		 	GSLogin.impl.Login(account, FlowChangeAuthState_OnLogin);
		}
	}
	private void FlowChangeAuthState_OnLogin(GSLogin.LoginStatus type, bool success)
	{
		if(type == GSLogin.LoginStatus.Login && success)
		{
			PopupControl.ToggleMiniLoadingPopup(false);

			// When the friend service is not logged in, G.FRIENDS is replaced with an empty
			// DFriend.
			if(SocialControl.isFriendLoggedIn == false)
			{
				G.FRIENDS = new DFriend();
			}

			Action cb = this.onComplete;
			this.onComplete = null;
			if(cb != null) { cb(); }
		}
		else
		{
		 	GotoTitle();
		}
	}

	public override void LogInFriendSocial(Action onComplete)
	{
		PopupControl.ToggleMiniLoadingPopup(true);
		// int.Parse throws if G.ME.uid is not numeric, and it does so before the callback is
		// stored.
		uid = int.Parse(G.ME.uid);
		this.onComplete = onComplete;
		SingletonMB<SocialControl>.instance.LogInFriendSocial(FlowChangeAuthState_OnLoginOrOut);
	}

	public override void LogOutFriendSocial(Action onComplete)
	{
		PopupControl.ToggleMiniLoadingPopup(true);
		uid = int.Parse(G.ME.uid);
		this.onComplete = onComplete;
		SingletonMB<SocialControl>.instance.LogOutFriendSocial(FlowChangeAuthState_OnLoginOrOut);
	}

	public override void LogInGameSocial(Action onComplete)
	{
		PopupControl.ToggleMiniLoadingPopup(true);
		uid = int.Parse(G.ME.uid);
		this.onComplete = onComplete;
		SingletonMB<SocialControl>.instance.LogInGameSocial(FlowChangeAuthState_OnLoginOrOut);
	}

	public override void LogOutGameSocial(Action onComplete)
	{
		PopupControl.ToggleMiniLoadingPopup(true);
		uid = int.Parse(G.ME.uid);
		this.onComplete = onComplete;
		SingletonMB<SocialControl>.instance.LogOutGameSocial(FlowChangeAuthState_OnLoginOrOut);
	}
}
