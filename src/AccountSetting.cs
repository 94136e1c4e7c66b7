/*
 * Builds the account section of a settings screen: Init wires the achievement, leaderboard,
 * game-social, friend-social and account-deletion buttons, then syncs the login and logout rows to
 * SocialControl's current flags. Each login button shares one handler with its logout button. That
 * handler branches on the live login state, so which button was pressed does not decide the
 * action. When a login or logout reports back, its callback opens a SocialLoginConfirm popup and
 * re-runs the matching Update method to swap the visible row.
 */
using UnityEngine;

public class AccountSetting : MonoBehaviour
{
    [SerializeField] UIButton btnGpgLogin;
    [SerializeField] UIButton btnGpgLogout;
    [SerializeField] UIButton btnGameCenterLogin;
    [SerializeField] UIButton btnGameCenterLogout;
    [SerializeField] UIButton btnFacebookLogin;
    [SerializeField] UIButton btnFacebookLogout;
    [SerializeField] UIButton btnDeletingAccount;
    [SerializeField] UIGrid grid;

    public void Init()
    {
        // The achievement and rank helpers are added as components at runtime; their handlers
        // start the game-social login instead when the player is not signed in.
        gameObject.AddComponent<AccountAchieveButton>().Init(OnClick_Achievement);
        gameObject.AddComponent<AccountRankButton>().Init(OnClick_Leaderboard);

        EventDelegate.Set(btnGameCenterLogin.onClick, OnClick_GameSocial);
        EventDelegate.Set(btnGameCenterLogout.onClick, OnClick_GameSocial);

        EventDelegate.Set(btnGpgLogin.onClick, OnClick_GameSocial);
        EventDelegate.Set(btnGpgLogout.onClick, OnClick_GameSocial);

        EventDelegate.Set(btnFacebookLogin.onClick, OnClick_FriendSocial);
        EventDelegate.Set(btnFacebookLogout.onClick, OnClick_FriendSocial);

        EventDelegate.Set(btnDeletingAccount.onClick, OnClick_DeletingAccount);

        // The deletion button is shown only when G.IsKorea() is true; the grid's cell height is
        // 126.3 with it visible and 150 without it.
        if (G.IsKorea())
        {
            NGUITools.SetActive(btnDeletingAccount.gameObject, true);
            grid.cellHeight = 126.3f;
        }
        else
        {
            NGUITools.SetActive(btnDeletingAccount.gameObject, false);
            grid.cellHeight = 150f;
        }

        UpdateGameSocial();
        UpdateFriendSocial();
    }

    private void UpdateGameSocial()
    {
        // "Grid/GameSocial" must exist under this transform; every child is hidden first so that
        // only one state child stays active.
        var trGameSocial = transform.Find("Grid/GameSocial");

        //이전 로그인상황을 비활성화 한다.
        for (int i = 0; i < trGameSocial.childCount; i++)
        {
            trGameSocial.GetChild(i).gameObject.SetActive(false);
        }

        // Example: logged in gives "Logout_Gpg", otherwise "Login_Gpg". The suffix is fixed, so
        // only children named with "_Gpg" are ever activated here, and Find returning null makes
        // the next line throw.
        var current = SocialControl.isGameLoggedIn ? "Logout" : "Login";
        var posfix = "Gpg";
        current = string.Format("{0}_{1}", current, posfix);
        trGameSocial.Find(current).gameObject.SetActive(true);
    }

    private void UpdateFriendSocial()
    {
        // The parents of the buttons are toggled rather than the buttons themselves, so a whole
        // row appears or disappears; one of the two rows is active at a time.
        var game_login = btnFacebookLogin.transform.parent.gameObject;
        game_login.SetActive(!SocialControl.isFriendLoggedIn);
        var game_logout = btnFacebookLogout.transform.parent.gameObject;
        game_logout.SetActive(SocialControl.isFriendLoggedIn);
    }

    private void OnClick_Achievement()
    {
        // When not logged in, tapping achievements runs the login flow instead of showing them;
        // the result passed to the show callback is ignored.
        if (SocialControl.isGameLoggedIn)
        {
            SocialControl.instance.ShowAchievements(_result => { });
        }
        else
        {
            OnClick_GameSocial();
        }
    }
    private void OnClick_Leaderboard()
    {
        if (SocialControl.isGameLoggedIn)
        {
            SocialControl.instance.ShowLeaderboard(_result => { });
        }
        else
        {
            OnClick_GameSocial();
        }
    }
    /// <summary>
    /// The row refresh happens inside the completion callback, so the visible login or logout row
    /// changes only after the login service reports back.
    /// </summary>
    private void OnClick_GameSocial()
    {
        if (SocialControl.isGameLoggedIn)
        {
            GSSocialLogin.impl.LogOutGameSocial(() =>
            {
                var panel = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
                panel.InitWithLogout(PanelSocialLoginConfirm.SocialType.Game, true);
                UpdateGameSocial();
            });
        }
        else
        {
            GSSocialLogin.impl.LogInGameSocial(() =>
            {
                var panel = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
                panel.Init(PanelSocialLoginConfirm.SocialType.Game, true);
                UpdateGameSocial();
            });
        }
    }
    private void OnClick_FriendSocial()
    {
        // Same pattern as the game-social handler, using the friend login flag, the Friend popup
        // type and UpdateFriendSocial.
        if (SocialControl.isFriendLoggedIn)
        {
            GSSocialLogin.impl.LogOutFriendSocial(() =>
            {
                var panel = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
                panel.InitWithLogout(PanelSocialLoginConfirm.SocialType.Friend, true);
                UpdateFriendSocial();
            });
        }
        else
        {
            GSSocialLogin.impl.LogInFriendSocial(() =>
            {
                var panel = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
                panel.Init(PanelSocialLoginConfirm.SocialType.Friend, true);
                UpdateFriendSocial();
            });
        }
    }
    /// <summary>
    /// Only opens the unregist popup; nothing else on this screen changes here.
    /// </summary>
    private void OnClick_DeletingAccount()
    {
        PopupControl.OpenPopup(TYPE_POPUP.unregist);
    }

}
