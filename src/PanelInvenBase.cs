/*
 * Drives a collection inventory panel built from a group list, a per-group detail list, a detail
 * pane and an optional level gauge, while subclasses supply the items and the user's state. Init
 * hands the selected group and focused id to each child and, after the open tween, may run one of
 * two tutorial hooks. Subclasses build a group's items in GetInvenDataList and cache them in
 * invenDataList with curGid, and the query methods here read that cache. UI events registered in
 * Awake handle group clicks, item focus and reward claims. A reward claim goes to the server and
 * refreshes every child once its result popup closes.
 */
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;

public abstract class PanelInvenBase : BasePanel
{
    [Space(10f)]
    [SerializeField]
    private UIButton btnClose;
    [Space(10f)]
    [SerializeField]
    private InvenGroupListBase invenGroupList;
    [SerializeField]
    private InvenGroupDetailListBase groupDetailList;
    [SerializeField]
    private InvenDetailInfoBase invenDetailInfo;
    [Space(10f)]
    [SerializeField]
    private CollectionLevelGuage collectionlevelGuage;

    /// <summary>
    /// Group whose items are cached in invenDataList; -1 until a group is loaded. The new-mark
    /// handler and the reward request use it as the current group.
    /// </summary>
    protected int curGid = -1;

    /// <summary>
    /// Items of group curGid, filled by a subclass in GetInvenDataList; the getters below read it
    /// without loading it.
    /// </summary>
    protected List<DataBase> invenDataList;

    /// <summary>
    /// Active character id captured by Init; subclass Close compares it with the current id to see
    /// if the selection changed while the panel was open.
    /// </summary>
    protected int oldCharacterPid = -1;

    /// <summary>
    /// Each listener added here is removed in OnDestroy with the same handler, so the pairs match.
    /// </summary>
    private void Awake()
    {
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_GROUP_BTN, OnClickGroupBtn);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_COLLECTION_REWARD_BTN, OnClickCollectionRewardBtn);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.FOCUS_GROUP_DETAIL_LIST_ITEM, OnFocusGroupDetailListItem);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_INVEN_CLOSE_BY_TUTORIAL, OnClick_InvenCloseByTutorial);
    }

    private void OnDestroy()
    {
        // The dispatcher can already be gone at teardown, leaving nothing to unregister.
        if (G.ED == null)
        {
            return;
        }

        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_GROUP_BTN, OnClickGroupBtn);
        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_COLLECTION_REWARD_BTN, OnClickCollectionRewardBtn);
        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.FOCUS_GROUP_DETAIL_LIST_ITEM, OnFocusGroupDetailListItem);
        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_INVEN_CLOSE_BY_TUTORIAL, OnClick_InvenCloseByTutorial);
    }

    protected override void InitPanel()
    {
        // The automatic open tween is off; Init calls StartTweenDelay itself once the children are
        // set up.
        autoStartTween = false;

        EventDelegate.Set(btnClose.onClick, Close);
        base.InitPanel();
    }

    /// <summary>
    /// Closes at once with no close tween; subclass overrides dispatch their change event and then
    /// call this.
    /// </summary>
    public override void Close()
    {
        DestroyWithoutTween();
    }

    /// <summary>
    /// The shorter overloads default the focused item to the current character id and the tutorial
    /// check to false.
    /// </summary>
    public void Init(int selectedGid)
    {
        Init(selectedGid, GetCurCharacterPID());
    }

    public void Init(int selectedGid, bool tutorialCheck)
    {
        Init(selectedGid, GetCurCharacterPID(), tutorialCheck);
    }

    public void Init(int selectedGid, int focusPid)
    {
        Init(selectedGid, focusPid, false);
    }

    public void Init(int selectedGid, int focusPid, bool tutorialCheck)
    {
        oldCharacterPid = GetCurCharacterPID();

        invenGroupList.Init(selectedGid);
        groupDetailList.Init(this, selectedGid, focusPid);
        invenDetailInfo.Init(this);

        if (collectionlevelGuage != null)
        {
            collectionlevelGuage.Init(this);
        }

        StartTweenDelay(() =>
        {
            return;
        });

        DoAfterTweenCompleted(() =>
        {
            // Focusing an item other than the current character runs CheckTutorial, and focusing
            // the current one runs CheckTutorialCollection. Example: current id 7 with focusPid 7
            // picks the collection tutorial.
            if (tutorialCheck)
            {
                if (focusPid != GetCurCharacterPID())
                {
                    CheckTutorial();
                }
                else
                {
                    CheckTutorialCollection();
                }
            }
        });
    }

    public virtual void CheckTutorial()
    { }

    public virtual void CheckTutorialCollection()
    { }

    public DataBase GetInvenData(int pid)
    {
        int index = invenDataList.FindIndex((e) => e.GetPID() == pid);

        return invenDataList[index];
    }

    /// <summary>
    /// SetCollectionLevelData writes the same level and max into every item, so the first item
    /// speaks for the whole group.
    /// </summary>
    public int GetCollectionLevel()
    {
        return invenDataList[0].collectionLevel;
    }

    public int GetCollectionMaxLevel()
    {
        return invenDataList[0].collectionMaxLevel;
    }

    public int GetCollectionCondition()
    {
        return invenDataList[0].GetCollectionInfo().cond;
    }

    protected void SetCollectionLevelData()
    {
        // Level is the number of owned items and max is the group size, copied into each item.
        // Example: 5 items with 3 owned gives level 3 of 5.
        int curCount = invenDataList.FindAll((e) => e.has == true).Count;
        int maxCount = invenDataList.Count;

        for (int i = 0; i < invenDataList.Count; i++)
        {
            invenDataList[i].collectionLevel = curCount;
            invenDataList[i].collectionMaxLevel = maxCount;
        }
    }

    /// <summary>
    /// Complete when an owned item is flagged as the reward; otherwise Possible once the owned
    /// count reaches the group condition, else Impossible. Example: condition 4 with 3 owned is
    /// Impossible, with 4 owned Possible.
    /// </summary>
    public RewardState GetRewardState()
    {
        int rewardIndex = invenDataList.FindIndex((e) => e.IsReward() == true && e.has == true);

        if (rewardIndex is not -1)
        {
            return RewardState.Complete;
        }

        RewardState state;

        if (GetCollectionCondition() <= GetCollectionLevel())
        {
            state = RewardState.Possible;
        }
        else
        {
            state = RewardState.Impossible;
        }

        return state;
    }

    public DataBase GetRewardInvenData()
    {
        int index = invenDataList.FindIndex((e) => e.IsReward() == true);

        return invenDataList[index];
    }

    private void OnClickGroupBtn(EUIEvent e)
    {
        int gid = e.id;

        groupDetailList.SetWithFirstItemFocus(gid);

        if (collectionlevelGuage != null)
        {
            collectionlevelGuage.Set();
        }
    }

    private void OnClickCollectionRewardBtn(EUIEvent e)
    {
        ClaimCollectionRewards();
    }

    /// <summary>
    /// A focused item's new mark is cleared once: the stored key is removed, the cached flag reset
    /// and both lists redrawn. Items that are not new return early.
    /// </summary>
    private void OnFocusGroupDetailListItem(EUIEvent e)
    {
        int pid = e.id;

        var invenData = GetInvenData(pid);

        if (invenData.isNew == false)
        {
            return;
        }

        RemoveNew(pid);

        invenData.isNew = false;

        groupDetailList.UpdateNewMark();

        var invenGroupListItemData = invenGroupList.GetData(curGid);

        if (invenGroupListItemData.hasNew == true)
        {
            invenGroupListItemData.hasNew = false;
        }

        invenGroupList.UpdateNewMark();
    }

    private void OnClick_InvenCloseByTutorial(EUIEvent e)
    {
        Close();
    }

    /// <summary>
    /// The loading popup stays up until one of the two callbacks below removes it.
    /// </summary>
    private void ClaimCollectionRewards()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        DRequestParam param = GetCollectionRewardParam();

        GSApi.impl.ClaimCollectionRewards(param, ClaimCollectionRewards_OnComplete, ClaimCollectionRewards_OnError);
    }

    private void ClaimCollectionRewards_OnError(TYPE_ERROR_MSG type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);

        Close();
    }

    /// <summary>
    /// The reward popup opens first; local data changes only when that popup closes.
    /// </summary>
    private void ClaimCollectionRewards_OnComplete(Dictionary<string, object> json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);

        var invenRewardData = GetRewardInvenData();
        int pid = invenRewardData.GetPID();

        DReward reward = new DReward(invenRewardData.GetRewardType(), pid, 1);
        var panel = PopupControl.OpenPopup(TYPE_POPUP.invenReward) as PanelInvenReward;
        panel.Init(reward);
        panel.OnClosePanel = () =>
        {
            // Marks the reward item owned and recounts levels, then copies the new level to the
            // group entry so the group list shows it.
            invenRewardData.has = true;
            SetCollectionLevelData();

            var data = invenGroupList.GetData(curGid);
            data.level = invenRewardData.collectionLevel;
            data.maxLevel = invenRewardData.collectionMaxLevel;

            invenGroupList.UpdateAmount();
            groupDetailList.SetWithRewardItemFocus(curGid);

            if (collectionlevelGuage != null)
            {
                collectionlevelGuage.Set();
            }

            G.DispatchEvent(EventCreator.CompleteInvenReward(pid));
        };
    }

    public abstract List<DataBase> GetInvenDataList(int gid);

    protected abstract int GetCurCharacterPID();

    protected abstract void RemoveNew(int pid);

    protected abstract DRequestParam GetCollectionRewardParam();

    /// <summary>
    /// Claim state of the current group's collection reward, as computed by GetRewardState.
    /// </summary>
    public enum RewardState
    {
        Impossible,
        Possible,
        Complete
    }

    /// <summary>
    /// One inventory item: ownership and new flags plus the group's collection level and max, which
    /// stay -1 until SetCollectionLevelData runs.
    /// </summary>
    public abstract class DataBase
    {
        public bool has;
        public bool isNew;
        public int collectionLevel = -1;
        public int collectionMaxLevel = -1;

        public abstract int GetPID();
        public abstract int GetMID();
        public abstract int GetGID();
        public abstract int GetGrade();
        public abstract string GetName();
        public abstract string GetDetailInfo();
        public abstract string GetDescGet();
        public abstract RowCollection GetCollectionInfo();
        public abstract RowCollectionSkill GetCollectionSkillInfo();
        public abstract bool IsPlaying();
        public abstract bool IsReward();
        public abstract TYPE_REWARD GetRewardType();

        /// <summary>
        /// Empty by default for item types that have no unique skill.
        /// </summary>
        public virtual string GetUniqueSkillDesc()
        {
            return string.Empty;
        }

        public virtual string GetUniqueSkillIconName()
        {
            return string.Empty;
        }

        public int GetCollectionCondition()
        {
            return GetCollectionInfo().cond;
        }
    }
}
