/*
 * Awake shows the login prompt only when the friend social login is inactive and no game users
 * exist; a click logs in, then opens the friend social login confirmation popup.
 */
using UnityEngine;

public class FacebookLogoutNotice : MonoBehaviour {
	[SerializeField]
	private GameObject root;

	[SerializeField]
	private UIButton btnLogin;

	private void Awake() {
		if(!SocialControl.isFriendLoggedIn && G.FRIENDS.GetGameUsers().Count == 0) {
			root.SetActive(true);
			EventDelegate.Set(btnLogin.onClick, OnClick_Login);
		} else {
			root.SetActive(false);
		}
	}

	private void OnClick_Login() {
		GSSocialLogin.impl.LogInFriendSocial(() => {
			var panel = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
			panel.Init(PanelSocialLoginConfirm.SocialType.Friend, true);
		});
	}
}
