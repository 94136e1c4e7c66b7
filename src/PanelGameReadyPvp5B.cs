/*
 * Race-5 ready screen for one league. SetLeague stores the league id and shows that league's
 * trophy, name and trophy tween. leagueId stays 1 when SetLeague is never called. The panel uses
 * the race battery type and race battery popup, and unlike the race-2 panel it keeps the base
 * battery check. The ready call sends no parameters. The start call sends the league and the
 * booster selection. Its reply refreshes race data from "rac", flags league play and initialises
 * the game. StartGame records the rank point and loads the game scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelGameReadyPvp5B : PanelGameReadyBase
{
    [SerializeField] UILabel lblStageGoal;
    [SerializeField] UILabel lblTitle;
    [SerializeField] UISprite imgTrophy;
    [SerializeField] TweenScale tweenTrophy;

    /// <summary>
    /// Sent with the start request. It defaults to 1.
    /// </summary>
    int leagueId = 1;

    public void SetLeague(int leagueId)
    {
        this.leagueId = leagueId;

        // The league row supplies the trophy sprite name and the title text.
        RowRaceLeague info = Singleton<TableRaceLeague>.instance.GetInfo(leagueId);

        NGUITools.SetActive(imgTrophy.gameObject, true);
        imgTrophy.spriteName = info.icon;
        // The trophy tween restarts each time a league is set.
        tweenTrophy.ResetToBeginning();
        tweenTrophy.PlayForward();
        lblTitle.text = info.name;
    }

    protected override void InitPanel()
    {
        base.InitPanel();

        lblStageGoal.gameObject.SetActive(true);
        // Shows G.LOBBY_RAC.score as it is at setup.
        lblStageGoal.text = string.Format("{0}", G.LOBBY_RAC.score);

    }

    protected override void OnShow()
    {
        // Dispatched through G after LazyStart, as in the race-2 panel.
        G.DispatchEvent<EUIEvent>(EventCreator.OpenRaceReadyPopup());
    }

    protected override void InitGameMode()
    {
        Game.gameMode = TYPE_GAME_MODE.race;
    }

    protected override void InitBatteryPopupType()
    {
        this.batteryPopupType = TYPE_POPUP.batteryRace;
    }

    protected override TYPE_BATTERY GetBatteryType()
    {
        // Read by the base InitBattery during setup.
        return TYPE_BATTERY.race;
    }

    protected override void RequestGameReady()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        // PrepareRace5Mode takes no parameters.
        GSApi.impl.PrepareRace5Mode(RequestGameReady_Completed, RequestGameReady_Failed);
    }

    protected override void HandleRequestGameReady(Dictionary<string, object> json)
    {
        base.HandleRequestGameReady(json);

        InitBooster();

		// The guide opens after the booster is set up.
		TG.OpenFlowTutorial(TG.TUTO_FLOW.guideRaceReadyStart);
	}

    protected override void RequestGameStart()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        // The purchase is tracked under "RAC5" before the request is sent.
        if (booster != null)
            booster.TrackBuy("RAC5");

        DRequestParam param = new DRequestParam();
        // The league chosen by SetLeague, or 1.
        param.Add("league", leagueId);
        param.Add("boost", booster == null ? "000" : booster.GetBoosterInfoForServer());

        GSApi.impl.StartRace5Mode(param, RequestGameStart_Completed, RequestGameStart_Failed);
    }

    protected override void HandleRequestGameStart(Dictionary<string, object> json)
    {
        G.LOBBY_RAC.UpdateByJson(json["rac"] as Dictionary<string, object>);

        // leaguePlay is set before the game data is initialised.
        UserStorage.Game.leaguePlay = true;
        Game.InitData(G.LOBBY_RAC.stage.map, G.LOBBY_RAC.stage.heart, json);
    }

    protected override void StartGame()
    {
        // The current race score is saved before the scene change.
        G.ME.rankPointBeforeRace = G.ME.racScore;

        Game.gameMode = TYPE_GAME_MODE.race;
        SceneChanger.ChangeToGameLoading();
    }
}
