/*
 * Builds the list of friends who can be asked for keys, packed two per scroll row, and tracks up
 * to SocialControl.SEND_LIMIT selected friends before sending the request. Init makes one Data per
 * game friend, sorts requestable friends first and hands the packed rows to the scroll view base.
 * Row clicks arrive as CLICK_ITEM_KEY_ASK_LIST events and pass through AddTarget or RemoveTarget,
 * which keep targetInfo and each Data.targetToAsk in step. After each change the list broadcasts
 * whether more targets fit. Sending goes through SocialControl first, then the server API.
 */
using System.Collections.Generic;
using UnityEngine;

public class KeyAskList : ScrollViewBase
{
    [SerializeField]
    private UIButton btnAskKey;
    
    [SerializeField]
    private GameObject btnAskKeyDisabled;
    
    [SerializeField]
    private UIToggle toggleSelectAll;
    
    [SerializeField]
    private UIButton btnSelectAll;
    
    [SerializeField]
    private GameObject selectMark;

    /// <summary>
    /// One Data per friend. AddTarget and RemoveTarget set targetToAsk on these objects, and
    /// CreateItemDataList packs these same objects into rows.
    /// </summary>
    private List<ItemKeyAskListSub.Data> subItemDataList;

    /// <summary>
    /// Keeps the selection in three parallel lists so pids and uids can be handed out directly.
    /// Contain matches by pid only, and Add does not check for duplicates, so AddTarget tests
    /// Contain before adding.
    /// </summary>
    private class TargetInfo
    {
        private List<DUser> userInfoList = new List<DUser>();
        private List<string> pidList = new List<string>();
        private List<string> uidList = new List<string>();

        public bool Contain(DUser _friendInfo)
        {
            int isContain = pidList.FindIndex(e => e == _friendInfo.pid);
            return -1 != isContain;
        }

        public void Add(DUser _friendInfo)
        {
            userInfoList.Add(_friendInfo);
            pidList.Add(_friendInfo.pid);
            uidList.Add(_friendInfo.uid);
        }

        public void Remove(DUser _friendInfo)
        {
            // Each Remove drops the first equal entry, so the three lists stay aligned as long as
            // each friend was added once.
            userInfoList.Remove(_friendInfo);
            pidList.Remove(_friendInfo.pid);
            uidList.Remove(_friendInfo.uid);
        }

        public int GetCount()
        {
            return userInfoList.Count;
        }

        public bool Empty()
        {
            return 0 == GetCount();
        }

        public void Clear()
        {
            userInfoList.Clear();
            pidList.Clear();
            uidList.Clear();
        }

        public List<DUser> GetUserInfoList()
        {
            return userInfoList;
        }

        public string[] GetPidList()
        {
            return pidList.ToArray();
        }

        public string GetUidList()
        {
            // Joins the uids with commas, e.g. uids a and b give "a,b"; this string is sent as the
            // "friend" request parameter.
            return uidList.ToArray().Join(",");
        }
    }

    private TargetInfo targetInfo = new TargetInfo();

    public void Init()
    {
        subItemDataList = new List<ItemKeyAskListSub.Data>();
        // Copies the game-friend list into fresh Data entries with nothing selected.
        List<DUserFriend> friends = new List<DUserFriend>(G.FRIENDS.GetGameUsers());
        for (int i = 0; i < friends.Count; i++)
        {
            ItemKeyAskListSub.Data data = new ItemKeyAskListSub.Data();
            data.friendInfo = friends[i];
            data.targetToAsk = false;
            subItemDataList.Add(data);
        }

        // Select-all visibility depends only on how many entries are sendable, so deciding it
        // before sorting gives the same result.
        InitSelectAllButton(subItemDataList);
        SortDataList(subItemDataList);
        Init("Scene/PanelItems/ItemKeyAskList", CreateItemDataList());
    }

    private void Awake()
    {
        InitKeyAskButton();

        EventDelegate.Set(btnSelectAll.onClick, OnClick_SelectAll);
        toggleSelectAll.value = false;

        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_ITEM_KEY_ASK_LIST, OnClickItem_KeyAskList);
    }

    private void OnDestroy()
    {
        if(G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_ITEM_KEY_ASK_LIST, OnClickItem_KeyAskList);
        }
    }

    private void InitKeyAskButton()
    {
        EventDelegate.Set(btnAskKey.onClick, OnClick_AskKey);
        SetKeyAstButtonActive(false);
    }

    /// <summary>
    /// Swaps the live ask button and its disabled counterpart so exactly one of them is visible.
    /// </summary>
    private void SetKeyAstButtonActive(bool _enabled)
    {
        btnAskKeyDisabled.SetActive(!_enabled);
        btnAskKey.gameObject.SetActive(_enabled);
    }

    private void InitSelectAllButton(List<ItemKeyAskListSub.Data> _subItemDataList)
    {
        EventDelegate.Set(btnSelectAll.onClick, OnClick_SelectAll);
        toggleSelectAll.value = false;

        SetSelectAllBtnActive(_subItemDataList);
    }

    private void SetSelectAllBtnActive(List<ItemKeyAskListSub.Data> _subItemDataList)
    {
        // not invited array
        List<ItemKeyAskListSub.Data> target = _subItemDataList.FindAll(e => IsSendable(e));
        // Select-all is shown only when at least one friend is sendable; with no friends, or none
        // sendable, it is hidden.
        bool hasNotSendedFriend = !target.IsNullOrEmpty();
        btnSelectAll.gameObject.SetActive(hasNotSendedFriend);
    }

    private bool IsSendable(ItemKeyAskListSub.Data _data)
    {
        return _data.friendInfo.enabledNotification && _data.friendInfo.batteryRequestable;
    }

    private bool IsAllSelected()
    {
        // not invited array
        List<ItemKeyAskListSub.Data> target = subItemDataList.FindAll(e => IsSendable(e));

        // Counts as all selected once the selection reaches the smaller of the sendable count and
        // SEND_LIMIT. Example: 7 sendable with a limit of 5 means 5 selections count as all; with
        // 3 sendable, all 3 are needed.
        int canSendCount = Mathf.Min(target.Count, SocialControl.SEND_LIMIT);

        return canSendCount == targetInfo.GetCount();
    }

    private void SortDataList(List<ItemKeyAskListSub.Data> _target)
    {
        // Puts sendable friends (notification enabled and requestable) before the rest. Entries
        // with equal flags compare as 0, and List.Sort is unstable, so their relative order may
        // change.
        _target.Sort((_a, _b) =>
        {
            if (_a.friendInfo.enabledNotification == _b.friendInfo.enabledNotification &&
                _a.friendInfo.batteryRequestable == _b.friendInfo.batteryRequestable)
            {
                return 0;
            }

            if (!_a.friendInfo.enabledNotification || !_a.friendInfo.batteryRequestable)
            {
                return 1;
            }

            return -1;
        });
    }

    private List<ScrollViewItemBase.DataBase> CreateItemDataList()
    {
        List<ScrollViewItemBase.DataBase> result = new List<ScrollViewItemBase.DataBase>();

        // Works on a copy so subItemDataList keeps every entry. Rows are numbered from 0 and hold
        // two friends each. Example: 5 friends give rows 0, 1 and 2 holding 2, 2 and 1. An empty
        // list gives no rows.
        List<ItemKeyAskListSub.Data> tempSubDataList = new List<ItemKeyAskListSub.Data>(subItemDataList);
        int number = 0;

        // 전체 데이터를 자름
        while (tempSubDataList.Count != 0)
        {
            // 데이터 추가
            ItemKeyAskList.Data itemData = new ItemKeyAskList.Data(number++);
            itemData.subDataList = new List<ItemKeyAskListSub.Data>();

            // 서브 사이즈만큼 패킹
            for (int j = 0; j < 2; j++)
            {
                if (tempSubDataList.Count == 0)
                {
                    break;
                }

                itemData.subDataList.Add(tempSubDataList[0]);
                tempSubDataList.RemoveAt(0);
            }
            result.Add(itemData);
        }
        return result;
    }

    #region Event

    private bool CanTargetAdd()
    {
        return targetInfo.GetCount() < SocialControl.SEND_LIMIT;
    }

    private void AddTarget(DUser _friendInfo)
    {
        // Silently ignores a friend who is already selected and any addition once the selection is
        // full, so callers need not check either case.
        if (targetInfo.Contain(_friendInfo) || !CanTargetAdd())
        {
            return;
        }

        targetInfo.Add(_friendInfo);

        ItemKeyAskListSub.Data res = subItemDataList.Find(e => e.friendInfo.pid == _friendInfo.pid);
        res.targetToAsk = true;

        SetKeyAstButtonActive(true);

        // The select-all toggle and its mark switch on only when this addition completes the set
        // IsAllSelected expects.
        if (IsAllSelected())
        {
            toggleSelectAll.value = true;
            NGUITools.SetActive(selectMark, true);
        }
    }

    private void RemoveTarget(DUser _friendInfo)
    {
        if (!targetInfo.Contain(_friendInfo))
        {
            return;
        }

        // Any removal turns the select-all toggle off. The ask button is disabled only once
        // nothing remains selected.
        targetInfo.Remove(_friendInfo);

        ItemKeyAskListSub.Data res = subItemDataList.Find(e => e.friendInfo.pid == _friendInfo.pid);
        res.targetToAsk = false;

        if (targetInfo.Empty())
        {
            SetKeyAstButtonActive(false);
        }

        toggleSelectAll.value = false;
    }

    private void ClearTargets()
    {
        // Iterates over a copy because RemoveTarget changes the list that GetUserInfoList returns.
        List<DUser> userInfoList = new List<DUser>(targetInfo.GetUserInfoList());

        for (int i = 0; i < userInfoList.Count; i++)
        {
            RemoveTarget(userInfoList[i]);
        }
    }

    private void OnClickItem_KeyAskList(EUIEvent _e)
    {
        if (_e.selected)
        {
            AddTarget(_e.userInfo);
        }
        else
        {
            RemoveTarget(_e.userInfo);
        }

        // Runs after every add or remove attempt, so each row switches between toggle and marker
        // to match the new count.
        NoticeFullOfTargetStateToItems();
    }

    private void OnClick_AskKey()
    {
        // Does nothing when no friend is selected. Otherwise the loading popup stays up through
        // the SocialControl step and the server call.
        if (targetInfo.GetUserInfoList().Count == 0)
        {
            return;
        }

        PopupControl.ToggleMiniLoadingPopup(true);
        // if ready to ask, then send it
        SingletonMB<SocialControl>.instance.SendMessage_AskKey(targetInfo.GetPidList(), RequestKey);
    }

    private void RequestKey(bool _success)
    {
        // If the SocialControl step fails, the selection is cleared, the loading popup hidden, and
        // the rows rebuilt in their current order without re-sorting.
        if (!_success)
        {
            PopupControl.ToggleMiniLoadingPopup(false);
            ClearTargets();
            SetDataList(CreateItemDataList());
            NoticeFullOfTargetStateToItems();
            return;
        }

        AnalyticService.impl.TrackSocial("REQUEST", targetInfo.GetCount());
        DRequestParam param = new DRequestParam();
        // On success the selected uids are sent to the server as one comma-separated string; the
        // loading popup is hidden in OnSuccess_RequestKey or OnError_RequestKey.
        param.Add("friend", targetInfo.GetUidList());
        GSApi.impl.AskKey(param, OnSuccess_RequestKey, OnError_RequestKey);
    }

    private void OnError_RequestKey(TYPE_ERROR_MSG _type)
    {
        ClearTargets();
        NoticeFullOfTargetStateToItems();
        // this function will affect whether this button is activated or not
        SetSelectAllBtnActive(subItemDataList);
        PopupControl.ToggleMiniLoadingPopup(false);
    }

    private void OnSuccess_RequestKey(Dictionary<string, object> _json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);

        // When "result" is missing or empty, only the loading popup is hidden and the selection
        // stays as it was.
        if (_json.Has("result"))
        {
            List<object> jsonUserFriends = _json["result"] as List<object>;

            if (!jsonUserFriends.IsNullOrEmpty())
            {
                for (int i = 0; i < jsonUserFriends.Count; i++)
                {
                    Dictionary<string, object> user = jsonUserFriends[i] as Dictionary<string, object>;
                    // Refresh Data
                    ItemKeyAskListSub.Data data = subItemDataList.Find(e => e.friendInfo.pid == user["pid"].ToString());
                    data.friendInfo.UpdateByJson(user);
                }

                PanelKeyRequestConfirm panel = PopupControl.OpenPopup(TYPE_POPUP.keyRequestConfirm) as PanelKeyRequestConfirm;
                panel.Init();
                // Cleanup waits until the confirmation closes. Re-sorting there uses the refreshed
                // flags, so friends who were just asked move behind the sendable ones.
                panel.OnClosePanel = () =>
                {
                    ClearTargets();
                    SortDataList(subItemDataList);
                    SetDataList(CreateItemDataList());
                    NoticeFullOfTargetStateToItems();
                    SetSelectAllBtnActive(subItemDataList);
                };
            }
        }
    }

    private void OnClick_SelectAll()
    {
        bool buttonState = toggleSelectAll.value;

        // Every select-all click starts from an empty selection; when the toggle is off, it stays
        // empty.
        ClearTargets();

        if (buttonState)
        {
            // Adds sendable friends in sorted order until AddTarget stops at SEND_LIMIT. Example:
            // with a limit of 5 and 7 sendable friends, the first 5 are chosen.
            for(int i = 0; i < subItemDataList.Count; i++)
            {
                ItemKeyAskListSub.Data target = subItemDataList[i];

                if (target.friendInfo.enabledNotification && target.friendInfo.batteryRequestable)
                {
                    AddTarget(target.friendInfo);
                }
            }
        }

        NGUITools.SetActive(selectMark, buttonState);
        // Rows answer this by copying their Data.targetToAsk into their toggles.
        G.ED.DispatchEvent<EUIEvent>(EventCreator.ClickSelectAllItemKeyAsk());
        NoticeFullOfTargetStateToItems();
    }

    /// <summary>
    /// Tells every row whether another friend can be selected; rows handle it in
    /// OnCanKeyAskTargetAdd or OnCannotKeyAskTargetAdd.
    /// </summary>
    private void NoticeFullOfTargetStateToItems()
    {
        if (CanTargetAdd())
        {
            G.DispatchEvent<EUIEvent>(EventCreator.CanKeyAskTargetAdd());
        }
        else
        {
            G.DispatchEvent<EUIEvent>(EventCreator.CannotKeyAskTargetAdd());
        }
    }

    #endregion Event
}
