/*
 * Page-view form of the invitation list: one item per platform friend, sorted uninvited first,
 * with selected pids held in targetList. Items report toggles through CLICK_ITEM_INVITATION_VIEW.
 * Here select-all and selection apply no send cap and no capacity events are broadcast. Sending
 * goes through SocialControl and then the game server; returned friends are marked invited, and
 * once the confirmation popup closes the selection is cleared, the data resorted and the current
 * page redrawn.
 */
using System.Collections.Generic;
using UnityEngine;

public class InvitationView : PageViewBase {
	// ------------------------------------------------------
	// Unity Editor field
	// ------------------------------------------------------
	[SerializeField]
	private UIButton btnInvitation;

	[SerializeField]
	private UIButton btnSelectAll;

	/// <summary>
	/// Selected pids with no duplicates and no size limit.
	/// </summary>
	private List<string> targetList;

	public void Init() {
		targetList = new List<string>();
		EventDelegate.Set(btnInvitation.onClick, OnClick_Invitation);
		EventDelegate.Set(btnSelectAll.onClick, OnClick_SelectAll);
		btnSelectAll.GetComponent<UIToggle>().value = false;
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_ITEM_INVITATION_VIEW, OnClickItem_InvitationView);

		List<PageViewItemBase.DataBase> source = new List<PageViewItemBase.DataBase>();
		List<DUserFriend> curUserFriendsData = G.FRIENDS.GetPlatformUsers();
		for(int i = 0; i < curUserFriendsData.Count; i++) {
			var tmp = new ItemInvitationView.Data();
			tmp.friendInfo = curUserFriendsData[i];
			tmp.targetToInvite = false;
			source.Add(tmp);
		}

		// Sorting before the base Init makes the first page show uninvited friends.
		SortDataList(source);
		Init("Scene/PanelItems/ItemInvitationView", source);
	}

	private void OnDestroy() {
		if(G.ED != null) {
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_ITEM_INVITATION_VIEW, OnClickItem_InvitationView);
		}
	}

	/// <summary>
	/// Logs an error for each editor reference left unassigned.
	/// </summary>
	protected override void CheckField() {
		base.CheckField();
		if(null == btnInvitation) {
			Debug.LogError("btnSend is null");
		}
		if(null == btnSelectAll) {
			Debug.LogError("btnSelectAll is null");
		}
	}

	/// <summary>
	/// Both buttons are disabled when no item GameObject in itemList is active, i.e. the page shows
	/// no friends.
	/// </summary>
	protected override void UpdatePageButtons() {
		base.UpdatePageButtons();
		int firstEnabled = itemList.FindIndex(e => { var value = true; return e.gameObject.activeSelf == value; });
		if(firstEnabled == -1) {
			btnInvitation.isEnabled = false;
			btnSelectAll.isEnabled = false;
		} else {
			btnInvitation.isEnabled = true;
			btnSelectAll.isEnabled = true;
		}
	}

	/// <summary>
	/// Same uninvited-first order as the scroll list, casting each entry to
	/// ItemInvitationView.Data.
	/// </summary>
	private void SortDataList(List<PageViewItemBase.DataBase> _target) {
		_target.Sort((_aBase, _bBase) => {
			ItemInvitationView.Data _a = _aBase as ItemInvitationView.Data;
			ItemInvitationView.Data _b = _bBase as ItemInvitationView.Data;
			if(_a.friendInfo.invited == _b.friendInfo.invited) {
				return 0;
			} else {
				if(_a.friendInfo.invited) {
					return 1;
				} else {
					return -1;
				}
			}
		});
	}

	//------------------------------------------------------
	// OnClick
	//------------------------------------------------------
	private void OnClick_Invitation() {
		if(targetList.Count == 0) {
			return;
		}
		// RequestInvitation receives whether the platform send succeeded.
		SocialControl.instance.SendMessage_Invite(targetList.ToArray(), RequestInvitation);
	}

	private void RequestInvitation(bool _success) {
		// On failure the selection is left as it was.
		if(!_success) {
			return;
		}

		AnalyticService.impl.TrackSocial("INVITE", targetList.Count);

		DRequestParam param = new DRequestParam();
		// Pids are sent as one comma-joined string.
		param.Add("friend", targetList.ToArray().Join(","));
		GSApi.impl.InvateFriends(param, OnSuccess_RequestInvitation, OnError_RequestInvitation);
	}

	/// <summary>
	/// Only hides the loading popup; the selection stays.
	/// </summary>
	private void OnError_RequestInvitation(TYPE_ERROR_MSG _type) {
		PopupControl.ToggleMiniLoadingPopup(false);
	}

	private void OnSuccess_RequestInvitation(Dictionary<string, object> _json) {
		PopupControl.ToggleMiniLoadingPopup(false);

		if(_json.Has("result")) {
			// The result is a list of objects; each entry is read as a dictionary.
			List<object> resultList = _json["result"] as List<object>;
			// Each entry's "pid" must match a friend in itemDataList.
			if(resultList != null && resultList.Count > 0) {
				foreach(var entry in resultList) {
					Dictionary<string, object> info = entry as Dictionary<string, object>;
					ItemInvitationView.Data target = itemDataList.Find(e => { return (e as ItemInvitationView.Data).friendInfo.pid == info["pid"].ToString(); }) as ItemInvitationView.Data;
					target.friendInfo.invited = true;
					target.friendInfo.UpdateByJson(info);
				}

				PanelInvitationConfirm panel = PopupControl.OpenPopup(TYPE_POPUP.invitationConfirm) as PanelInvitationConfirm;
				panel.Init();
				// Deferred until the popup closes: clear, resort so invited friends move last,
				// then redraw the visible page.
				panel.OnClosePanel = () => {
					ClearTargets();
					SortDataList(itemDataList);
					UpdateCurPage();
				};
			}
		}
	}

	private void OnClick_SelectAll() {
		// Clears first, then adds every uninvited friend when the toggle is on; the event lets
		// items copy their toggle from targetToInvite.
		ClearTargets();
		var btnComponent = btnSelectAll.GetComponent<UIToggle>();
		bool selectAll = btnComponent.value;

		if(selectAll) {
			for(int i = 0; i < itemDataList.Count; i++) {
				ItemInvitationView.Data data = itemDataList[i] as ItemInvitationView.Data;
				if(!data.friendInfo.invited) {
					AddTarget(data.friendInfo.pid);
				}
			 }
		}

		G.ED.DispatchEvent<EUIEvent>(EventCreator.ClickSelectAllItemInvitationView());
	}

	//------------------------------------------------------
	// on _e
	//------------------------------------------------------
	private void OnClickItem_InvitationView(EUIEvent _e) {
		if(_e.selected) {
			AddTarget(_e.userInfo.pid);
		} else {
			RemoveTarget(_e.userInfo.pid);
		}
	}

	private void AddTarget(string _pid) {
		// A pid already selected is not added twice.
		int index = targetList.FindIndex(e => { return e == _pid; });
		if(index == -1) {
			targetList.Add(_pid);

			ItemInvitationView.Data target = itemDataList.Find(e => { return (e as ItemInvitationView.Data).friendInfo.pid == _pid; }) as ItemInvitationView.Data;
			target.targetToInvite = true;
		}
	}

	/// <summary>
	/// A pid that is not selected changes nothing.
	/// </summary>
	private void RemoveTarget(string _pid) {
		int index = targetList.FindIndex(e => { return e == _pid; });
		if(index != -1) {
			targetList.RemoveAt(index);

			ItemInvitationView.Data target = itemDataList.Find(e => { return (e as ItemInvitationView.Data).friendInfo.pid == _pid; }) as ItemInvitationView.Data;
			target.targetToInvite = false;
		}
	}

	private void ClearTargets() {
		// Iterates a copy because RemoveTarget removes from targetList during the loop.
		List<string> cache = new List<string>(targetList);
		for(int i = 0; i < cache.Count; i++) {
			RemoveTarget(cache[i]);
		}
	}
}
