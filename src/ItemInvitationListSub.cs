/*
 * One friend slot showing a name, a picture and either an invite toggle or an invited marker. A
 * toggle click is broadcast as CLICK_ITEM_INVITATION_VIEW with the friend and the new state. It
 * listens for select-all and capacity events to resync its toggle and visibility, and
 * _canTargetAdd, set by the capacity events, hides the toggle of unselected uninvited friends once
 * the cap is reached.
 */
using UnityEngine;

public class ItemInvitationListSub : MonoBehaviour {
	public class Data {
		public DUserFriend friendInfo;
		public bool targetToInvite;
	}
	// ------------------------------------------------------
	// Unity Editor field
	// ------------------------------------------------------
	[SerializeField]
	private UILabel lbName;

	[SerializeField]
	private UIButton btnInvitation;

	[SerializeField]
	private GameObject invited;
	// ------------------------------------------------------
	// private field
	// ------------------------------------------------------
	private Data data;
	/// <summary>
	/// Taken from the same GameObject in Awake.
	/// </summary>
	private ProfilePictureSetter pictureSetter;

	public void SetData(Data _data) {
		data = _data;
		lbName.text = data.friendInfo.name;
		SetPicture();
		SetInvitationState();
	}

	private void Awake() {
		CheckField();
		EventDelegate.Set(btnInvitation.onClick, OnClick_Invitation);
		// All three listeners are removed again in OnDestroy.
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_SELECT_ALL_ITEM_INVITATION_VIEW, OnClickSelectAllItemInvitationView);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CAN_INVITATION_TARGET_ADD, OnCanInvitationTargetAdd);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CAN_NOT_INVITATION_TARGET_ADD, OnCannotInvitationTargetAdd);
		pictureSetter = GetComponent<ProfilePictureSetter>();
	}

	private void OnDestroy() {
		if(G.ED != null) {
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_SELECT_ALL_ITEM_INVITATION_VIEW, OnClickSelectAllItemInvitationView);
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CAN_INVITATION_TARGET_ADD, OnCanInvitationTargetAdd);
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CAN_NOT_INVITATION_TARGET_ADD, OnCannotInvitationTargetAdd);
		}
	}

	private void CheckField() {
		if(null == lbName) {
			Debug.LogError("lbName is null");
		}
		if(null == btnInvitation) {
			Debug.LogError("btnInvitation is null");
		}
		if(null == invited) {
			Debug.LogError("invited is null");
		}
	}

	private void SetPicture() {
		pictureSetter.Set(data.friendInfo);
	}

	/// <summary>
	/// Three outcomes: an invited friend shows the marker; an uninvited, unselected friend shows
	/// the marker too while the cap is reached; otherwise the toggle shows, set from
	/// targetToInvite.
	/// </summary>
	private void SetInvitationState() {
		if(data == null) { //avoid lifecycle between set data and eliminate
			return;
		}
		btnInvitation.gameObject.SetActive(false);
		invited.SetActive(false);
		if(!data.friendInfo.invited) {
			btnInvitation.GetComponent<UIToggle>().value = data.targetToInvite;
			if(!_canTargetAdd && !data.targetToInvite) {
				invited.SetActive(true);
			} else {
				btnInvitation.gameObject.SetActive(true);
			}
		} else {
			invited.SetActive(true);
		}
	}

	#region OnClick
	private void OnClick_Invitation() {
		var btnComponent = btnInvitation.GetComponent<UIToggle>();
		bool invite = btnComponent.value;
		G.ED.DispatchEvent<EUIEvent>(EventCreator.ClickItem_InvitationView(data.friendInfo, invite));
	}
	#endregion

	#region on _e
	/// <summary>
	/// The list sets targetToInvite on the shared data, so the toggle is copied from it after
	/// select-all.
	/// </summary>
	private void OnClickSelectAllItemInvitationView(EUIEvent _e) {
		if(data == null) {
			return;
		}
		btnInvitation.GetComponent<UIToggle>().value = data.targetToInvite;
	}

	/// <summary>
	/// Starts true so slots show their toggle before any capacity event arrives.
	/// </summary>
	private bool _canTargetAdd = true;
	private void OnCanInvitationTargetAdd(EUIEvent _e) {
		_canTargetAdd = true;
		SetInvitationState();
	}

	private void OnCannotInvitationTargetAdd(EUIEvent _e) {
		_canTargetAdd = false;
		SetInvitationState();
	}
	#endregion
}
