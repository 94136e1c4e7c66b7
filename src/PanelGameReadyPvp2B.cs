/*
 * Race-2 ready screen built on the shared ready base. Init stores the race type and rtid that
 * RequestGameStart sends, so it must be called before start is pressed. CheckBattery always
 * returns true, so the battery popup is never opened here, and the battery type stays the base's
 * normal type. The start reply refreshes race lobby data from "rac", flags league play and
 * initialises the game. StartGame then records the rank point and loads the scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelGameReadyPvp2B : PanelGameReadyBase
{
    [SerializeField] UILabel lblStageGoal;
    [SerializeField] TweenScale tweenVS;

    /// <summary>
    /// Stored by Init and sent with the start request.
    /// </summary>
    TYPE_PVP pvpType;
    string rtid;

    public void Init(TYPE_PVP pvpType, string rtid)
    {
        this.pvpType = pvpType;
        this.rtid = rtid;
    }

    protected override void InitPanel()
    {
        // The base setup and ready request run before the score label and VS tween are set.
        base.InitPanel();

        InitRacePoint();

        // The VS tween restarts from the beginning on each setup.
        tweenVS.ResetToBeginning();
        tweenVS.PlayForward();
    }

    protected override void OnShow()
    {
        // Dispatched through G rather than G.ED, after LazyStart.
        G.DispatchEvent<EUIEvent>(EventCreator.OpenRaceReadyPopup());
    }

    /// <summary>
    /// Left empty. StartGame sets the race mode instead.
    /// </summary>
    protected override void InitGameMode()
    {
    }

    protected override void InitBatteryPopupType()
    {
        this.batteryPopupType = TYPE_POPUP.batteryRace;
    }

    protected override bool CheckBattery()
    {
        // Skips the base battery count, so PrepareStartGame always continues to the animation and
        // request.
        return true;
    }

    void InitRacePoint()
    {
        NGUITools.SetActive(lblStageGoal.gameObject, true);
        lblStageGoal.text = string.Format("{0}", G.LOBBY_RAC.score);
    }

    protected override void RequestGameReady()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        // The ready request sends no parameters.
        GSApi.impl.PrepareRace2Mode(RequestGameReady_Completed, RequestGameReady_Failed);
    }

    protected override void HandleRequestGameReady(Dictionary<string, object> json)
    {
        base.HandleRequestGameReady(json);

        InitBooster();
    }

    protected override void RequestGameStart()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        if (booster != null)
            booster.TrackBuy("RAC2");

        DRequestParam param = new DRequestParam();
        // The race type enum is sent as its int value.
        param.Add("raceType", (int)pvpType);
        param.Add("rtid", rtid);
        param.Add("boost", booster == null ? "000" : booster.GetBoosterInfoForServer());

        GSApi.impl.StartRace2Mode(param, RequestGameStart_Completed, RequestGameStart_Failed);
    }

    protected override void HandleRequestGameStart(Dictionary<string, object> json)
    {
        // The start reply must contain "rac". Its stage supplies the map and heart.
        G.LOBBY_RAC.UpdateByJson(json["rac"] as Dictionary<string, object>);

        UserStorage.Game.leaguePlay = true;
        Game.InitData(G.LOBBY_RAC.stage.map, G.LOBBY_RAC.stage.heart, json);
    }

    protected override void StartGame()
    {
        // The score is saved before the game starts, under rankPointBeforeRace.
        G.ME.rankPointBeforeRace = G.ME.racScore;

        Game.gameMode = TYPE_GAME_MODE.race;
        SceneChanger.ChangeToGameLoading();
    }
}
