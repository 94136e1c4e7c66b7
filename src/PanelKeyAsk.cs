/*
 * Once the open tween starts, the panel refreshes the friend list from the social platform and
 * then the game server, when the static timestamp is unset or more than 1800 units old. After the
 * tween completes it initializes keyAskList and the empty-friends notice. The timestamp is static,
 * so this throttle holds across panel instances, and only a successful server response updates it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelKeyAsk : BasePanel {
	private static int lastUpdatedTime = 0;

	[SerializeField]
	private EmptyFriendsNotice emptyFriendsNotice;

	[SerializeField]
	private UIButton btnClose;

	[SerializeField]
	private KeyAskList keyAskList;

	#region BasePanel methods

	public override void Close() {
		DestroyWithTween();
	}

	protected override void InitPanel() {
		autoStartTween = false;
		base.InitPanel();
		StartTweenDelay(() => {
			EventDelegate.Set(btnClose.onClick, OnClick_Close);

			//get friends list from server when the list is old
			if(lastUpdatedTime == 0 || TimeUtil.GetTimeStamp() > lastUpdatedTime + 1800) { //half hour later
				UpdateFriend();
			} else {
				DoAfterTweenCompleted(() => {
					LazyInitPanel();
				});
			}
		});
	}

	#endregion

	private void LazyInitPanel() {
		keyAskList.Init();
		// The invite callback opens the friend list on its invitation tab and closes this panel.
		emptyFriendsNotice.Init(() => {
			var panel = PopupControl.OpenPopup(TYPE_POPUP.friends) as PanelFriendList;
			panel.OpenInvitationTab();
			Close();
		});
	}

	private void UpdateFriend() {
		PopupControl.ToggleMiniLoadingPopup(true);
		// The server request runs whether or not the platform fetch reported success.
		SocialControl.instance.GetFriends((bool _success) => {
			DRequestParam param = new DRequestParam();
			param.Add("friend", G.FRIENDS.GetFriendIdListForUpdate());
			GSApi.impl.GetFriends(param, UpdateFriend_Complete, UpdateFriend_Error);
		});
	}

	/// <summary>
	/// On error the panel still initializes from the friends already cached, and the timestamp is
	/// left unchanged.
	/// </summary>
	private void UpdateFriend_Error(TYPE_ERROR_MSG _type) {
		DoAfterTweenCompleted(() => {
			PopupControl.ToggleMiniLoadingPopup(false);
			LazyInitPanel();
		});
	}

	private void UpdateFriend_Complete(Dictionary<string, object> _json) {
		DoAfterTweenCompleted(() => {
			PopupControl.ToggleMiniLoadingPopup(false);
			if(_json.Has("friends")) {
				foreach(object friendData in _json["friends"] as List<object>) {
					G.FRIENDS.AddByServer(friendData as Dictionary<string, object>);
				}
			}
			lastUpdatedTime = TimeUtil.GetTimeStamp();
			LazyInitPanel();
		});
	}

	private void OnClick_Close() {
		Close();
	}
}
