/*
 * Race-2 entry panel built on BasePanel rather than the ready-screen base. On setup it sends
 * PrepareRace2Mode. After the open tween, the reply fills the reset timer and the race message
 * list and picks a social prompt. A failed request closes the panel once the tween ends. The
 * Facebook button starts a friend social login and opens a confirm popup in its callback. The
 * invite button opens the friend list on its invitation tab and closes this panel.
 */
using System.Collections.Generic;
using UnityEngine;


public class PanelGameReadyPvp2 : BasePanel
{
    //-- game mode select ---
    [SerializeField] GameObject facebookLogin;
    [SerializeField] UIButton btnFacebook;

    [SerializeField] GameObject invite;
    [SerializeField] UIButton btnInvitation;

    /// <summary>
    /// Shows the formatted "remain" value from the race-2 reply.
    /// </summary>
    [SerializeField] UILabel lblReset;
    [SerializeField] RaceMsgList raceMsgList;

    //================================================================
    public override void Close()
    {
        DestroyWithTween();
    }

    protected override void InitPanel()
    {
        autoStartTween = false;

        // Sent before the open tween starts. Both callbacks wait for the tween.
        RequestInfo();

        EventDelegate.Set(btnFacebook.onClick, OnClick_Facebook);
        EventDelegate.Set(btnInvitation.onClick, OnClick_Invite);

        base.InitPanel();
        StartTweenDelay(() => { });
    }

    void RequestInfo()
    {
        PopupControl.ToggleMiniLoadingPopup(true);
        GSApi.impl.PrepareRace2Mode(ProcInit_Complete, ProcInit_Error);
    }

    void ProcInit_Error(TYPE_ERROR_MSG _type)
    {
        DoAfterTweenCompleted(() =>
        {
            PopupControl.ToggleMiniLoadingPopup(false);
            Close();
        });
    }

    void SetSocialState(Dictionary<string, object> _json)
    {
        // Both prompts are hidden first, so a player who already has game friends sees neither.
        NGUITools.SetActive(facebookLogin, false);
        NGUITools.SetActive(invite, false);

        // The login prompt shows when the friend login is off and there are no game users. The
        // invite prompt shows when logged in with zero game users.
        if(SocialControl.isFriendLoggedIn == false && G.FRIENDS.GetGameUsers().Count == 0)
        {
            NGUITools.SetActive(facebookLogin, true);
            return;
        }
        else if (G.FRIENDS.GetGameUsers().Count == 0)
        {
            NGUITools.SetActive(invite, true);
            return;
        }
    }

    void ProcInit_Complete(Dictionary<string, object> _json)
    {
        DoAfterTweenCompleted(() =>
        {
            PopupControl.ToggleMiniLoadingPopup(false);

            // "remain" is parsed as an int and negated before formatting. For example, "3600"
            // becomes -3600. A non-numeric value makes int.Parse throw.
            lblReset.text = TimeUtil.ConvertTimeAgo(-int.Parse(_json["remain"].ToString()), false);

            raceMsgList.Init(this, _json);

            SetSocialState(_json);
        });
    }



    void OnClick_Facebook()
    {
		GSSocialLogin.impl.LogInFriendSocial(() =>
		{
            // The confirm popup opens only from inside the login callback.
            PanelSocialLoginConfirm confirmPanel = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
            confirmPanel.Init(PanelSocialLoginConfirm.SocialType.Friend, true);
        });
    }

    void OnClick_Invite()
    {
		PanelFriendList panel = PopupControl.OpenPopup(TYPE_POPUP.friends) as PanelFriendList;
        panel.OpenInvitationTab();

        // This panel closes after the friend list opens.
        Close();
    }

    //--UI Event --
    public void OnClick_Close()
    {
		Close();
    }
}
