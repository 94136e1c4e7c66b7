/*
 * Renders one friend row in a paged invitation list and reports the player's choice through the
 * shared G.ED dispatcher. SetData shows either an already-invited marker or an invite toggle
 * seeded from Data.targetToInvite. Clicking the toggle dispatches the friend with the toggle's
 * value. A select-all event makes the row re-read targetToInvite from the same Data object, so
 * that flag must already hold the new state when the event arrives.
 */
using UnityEngine;

public class ItemInvitationView : PageViewItemBase
{
    public class Data : PageViewItemBase.DataBase
    {
        public DUserFriend friendInfo;
        public bool targetToInvite;
    }

    [SerializeField]
    private UITexture picture;

    [SerializeField]
    private UILabel lbName;

    [SerializeField]
    private UIButton btnInvitation;

    [SerializeField]
    private GameObject invited;

    private Data data;

    public override void SetData(PageViewItemBase.DataBase _data)
    {
        data = _data as Data;

        lbName.text = data.friendInfo.name;

        btnInvitation.gameObject.SetActive(false);
        invited.SetActive(false);

        // Exactly one of the two widgets ends up visible: both are hidden above, then either the
        // invited marker or the invite button is turned on.
        if (data.friendInfo.invited)
        {
            invited.SetActive(true);
        }
        else
        {
            btnInvitation.gameObject.SetActive(true);
            btnInvitation.GetComponent<UIToggle>().value = data.targetToInvite;
        }
    }

    private void Awake()
    {
        CheckField();
        EventDelegate.Set(btnInvitation.onClick, OnClick_Invitation);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_SELECT_ALL_ITEM_INVITATION_VIEW, OnClickSelectAllItemInvitationView);
    }

    private void OnDestroy()
    {
        if(null != G.ED)
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_SELECT_ALL_ITEM_INVITATION_VIEW, OnClickSelectAllItemInvitationView);
    }

    private void CheckField()
    {
        if (null == lbName)
            Debug.LogError("lbName is null");
        if (null == picture)
            Debug.LogError("picture is null");
        if (null == btnInvitation)
            Debug.LogError("btnInvitation is null");
        if (null == invited)
            Debug.LogError("invited is null");
    }

    private void OnClick_Invitation()
    {
        bool value = btnInvitation.GetComponent<UIToggle>().value;

        G.ED.DispatchEvent<EUIEvent>(EventCreator.ClickItem_InvitationView(data.friendInfo, value));
    }

    private void OnClickSelectAllItemInvitationView(EUIEvent _e)
    {
        // Rows that never received SetData have no Data yet, so the event is ignored for them.
        if (null == data)
            return;
        btnInvitation.GetComponent<UIToggle>().value = data.targetToInvite;
    }
}
