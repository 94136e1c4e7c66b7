/*
 * Lists the player's game friends in a scroll view and lets the player pick up to
 * SocialControl.SEND_LIMIT friends to send keys to. Selection lives in a TargetInfo and in each
 * row's targetToSendKey flag; rows report ticks through the TOGGLE_KEY_SEND_TARGET event, and
 * after each change the list broadcasts whether more targets may be added. Sending has two stages:
 * SocialControl.SendMessage_SendKey with the chosen pids, then GSApi.SendKey with the comma-joined
 * uids, whose result updates each friend and opens a confirmation popup before the selection is
 * cleared and the list redrawn.
 */
using System.Collections.Generic;
using UnityEngine;
using DataBase = ScrollViewItemBase.DataBase;

public class MyFriendList : ScrollViewBase
{
    /// <summary>
    /// Three parallel lists kept in step by Add, Remove and Clear: user objects, their pids and
    /// their uids. Membership is decided by pid only, and Add does not check for duplicates itself,
    /// so callers test Contain first.
    /// </summary>
    private class TargetInfo
    {
        private List<DUser> userInfoList = new List<DUser>();
        private List<string> pidList = new List<string>();
        private List<string> uidList = new List<string>();

        public bool Contain(DUser _friendInfo)
        {
            int findIndex = pidList.FindIndex(e => e == _friendInfo.pid);
            return -1 != findIndex;
        }

        public void Add(DUser _friendInfo)
        {
            userInfoList.Add(_friendInfo);
            pidList.Add(_friendInfo.pid);
            uidList.Add(_friendInfo.uid);
        }

        public void Remove(DUser _friendInfo)
        {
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

        /// <summary>
        /// Returns the uids as one comma-separated string, for example "u1,u2" for two targets,
        /// which is what the friend request parameter carries.
        /// </summary>
        public string GetUidList()
        {
            return uidList.ToArray().Join(",");
        }
    }

    [SerializeField]
    private EmptyFriendsNotice emptyFriendsNotice;

    [SerializeField]
    private UIButton btnSendKey;

    [SerializeField]
    private GameObject btnSendKeyDisabled;

    [SerializeField]
    private UIButton btnSelectAll;

    [SerializeField]
    private UIToggle toggleSelectAll;

    [SerializeField]
    private GameObject selectMark;

    private TargetInfo targetInfo = new TargetInfo();

    public void Init(PanelFriendList _owner)
    {
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.TOGGLE_KEY_SEND_TARGET, OnToggle_KeySendTarget);
        emptyFriendsNotice.Init(()=>{
            _owner.OpenInvitationTab();
        });

        List<DataBase> itemDataList = new List<DataBase>();

        List<DUserFriend> users = G.FRIENDS.GetGameUsers();
        for (int i = 0; i < users.Count; ++i)
        {
            // Data IDs follow the friend order from G.FRIENDS before sorting, so after the sort an
            // ID need not match the row position.
            ItemMyFriendList.Data data = new ItemMyFriendList.Data(i);
            data.friendInfo = users[i];
            data.targetToSendKey = false;

            itemDataList.Add(data);
        }

        // The select-all button is shown only if at least one friend has batterySendable; that
        // does not depend on order, so this can run before the sort.
        InitSelectAllButton(itemDataList);

        SortDataList(itemDataList);
        Init("Scene/PanelItems/ItemMyFriendList", itemDataList);
    }

    private void Awake()
    {
        InitSendKeyButton();
    }

    private void OnDestroy()
    {
        if(null != G.ED)
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.TOGGLE_KEY_SEND_TARGET, OnToggle_KeySendTarget);
    }

    /// <summary>
    /// Moves friends with batterySendable true ahead of those without. List.Sort is not stable, so
    /// the relative order inside each group may change.
    /// </summary>
    private void SortDataList(List<DataBase> _target)
    {
        _target.Sort((_aBase, _bBase) => {
            var aData = _aBase as ItemMyFriendList.Data;
            var bData = _bBase as ItemMyFriendList.Data;

            if(aData.friendInfo.batterySendable == bData.friendInfo.batterySendable)
                return 0;
            if(false == aData.friendInfo.batterySendable)
                return 1;
            return -1;
        });
    }

    private void InitSendKeyButton()
    {
        EventDelegate.Set(btnSendKey.onClick, OnClick_SendKey);
        SetSendKeyButtonActive(false);
    }

    private void SetSendKeyButtonActive(bool _enabled)
    {
        btnSendKeyDisabled.SetActive(false == _enabled);
        btnSendKey.gameObject.SetActive(_enabled);
    }

    private void InitSelectAllButton(List<DataBase> _itemDataList)
    {
        EventDelegate.Set(btnSelectAll.onClick, OnClick_SelectAll);
        toggleSelectAll.value = false;
        SetSelectAllBtnActive(_itemDataList);
    }

    private void SetSelectAllBtnActive(List<DataBase> _itemDataList)
    {
        List<DataBase> filteredUserList = _itemDataList.FindAll(e => (e as ItemMyFriendList.Data).friendInfo.batterySendable);
        bool active = (filteredUserList.IsNullOrEmpty() == false);
        btnSelectAll.gameObject.SetActive(active);
    }

    /// <summary>
    /// Counts sendable friends capped at SEND_LIMIT, because AddTargetToSendKey stops there.
    /// Example: with 3 sendable friends and a larger limit, all-selected means 3 targets; with more
    /// sendable friends than the limit, it means exactly SEND_LIMIT targets.
    /// </summary>
    private bool IsAllSelected()
    {
        List<DataBase> filteredUserList = itemDataList.FindAll(e => (e as ItemMyFriendList.Data).friendInfo.batterySendable);
        int allCount = Mathf.Min(filteredUserList.Count, SocialControl.SEND_LIMIT);
        
        return allCount == targetInfo.GetCount();
    }

    private void OnClick_SendKey()
    {
        if(0 == targetInfo.GetUserInfoList().Count)
            return;

        // The loading popup stays up until the failure branch of RequestSendKey,
        // OnError_RequestSendKey or OnSuccess_RequestSendKey hides it.
        PopupControl.ToggleMiniLoadingPopup(true);
        SingletonMB<SocialControl>.instance.SendMessage_SendKey(targetInfo.GetPidList(), RequestSendKey);
    }

    private void RequestSendKey(bool _success)
    {
        if(false == _success)
        {
            PopupControl.ToggleMiniLoadingPopup(false);

            // After a failed first stage the selection is dropped and the data passed back to
            // SetDataList so every row clears its toggle.
            ClearTargetsToSendKey();
            SetDataList(itemDataList);
            NoticeFullOfTargetStateToItems();
            return;
        }
        
        // Reported before any clearing, so the count is the number of friends being sent to.
        AnalyticService.impl.TrackSocial("SEND", targetInfo.GetCount ());

        DRequestParam param = new DRequestParam();
        param.Add("friend", targetInfo.GetUidList());
        GSApi.impl.SendKey(param, OnSuccess_RequestSendKey, OnError_RequestSendKey);
    }

    private void OnError_RequestSendKey(TYPE_ERROR_MSG _type)
    {
        PopupControl.ShowSocialNotification(9, 2f);
        ClearTargetsToSendKey();
        NoticeFullOfTargetStateToItems();
        
        // Selection is cleared and rows are told targets may be added again; no re-sort happens
        // here since no friend data was updated.
        SetSelectAllBtnActive(itemDataList);
        PopupControl.ToggleMiniLoadingPopup(false);
    }

    private void OnSuccess_RequestSendKey(Dictionary<string, object> _json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        if (_json.Has("result"))
        {
            // Each result entry is matched to a row by pid and passed to that friend's
            // UpdateByJson; every returned pid is expected to be present in itemDataList.
            List<object> jsonList = _json["result"] as List<object>;
            if(false == jsonList.IsNullOrEmpty())
            {
                foreach(var jsonInfo in jsonList)
                {
                    Dictionary<string, object> info = jsonInfo as Dictionary<string, object>;
                    ItemMyFriendList.Data itemInfo = itemDataList.Find(e => (e as ItemMyFriendList.Data).friendInfo.pid == info["pid"].ToString()) as ItemMyFriendList.Data;
                    itemInfo.friendInfo.UpdateByJson(info);
                }
                PanelKeySendConfirm popup = PopupControl.OpenPopup(TYPE_POPUP.keySendConfirm) as PanelKeySendConfirm;
                popup.Init();
                // Clearing, re-sorting and redrawing wait until the confirmation popup closes, so
                // the rows keep their ticks while it is open.
                popup.OnClosePanel = () => {
                    ClearTargetsToSendKey();

                    SortDataList(itemDataList);
                    SetDataList(itemDataList);
                    NoticeFullOfTargetStateToItems();
                    SetSelectAllBtnActive(itemDataList);
                };
            }
        }
    }

    private void OnClick_SelectAll()
    {
        // The selection is always rebuilt from scratch; when the toggle is on, sendable friends
        // are added in list order until SEND_LIMIT is reached, since AddTargetToSendKey refuses
        // once CanTargetAdd is false.
        bool selected = toggleSelectAll.value;

        ClearTargetsToSendKey();
        if(true == selected && null != itemDataList)
        {
            for(int i = 0; i < itemDataList.Count; ++i)
            {
                ItemMyFriendList.Data data = itemDataList[i] as ItemMyFriendList.Data;
                if (false == data.friendInfo.batterySendable)
                    continue;

                AddTargetToSendKey(data.friendInfo);
            }
        }
        NGUITools.SetActive(selectMark, selected);
        // Rows re-read their targetToSendKey flags on this event, so it must follow the add loop.
        G.ED.DispatchEvent<EUIEvent>(EventCreator.ToggleKeySendAll());

        NoticeFullOfTargetStateToItems();
    }

    private void NoticeFullOfTargetStateToItems()
    {
        if(CanTargetAdd())
            G.DispatchEvent<EUIEvent>(EventCreator.CanKeySendTargetAdd());
        else
            G.DispatchEvent<EUIEvent>(EventCreator.CannotKeySendTargetAdd());
    }

    private void OnToggle_KeySendTarget(EUIEvent _e)
    {
        if (_e.selected)
            AddTargetToSendKey(_e.userInfo);
        else
            RemoveTargetToSendKey(_e.userInfo);

        NoticeFullOfTargetStateToItems();
    }

    /// <summary>
    /// Example: with SEND_LIMIT targets already held, the count is not below the limit, so no more
    /// can be added.
    /// </summary>
    private bool CanTargetAdd()
    {
        return targetInfo.GetCount() < SocialControl.SEND_LIMIT;
    }

    private void AddTargetToSendKey(DUser _friendInfo)
    {
        // Duplicates and additions past the limit are ignored without notice.
        if (targetInfo.Contain(_friendInfo) || false == CanTargetAdd())
            return;

        targetInfo.Add(_friendInfo);

        ItemMyFriendList.Data data = itemDataList.Find(e => (e as ItemMyFriendList.Data).friendInfo.pid == _friendInfo.pid) as ItemMyFriendList.Data;
        data.targetToSendKey = true;
        SetSendKeyButtonActive(true);
        // Ticking the last available friend turns the select-all toggle and mark on.
        if(IsAllSelected())
        {
            toggleSelectAll.value = true;
            NGUITools.SetActive(selectMark, true);
        }
    }

    private void RemoveTargetToSendKey(DUser _friendInfo)
    {
        if (false == targetInfo.Contain(_friendInfo))
            return;
        targetInfo.Remove(_friendInfo);

        ItemMyFriendList.Data data = itemDataList.Find(e => (e as ItemMyFriendList.Data).friendInfo.pid == _friendInfo.pid) as ItemMyFriendList.Data;
        data.targetToSendKey = false;

        if (targetInfo.Empty())
            SetSendKeyButtonActive(false);

        // Any removal means not everything is selected, so select-all is unticked; selectMark is
        // left as it is.
        toggleSelectAll.value = false;
    }

    private void ClearTargetsToSendKey()
    {
        // Copied first because RemoveTargetToSendKey removes from the very list GetUserInfoList
        // returns; iterating that list by index would skip entries.
        List<DUser> targetUserInfoList = new List<DUser>(targetInfo.GetUserInfoList());
        for (int i = 0; i < targetUserInfoList.Count; ++i)
        {
            RemoveTargetToSendKey(targetUserInfoList[i]);
        }
    }
}
