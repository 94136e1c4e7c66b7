/*
 * Renders one friend in the scrolling friend list with name, picture, star total and a key-send
 * toggle, and keeps that toggle in line with the list-wide selection. The row listens on G.ED for
 * three events: the select-all event re-reads targetToSendKey from its Data, and the can-add and
 * cannot-add events set _canTargetAdd and rerun SetSendKeyState. Clicking the key toggle
 * dispatches the friend with the toggle's value; the owning list keeps the selection, and the row
 * only mirrors Data.
 */
using UnityEngine;

public class ItemMyFriendList : ScrollViewItemBase
{
    public new class Data : ScrollViewItemBase.DataBase
    {
        public DUserFriend friendInfo;
        public bool targetToSendKey;

        public Data(int _dataID) : base(_dataID) {}
    }

    [SerializeField]
    private UILabel lbName;

    [SerializeField]
    private UILabel lbStar;

    [SerializeField]
    private UILabel lbRank;

    [SerializeField]
    private UIButton btnDetail;

    [SerializeField]
    private UIButton btnKey;

    [SerializeField]
    private GameObject blocked;

    private Data realData;

    private ProfilePictureSetter pictureSetter;

    /// <summary>
    /// Starts true so rows drawn before any limit event offer the toggle; it is kept across SetData
    /// calls because it describes the whole list, not one friend.
    /// </summary>
    private bool _canTargetAdd = true;

    public override void SetData(ScrollViewItemBase.DataBase _data)
    {
        base.SetData(_data);
        realData = _data as Data;

        lbName.text = realData.friendInfo.name;

        SetPicture();

        lbStar.text = realData.friendInfo.totalStar.ToString();

        lbRank.text = "0";

        SetSendKeyState();
    }

    private void Awake()
    {
        CheckField();
        EventDelegate.Set(btnDetail.onClick, OnClick_Detail);
        EventDelegate.Set(btnKey.onClick, OnClick_Key);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.TOGGLE_KEY_SEND_ALL, OnClickSelectAllItemSendKeyView);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CAN_KEY_SEND_TARGET_ADD, OnCanKeySendTargetAdd);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CAN_NOT_KEY_SEND_TARGET_ADD, OnCannotKeySendTargetAdd);

        // SetData calls SetPicture, which uses this component, so Awake must run before the first
        // SetData.
        pictureSetter = GetComponent<ProfilePictureSetter>();
    }

    private void OnDestroy()
    {
        if(null != G.ED)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.TOGGLE_KEY_SEND_ALL, OnClickSelectAllItemSendKeyView);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CAN_KEY_SEND_TARGET_ADD, OnCanKeySendTargetAdd);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CAN_NOT_KEY_SEND_TARGET_ADD, OnCannotKeySendTargetAdd);
        }
    }

    private void CheckField()
    {
        if (null == lbName)
            Debug.LogError("lbName is null");
        if (null == lbStar)
            Debug.LogError("lbStar is null");
        if (null == lbRank)
            Debug.LogError("lbRank is null");
        if (null == btnDetail)
            Debug.LogError("btnDetail is null");
        if (null == btnKey)
            Debug.LogError("btnKey is null");
        if (null == blocked)
            Debug.LogError("blocked is null");
    }

    /// <summary>
    /// Shows either the key toggle or the blocked marker. Example: with the send limit reached
    /// (_canTargetAdd false), a friend already targeted keeps the toggle so it can be unticked,
    /// while an untargeted sendable friend gets the blocked marker; a friend whose batterySendable
    /// is false is blocked either way.
    /// </summary>
    private void SetSendKeyState()
    {
        // Limit events can arrive before this row has received data.
        if (null == realData)
            return;

        btnKey.gameObject.SetActive(false);
        blocked.SetActive(false);
        if (realData.friendInfo.batterySendable)
        {
            btnKey.GetComponent<UIToggle>().value = realData.targetToSendKey;
            if (false == _canTargetAdd && false == realData.targetToSendKey)
            {
                blocked.SetActive(true);
            }
            else
            {
                btnKey.gameObject.SetActive(true);
            }
        }
        else
        {
            blocked.SetActive(true);
        }
    }

    private void SetPicture()
    {
        pictureSetter.Set(realData.friendInfo);
    }

    private void OnClick_Detail()
    {
        PanelFriendInfo popup = PopupControl.OpenPopup(TYPE_POPUP.friendInfo) as PanelFriendInfo;
        popup.Init(realData.friendInfo);
    }

    private void OnClick_Key()
    {
        bool value = btnKey.GetComponent<UIToggle>().value;

        G.ED.DispatchEvent<EUIEvent>(EventCreator.ToggleKeySendTarget(realData.friendInfo, value));
    }

    private void OnClickSelectAllItemSendKeyView(EUIEvent _e)
    {
        if (null == realData)
            return;
        btnKey.GetComponent<UIToggle>().value = realData.targetToSendKey;
    }

    private void OnCanKeySendTargetAdd(EUIEvent _e)
    {
        _canTargetAdd = true;
        SetSendKeyState();
    }

    private void OnCannotKeySendTargetAdd(EUIEvent _e)
    {
        _canTargetAdd = false;
        SetSendKeyState();
    }
}
