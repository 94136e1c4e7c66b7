/*
 * Ready screen for crazy mode. It fills in the mode, battery type and battery popup. It also makes
 * the two server calls, both keyed by G.LOBBY_CRA.id. The ready reply refreshes the crazy stage,
 * sets up the booster and opens a guide tutorial. The start call sends the booster selection, and
 * its reply refreshes the stage again and feeds the stage's map and heart into Game.InitData.
 * StartGame sets the mode and loads the game scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelGameReadyCrazy : PanelGameReadyBase
{
    [SerializeField] UILabel lblStageNum;
    [SerializeField] ProgressState_Crazy progressState;

    protected override void InitPanel()
    {
        // The base setup runs first and sends the ready request. These labels show the current
        // G.LOBBY_CRA values until the reply refreshes them.
        base.InitPanel();

		lblStageNum.text = G.LOBBY_CRA.name;

		progressState.Init(G.LOBBY_CRA.stageToClear);
	}

    protected override void InitGameMode()
    {
        Game.gameMode = TYPE_GAME_MODE.crazy;
    }

    protected override void InitBatteryPopupType()
    {
        this.batteryPopupType = TYPE_POPUP.batteryCrazy;
    }

    protected override TYPE_BATTERY GetBatteryType()
    {
        return TYPE_BATTERY.crazy;
    }

    protected override void RequestGameReady()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        DRequestParam param = new DRequestParam();
        param.Add("crazy", G.LOBBY_CRA.id);
        GSApi.impl.PrepareCrazyMode(param, RequestGameReady_Completed, RequestGameReady_Failed);
    }

    protected override void HandleRequestGameReady(Dictionary<string, object> json)
    {
        base.HandleRequestGameReady(json);

        // The reply must contain "stage". It is applied before InitBooster so the booster sees the
        // updated stage.
        G.LOBBY_CRA.UpdateByJson(json["stage"] as Dictionary<string, object>);

		InitBooster();

		TG.OpenFlowTutorial(TG.TUTO_FLOW.guideCrazyReadyStart);
    }

    protected override void RequestGameStart()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        // The purchase is tracked under "CRA" before the request is sent.
        if (booster != null)
            booster.TrackBuy("CRA");

        DRequestParam param = new DRequestParam();
        param.Add("crazy", G.LOBBY_CRA.id);
        // "000" is sent when the panel has no booster.
        param.Add("boost", booster == null ? "000" : booster.GetBoosterInfoForServer());
        
        GSApi.impl.StartCrazyMode(param, RequestGameStart_Completed, RequestGameStart_Failed);
    }

	protected override void HandleRequestGameStart(Dictionary<string, object> json)
	{
		G.LOBBY_CRA.UpdateByJson(json["stage"] as Dictionary<string, object>);

        // Uses the stage just refreshed from this reply.
        Game.InitData(G.LOBBY_CRA.stage.map, G.LOBBY_CRA.stage.heart, json);
    }

    protected override void StartGame()
    {
        // Set again right before the scene change, as InitGameMode did at setup.
        Game.gameMode = TYPE_GAME_MODE.crazy;
        SceneChanger.ChangeToGameLoading();
    }
}
