/*
 * Race ranking panel with three tabs: the player's race records, the global ranking and the rank
 * rewards. Each tab's list is built the first time its tab is clicked, through a per-tab
 * initializer. A tab is marked done only when its list reports success, and any failure closes the
 * panel. The global list's request broadcasts the total user count, which is kept for the reward
 * tab, and a coroutine refreshes the reset countdown every second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class PanelRaceRank : BasePanel
{
    [SerializeField] private UIButton btnClose;
    [SerializeField] private UILabel lblReset;
    [SerializeField] private TabView tabView;

    [SerializeField] private MyRaceRecordList   myRaceRecordList;
    [SerializeField] private GlobalRaceRankList globalRaceRankList;
    [SerializeField] private RankRewardList     rankRewardList;

    /// <summary>
    /// Indexed by TabType to match the tab indexes passed to OnClick_Tab, so the order must stay
    /// MyRaceRecord, GlobalRaceRank, RankReward.
    /// </summary>
    private List<System.Action> tabInitializerList;
    private List<bool>          tabInitCheckList;
    /// <summary>
    /// Stays 0 until the global ranking's count event arrives, so opening the reward tab before
    /// then builds it with 0.
    /// </summary>
    private int totalRaceUserCount;

    enum TabType
    {
        MyRaceRecord,
        GlobalRaceRank,
        RankReward,
        Count
    }

    public override void Close()
    {
        DestroyWithTween();
    }

    protected override void InitPanel()
    {
        autoStartTween = false;

        EventDelegate.Set(btnClose.onClick, OnClick_Close);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.RECEIVE_TOTAL_RACE_USER_COUNT_FROM_SERVER, OnReceiveTotalRaceUserCountFromServer);
        InitTabInitializer();
        InitTabInitCheckList();
        StartCoroutine(UpdateRemainTime());

        base.InitPanel();
    }

    private void Start()
    {
        StartCoroutine(DoDelay());
    }

    private void OnDestroy()
    {
        // The null check skips unsubscribing once G.ED is no longer set.
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.RECEIVE_TOTAL_RACE_USER_COUNT_FROM_SERVER, OnReceiveTotalRaceUserCountFromServer);
        }
    }

    private IEnumerator DoDelay()
    {
        // After one frame and then the tween delay, the tab handler is attached and tab 1, the
        // global ranking, is opened first.
        yield return null;
        StartTweenDelay(() => {
            tabView.onClickTab = OnClick_Tab;
            tabView.Click_Tab(1);
        });
    }

    private void InitTabInitializer()
    {
        tabInitializerList = new List<System.Action>();
        tabInitializerList.Add(() => { myRaceRecordList.Init(this, OnInit_MyRaceRecordList); });
        tabInitializerList.Add(() =>
        {
            globalRaceRankList.Init(OnInit_GlobalRaceRankList);
        });
        tabInitializerList.Add(() =>
        {
            rankRewardList.Init(totalRaceUserCount);
            // The reward list sends no request, so it is reported as successful right after its
            // Init.
            OnInit_RankRewardList(true);
        });
    }

    private void InitTabInitCheckList()
    {
        tabInitCheckList = new List<bool>();
        for (int i = 0; i < (int)(TabType.Count); ++i) { tabInitCheckList.Add(false); }
    }

    private void OnClick_Close()
    {
        Close();
    }

    private void OnClick_Tab(int _tabIndex)
    {
        // Built tabs are skipped. A tab still waiting for its result is not yet marked, so
        // clicking it again runs its initializer again.
        if (tabInitCheckList[_tabIndex] == true) { return; }

        tabInitializerList[_tabIndex]();
    }

    private void OnInit_MyRaceRecordList(bool _success)
    {
        OnInit(_success, TabType.MyRaceRecord);
    }

    private void OnInit_GlobalRaceRankList(bool _success)
    {
        OnInit(_success, TabType.GlobalRaceRank);
    }

    private void OnInit_RankRewardList(bool _success)
    {
        OnInit(_success, TabType.RankReward);
    }

    private void OnInit(bool _success, TabType _tabType)
    {
        // A single failed tab closes the whole panel.
        if (_success) { tabInitCheckList[(int)(_tabType)] = true; }
        else          { Close(); }
    }

    private void OnReceiveTotalRaceUserCountFromServer(EUIEvent _e)
    {
        totalRaceUserCount = _e.num;
    }

    private IEnumerator UpdateRemainTime()
    {
        // The loop ends only when the panel's GameObject is destroyed, which stops its coroutines.
        while (true)
        {
            lblReset.text = TimeUtil.ConvertTimeDetail(G.LOBBY_RAC.remainTime);
            yield return new WaitForSeconds(1.0f);
        }
    }
}
