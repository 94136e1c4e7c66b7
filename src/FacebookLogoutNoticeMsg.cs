/*
 * Shown only when the friend account is logged out and the message list is empty, offering a login
 * button; all other cases hide it.
 */
using UnityEngine;

public class FacebookLogoutNoticeMsg : MonoBehaviour
{
    [SerializeField] private GameObject root;
    [SerializeField] private UIButton btnLogin;

    public void Init(bool _msgEmpty)
    {
        if (SocialControl.isFriendLoggedIn == false && _msgEmpty)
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
        // The lambda runs only when LogInFriendSocial invokes it, and it opens the social login
        // confirm popup set to the Friend type.
        GSSocialLogin.impl.LogInFriendSocial(() =>
        {
            PanelSocialLoginConfirm panel = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
            panel.Init(PanelSocialLoginConfirm.SocialType.Friend, true);
        });
    }
}
