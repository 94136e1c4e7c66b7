/*
 * Awake hides the root, then Init shows it only when the friend social login is active and no game
 * users exist, passing invite clicks to the supplied callback.
 */
using UnityEngine;

public class EmptyFriendsNotice : MonoBehaviour {
	[SerializeField]
	private GameObject root;

	[SerializeField]
	private UIButton btnInvite;

	private System.Action onClick_Invite = () => { };

	public void Init(System.Action _onClick_Invite) {
		onClick_Invite = _onClick_Invite;

		if(SocialControl.isFriendLoggedIn && G.FRIENDS.GetGameUsers().Count == 0) {
			root.SetActive(true);
			EventDelegate.Set(btnInvite.onClick, OnClick_Invite);
		}
	}

	private void Awake() {
		root.SetActive(false);
	}

	private void OnClick_Invite() {
		onClick_Invite();
	}
}
