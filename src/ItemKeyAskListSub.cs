/*
 * Shows one friend row in the key-ask list: name, profile picture, and either a selectable ask
 * toggle or an "asked" marker. SetData gives the row its friend. Toggle clicks go to the owning
 * list through the global event dispatcher. The row redraws itself when the list broadcasts a
 * select-all or whether more targets can still be added. Listeners are registered in Awake and
 * removed in OnDestroy, so they live exactly as long as the row object.
 */
using UnityEngine;

public class ItemKeyAskListSub : MonoBehaviour
{
    public class Data
    {
        public DUserFriend friendInfo;
        public bool targetToAsk;
    }
    
    [SerializeField]
    private UILabel lbName;
    
    [SerializeField]
    private UIButton btnAsk;
    
    [SerializeField]
    private GameObject asked;
    
    private Data data;

    private ProfilePictureSetter pictureSetter;

    /// <summary>
    /// Mirrors the list's target-limit broadcast. It starts true, so a fresh row shows its toggle
    /// until the list reports that the limit is reached.
    /// </summary>
    private bool _canTargetAdd = true;
    
    /// <summary>
    /// SetPicture uses pictureSetter, which Awake fetches, so this has to be called after Awake has
    /// run.
    /// </summary>
    public void SetData(Data _data)
    {
        data = _data;
        lbName.text = data.friendInfo.name;

        SetPicture();
        SetKeyAskState();
    }

    private void Awake()
    {
        CheckField();

        EventDelegate.Set(btnAsk.onClick, OnClick_Ask);

        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_SELECT_ALL_ITEM_KEY_ASK, OnClickSelectAllItemKeyAsk);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CAN_KEY_ASK_TARGET_ADD, OnCanKeyAskTargetAdd);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CAN_NOT_KEY_ASK_TARGET_ADD, OnCannotKeyAskTargetAdd);
        pictureSetter = GetComponent<ProfilePictureSetter>();
    }

    private void OnDestroy()
    {
        if(G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_SELECT_ALL_ITEM_KEY_ASK, OnClickSelectAllItemKeyAsk);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CAN_KEY_ASK_TARGET_ADD, OnCanKeyAskTargetAdd);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CAN_NOT_KEY_ASK_TARGET_ADD, OnCannotKeyAskTargetAdd);
        }
    }

    private void CheckField()
    {
        if (null == lbName) { Debug.LogError("lbName is null"); }
        if (null == btnAsk) { Debug.LogError("btnInvitation is null"); }
        if (null == asked) { Debug.LogError("invited is null"); }
    }

    private void SetPicture()
    {
        pictureSetter.Set(data.friendInfo);
    }

    /// <summary>
    /// Hides both the button and the marker, then shows exactly one of them. The toggle appears
    /// when the friend can be asked and either more targets fit or this row is already selected;
    /// otherwise the marker appears. Example: limit reached and targetToAsk false gives the marker;
    /// limit reached and targetToAsk true keeps the toggle so the friend can still be deselected.
    /// </summary>
    private void SetKeyAskState()
    {
        if(data == null)
        {
            return;
        }

        btnAsk.gameObject.SetActive(false);
        asked.SetActive(false);

        // Enabled Notification & Requestable == true
        if (data.friendInfo.enabledNotification && data.friendInfo.batteryRequestable)
        {
            // targetToAsk Setting
            btnAsk.GetComponent<UIToggle>().value = data.targetToAsk;
            // can Not add infact not selected
            if (!_canTargetAdd && !data.targetToAsk)
            {
                asked.SetActive(true);
            }
            else
            {
                btnAsk.gameObject.SetActive(true);
            }
        }
        else
        {
            asked.SetActive(true);
        }
    }

    private void OnClick_Ask()
    {
        // The list decides whether to accept the selection and updates data.targetToAsk itself;
        // the row only reports the toggle state.
        bool selected = btnAsk.GetComponent<UIToggle>().value;
        G.ED.DispatchEvent<EUIEvent>(EventCreator.ClickItemKeyAskList(data.friendInfo, selected));
    }

    private void OnClickSelectAllItemKeyAsk(EUIEvent _e)
    {
        if(data == null)
        {
            return;
        }

        // The list sets targetToAsk on every Data before it dispatches select-all, so copying it
        // here brings the toggle back in step.
        btnAsk.GetComponent<UIToggle>().value = data.targetToAsk;
    }

    private void OnCanKeyAskTargetAdd(EUIEvent _e)
    {
        _canTargetAdd = true;
        SetKeyAskState();
    }

    private void OnCannotKeyAskTargetAdd(EUIEvent _e)
    {
        _canTargetAdd = false;
        SetKeyAskState();
    }
}
