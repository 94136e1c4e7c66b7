/*
 * Builds a scroll list of platform friends to invite, packed into rows of
 * ItemInvitationList.CREATE_AMOUNT slots, and tracks the selected friend pids in targetList,
 * capped at SocialControl.SEND_LIMIT. Slots report their toggle changes through the
 * CLICK_ITEM_INVITATION_VIEW event, and after each selection change the list broadcasts whether
 * more targets fit so slots can update their toggles. Sending goes first through SocialControl and
 * then to the game server. On success the returned friends are marked invited, and once the
 * confirmation popup closes the selection is cleared, the data resorted and the rows rebuilt. Init
 * creates targetList, so it must run before any click reaches the handlers.
 */
using System.Collections.Generic;
using UnityEngine;

public class InvitationList : ScrollViewBase {
	#region serialize fields
	[SerializeField]
	private UIButton btnInvitation;

	[SerializeField]
	private GameObject btnInvitationDisabled;

	[SerializeField]
	private UIButton btnSelectAll;

	[SerializeField]
	private UIToggle toggleSelectAll;

	[SerializeField]
	private GameObject selectMark;

	[SerializeField]
	private GameObject emptyFriendsNotice;
	#endregion

	/// <summary>
	/// Pids chosen for invitation; AddTarget keeps it free of duplicates and at most SEND_LIMIT
	/// long.
	/// </summary>
	private List<string> targetList;
	/// <summary>
	/// One entry per platform friend; the rows share these objects, so targetToInvite and invited
	/// changes made here appear when rows redraw.
	/// </summary>
	private List<ItemInvitationListSub.Data> subItemDataList;

	public void Init() {
		targetList = new List<string>();
		// Removed again in OnDestroy.
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_ITEM_INVITATION_VIEW, OnClickItem_InvitationView);

		//empty friends notice
		InitEmptyFriendsNotice();

		//source Data
		subItemDataList = new List<ItemInvitationListSub.Data>();
		List<DUserFriend> curUserFriendsData = new List<DUserFriend>(G.FRIENDS.GetPlatformUsers());
		for(int i = 0; i < curUserFriendsData.Count; i++) {
			var tmp = new ItemInvitationListSub.Data();
			tmp.friendInfo = curUserFriendsData[i];
			tmp.targetToInvite = false;
			subItemDataList.Add(tmp);
		}

		//militant behavior for selectAll buttons
		InitSelectAllButton(subItemDataList);
		// Puts uninvited friends first, so they fill the earliest rows.
		SortDataList(subItemDataList);

		//Init
		Init("Scene/PanelItems/ItemInvitationList", CreateItemDataList());
	}

	private void Awake() {
		emptyFriendsNotice.SetActive(false);
		InitInvitationButton();
	}

	private void OnDestroy() {
		if(G.ED != null) {
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_ITEM_INVITATION_VIEW, OnClickItem_InvitationView);
		}
	}

	private void InitEmptyFriendsNotice() {
		//with sns login	and get no friends list
		if(SocialControl.isFriendLoggedIn && G.FRIENDS.GetPlatformUsers().Count == 0) {
			emptyFriendsNotice.SetActive(true);
		}
	}

	/// <summary>
	/// Chunks subItemDataList in order into rows of CREATE_AMOUNT entries; for example 5 friends
	/// with CREATE_AMOUNT 2 give rows 0, 1 and 2 holding 2, 2 and 1 entries, and an empty list
	/// gives no rows.
	/// </summary>
	private List<ScrollViewItemBase.DataBase> CreateItemDataList() {
		List<ScrollViewItemBase.DataBase> returnList = new List<ScrollViewItemBase.DataBase>();
		List<ItemInvitationListSub.Data> remainList = new List<ItemInvitationListSub.Data>(subItemDataList);
		int setID = 0;
		while(remainList.Count != 0) {
			var addData = new ItemInvitationList.Data(setID++);
			addData.subDataList = new List<ItemInvitationListSub.Data>();
			for(int i = 0; i < ItemInvitationList.CREATE_AMOUNT; i++) {
				if(remainList.Count == 0) {
					break;
				}
				addData.subDataList.Add(remainList[0]);
				remainList.RemoveAt(0);
			}
			returnList.Add(addData);
		}
		return returnList;
	}

	/// <summary>
	/// Orders uninvited before invited; List.Sort is not stable, so the order inside each group may
	/// change.
	/// </summary>
	private void SortDataList(List<ItemInvitationListSub.Data> _target) {
		_target.Sort((_a, _b) => {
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

	private void InitInvitationButton() {
		EventDelegate.Set(btnInvitation.onClick, OnClick_Invitation);
		SetInvitationButtonActive(false);
	}

	/// <summary>
	/// Swaps between the live invite button and its disabled placeholder.
	/// </summary>
	private void SetInvitationButtonActive(bool _enabled) {
		btnInvitationDisabled.SetActive(!_enabled);
		btnInvitation.gameObject.SetActive(_enabled);
	}

	private void InitSelectAllButton(List<ItemInvitationListSub.Data> _subItemDataList) {
		EventDelegate.Set(btnSelectAll.onClick, OnClick_SelectAll);
		toggleSelectAll.value = false;
		SetSelectAllBtnActive(_subItemDataList);
	}

	/// <summary>
	/// Hides select-all when no uninvited friend remains, including when the list is empty.
	/// </summary>
	private void SetSelectAllBtnActive(List<ItemInvitationListSub.Data> _subItemDataList) {
		var targetRecipientList = _subItemDataList.FindAll(e => { return e.friendInfo.invited == false; });
		bool enabled = !ListExtensions.IsNullOrEmpty(targetRecipientList);
		btnSelectAll.gameObject.SetActive(enabled);
	}

	/// <summary>
	/// Everything counts as selected once targetList reaches min(uninvited count, SEND_LIMIT); for
	/// example with 7 uninvited and a limit of 5, 5 targets count as all.
	/// </summary>
	private bool IsAllSelected() {
		var targetRecipientList = subItemDataList.FindAll(e => { return e.friendInfo.invited == false; });
		int limit = Mathf.Min(targetRecipientList.Count, SocialControl.SEND_LIMIT);
		return limit == targetList.Count;
	}

	#region OnClick
	private void OnClick_Invitation() {
		if(targetList.Count == 0) {
			return;
		}
		PopupControl.ToggleMiniLoadingPopup(true);
		// RequestInvitation receives whether the platform send succeeded.
		SocialControl.instance.SendMessage_Invite(targetList.ToArray(), RequestInvitation);
	}

	private void RequestInvitation(bool _success) {
		// On failure, clear the selection, rebuild the rows so toggles show it cleared, and tell
		// the slots targets can be added again.
		if(!_success) {
			PopupControl.ToggleMiniLoadingPopup(false);

			ClearTargets();
			SetDataList(CreateItemDataList());
			NoticeFullOfTargetStateToItems();
			return;
		}
		AnalyticService.impl.TrackSocial("INVITE", targetList.Count);

		DRequestParam param = new DRequestParam();
		// Pids are sent as one comma-joined string, e.g. "a,b".
		param.Add("friend", targetList.ToArray().Join(","));
		GSApi.impl.InvateFriends(param, OnSuccess_RequestInvitation, OnError_RequestInvitation);
	}

	/// <summary>
	/// Rows are not rebuilt here; the capacity broadcast makes each slot redraw its own state.
	/// </summary>
	private void OnError_RequestInvitation(TYPE_ERROR_MSG _type) {
		ClearTargets();
		NoticeFullOfTargetStateToItems();
		SetSelectAllBtnActive(subItemDataList);
		PopupControl.ToggleMiniLoadingPopup(false);
	}

	private void OnSuccess_RequestInvitation(Dictionary<string, object> _json) {
		PopupControl.ToggleMiniLoadingPopup(false);
		// Only friends listed in "result" are marked; each entry needs a "pid" that matches a
		// friend in subItemDataList. With no result or an empty one, no popup opens and the
		// selection stays.
		if(_json.Has("result")) {
			List<object> resultList = _json["result"] as List<object>;
			if(!ListExtensions.IsNullOrEmpty(resultList)) {
				foreach(var v in resultList) {
					var info = v as Dictionary<string, object>;
					var target = subItemDataList.Find(e => { return e.friendInfo.pid == info["pid"].ToString(); });
					target.friendInfo.invited = true;
					target.friendInfo.UpdateByJson(info);
				}

				var invitationConfirm = PopupControl.OpenPopup(TYPE_POPUP.invitationConfirm) as PanelInvitationConfirm;
				invitationConfirm.Init();
				// The refresh waits for the popup to close; resorting moves newly invited friends
				// behind the uninvited ones before the rows are rebuilt.
				invitationConfirm.OnClosePanel = () => {
					ClearTargets();
					SortDataList(subItemDataList);
					SetDataList(CreateItemDataList());
					NoticeFullOfTargetStateToItems();
					SetSelectAllBtnActive(subItemDataList);
				};
			}
		}
	}

	/// <summary>
	/// The toggle value is read before clearing; when it is on, uninvited friends are added in list
	/// order until AddTarget stops at SEND_LIMIT. The event then makes each slot copy its toggle
	/// from targetToInvite.
	/// </summary>
	private void OnClick_SelectAll() {
		bool selectAll = toggleSelectAll.value;
		ClearTargets();

		if(selectAll) {
			for(int i = 0; i < subItemDataList.Count; i++) {
				ItemInvitationListSub.Data data = subItemDataList[i];
				if(!data.friendInfo.invited) {
					AddTarget(data.friendInfo.pid);
				}
			}
		}

		NGUITools.SetActive(selectMark, selectAll);
		G.ED.DispatchEvent<EUIEvent>(EventCreator.ClickSelectAllItemInvitationView());
		NoticeFullOfTargetStateToItems();
	}

	/// <summary>
	/// Tells slots whether the cap is reached, so unselected uninvited slots can hide their toggle.
	/// </summary>
	private void NoticeFullOfTargetStateToItems() {
		if(CanTargetAdd()) {
			G.DispatchEvent<EUIEvent>(EventCreator.CanInvitationTargetAdd());
		} else {
			G.DispatchEvent<EUIEvent>(EventCreator.CannotInvitationTargetAdd());
		}
	}
	#endregion

	#region on _e
	/// <summary>
	/// Raised by a slot toggle, carrying the friend and the toggle's new state.
	/// </summary>
	private void OnClickItem_InvitationView(EUIEvent _e) {
		if(_e.selected) {
			AddTarget(_e.userInfo.pid);
		} else {
			RemoveTarget(_e.userInfo.pid);
		}
		NoticeFullOfTargetStateToItems();
	}
	#endregion

	private bool CanTargetAdd() {
		return targetList.Count < SocialControl.SEND_LIMIT;
	}

	/// <summary>
	/// Ignored once SEND_LIMIT is reached; an existing pid is not added again but still enables the
	/// invite button, and the select-all toggle switches on when IsAllSelected holds.
	/// </summary>
	private void AddTarget(string _pid) {
		if(!CanTargetAdd()) {
			return;
		}

		int index = targetList.FindIndex(e => { return e == _pid; });
		if(index == -1) {
			targetList.Add(_pid);

			ItemInvitationListSub.Data target = subItemDataList.Find(e => { return e.friendInfo.pid == _pid; });
			target.targetToInvite = true;
		}

		SetInvitationButtonActive(true);

		if(IsAllSelected()) {
			toggleSelectAll.value = true;
			NGUITools.SetActive(selectMark, true);
		}
	}

	/// <summary>
	/// A missing pid changes no data, but the select-all toggle is always switched off and the
	/// invite button is disabled once nothing remains selected.
	/// </summary>
	private void RemoveTarget(string _pid) {
		int index = targetList.FindIndex(e => { return e == _pid; });
		if(index != -1) {
			targetList.RemoveAt(index);

			ItemInvitationListSub.Data target = subItemDataList.Find(e => { return e.friendInfo.pid == _pid; });
			target.targetToInvite = false;
		}

		if(targetList.Count == 0) {
			SetInvitationButtonActive(false);
		}

		toggleSelectAll.value = false;
	}

	private void ClearTargets() {
		// Iterates a copy because RemoveTarget removes from targetList during the loop.
		List<string> cache = new List<string>(targetList);
		for(int i = 0; i < cache.Count; i++) {
			RemoveTarget(cache[i]);
		}
	}
}
