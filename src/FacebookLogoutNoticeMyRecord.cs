/*
 * Offers a friend login button only while that account is logged out and the player has no own
 * rank; otherwise the root is hidden.
 */
using UnityEngine;

public class FacebookLogoutNoticeMyRecord : MonoBehaviour
{
    [SerializeField] private GameObject root;
    [SerializeField] private UIButton btnLogin;

    public void Init(bool _emptyMyRank)
    {
        if (SocialControl.isFriendLoggedIn == false && _emptyMyRank)
        {
            root.SetActive(true);
            EventDelegate.Set(btnLogin.onClick, OnClick_Login);
        }
        else
        {
            root.SetActive(false);
        }
    }

    private void OnClick_Login()
    {
        // The confirm popup opens only from the login call's callback, initialised for the Friend
        // type.
        GSSocialLogin.impl.LogInFriendSocial(() =>
        {
            PanelSocialLoginConfirm panel = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
            panel.Init(PanelSocialLoginConfirm.SocialType.Friend, true);
        });
    }
}
