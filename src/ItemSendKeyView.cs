/*
 * Renders one friend in a paged key-send view: name, picture, and either a key toggle seeded from
 * Data.targetToSendKey or a blocked marker when the friend's batterySendable is false. Clicking
 * the toggle dispatches the friend and the toggle value through G.ED, and the send-all event makes
 * the row re-read targetToSendKey from its Data. Unlike the scrolling friend row, it has no
 * handling for a send limit.
 */
using UnityEngine;

public class ItemSendKeyView : PageViewItemBase
{
    public class Data : PageViewItemBase.DataBase
    {
        public DUserFriend friendInfo;
        public bool targetToSendKey;
    }

    [SerializeField]
    private UILabel lbName;

    [SerializeField]
    private UIButton btnKey;

    [SerializeField]
    private GameObject blocked;

    private Data data;

    private ProfilePictureSetter pictureSetter;

    public override void SetData(PageViewItemBase.DataBase _data)
    {
        data = _data as Data;

        lbName.text = data.friendInfo.name;

        // pictureSetter is fetched in Awake, so SetData relies on Awake having run first.
        pictureSetter.Set(data.friendInfo);
        btnKey.gameObject.SetActive(false);
        blocked.SetActive(false);
        if (data.friendInfo.batterySendable)
        {
            btnKey.gameObject.SetActive(true);
            btnKey.GetComponent<UIToggle>().value = data.targetToSendKey;
        }
        else
        {
            blocked.SetActive(true);
        }
    }

    private void Awake()
    {
        CheckField();
        EventDelegate.Set(btnKey.onClick, OnClick_Key);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.TOGGLE_KEY_SEND_ALL, OnToggleKeySendAll);

        pictureSetter = GetComponent<ProfilePictureSetter>();
    }

    private void OnDestroy()
    {
        if(null != G.ED)
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.TOGGLE_KEY_SEND_ALL, OnToggleKeySendAll);
    }

    private void CheckField()
    {
        if (null == lbName)
            Debug.LogError("lbName is null");
        if (null == btnKey)
            Debug.LogError("btnKey is null");
        if (null == blocked)
            Debug.LogError("blocked is null");
    }

    private void OnClick_Key()
    {
        bool value = btnKey.GetComponent<UIToggle>().value;

        G.ED.DispatchEvent<EUIEvent>(EventCreator.ToggleKeySendTarget(data.friendInfo, value));
    }

    private void OnToggleKeySendAll(EUIEvent _e)
    {
        // Ignores the event until SetData has supplied Data.
        if (null == data)
            return;
        btnKey.GetComponent<UIToggle>().value = data.targetToSendKey;
    }
}
