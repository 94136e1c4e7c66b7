/*
 * Shows the league-restart popup in one of two layouts, chosen by G.leagueRewardOpen, and forwards
 * its two buttons to callbacks supplied by Init. The tween is started by hand in Init. Once it
 * finishes, the current lobby week and an open flag are stored in UserStorage. Both button
 * handlers close the panel before invoking their callback.
 */
using System;
using UnityEngine;

public class PanelLeagueRestartInfo : BasePanel
{
    /// <summary>
    /// No-op defaults let the handlers run before Init assigns real callbacks.
    /// </summary>
    private Action onClick_PlayRace = delegate () { };
    private Action onClick_Close = delegate () { };

    #region Serialize Variable
    [SerializeField]
    private GameObject noRewardMode;
    [SerializeField]
    private UIButton btnGoToPlayRaceNoReward;
    [SerializeField]
    private GameObject rewardMode;

    [SerializeField]
    private UIButton btnClose;
    #endregion

    #region Public Method
    public override void Close()
	{
        DestroyWithTween();
    }

    public void Init(Action _onClick_PlayRace, Action _onClick_Close)
    {
        if (G.leagueRewardOpen)
        {
            InitMode_Reward();
        }
        else
        {
            InitMode_NoReward();
        }

        onClick_PlayRace = _onClick_PlayRace;
        onClick_Close = _onClick_Close;

        StartTweenDelay(
            delegate()
            {

            }
        );

        DoAfterTweenCompleted( () =>
        {
            // 이 팝업이 뿌려지면 항상 리세트가 완료 될테니 초기화
            UserStorage.Game.leagueRestartWeek = G.LOBBY_RAC.week;
            UserStorage.Game.leagueRestartOpen = true;
        } );
    }

    #endregion

    protected override void InitPanel()
    {
        // Cleared before base.InitPanel runs, because Init starts the tween explicitly through
        // StartTweenDelay.
        autoStartTween = false;
        base.InitPanel();

        EventDelegate.Set(btnClose.onClick, OnClick_Close);
        EventDelegate.Set(btnGoToPlayRaceNoReward.onClick, OnClick_GoToPlayRace);
    }

    #region HeLper Method
    private void InitMode_NoReward()
    {
        NGUITools.SetActive(noRewardMode, true);
        NGUITools.SetActive(rewardMode, false);
    }

    private void InitMode_Reward()
    {
        NGUITools.SetActive(noRewardMode, false);
        NGUITools.SetActive(rewardMode,  true);
    }

    private void OnClick_Close()
	{
        Close();
        onClick_Close();
    }

	private void OnClick_GoToPlayRace()
	{
        Close();
        onClick_PlayRace();
    }
    #endregion
}
