/*
 * Runs one crazy-mode stage. InitScene subscribes to game events and logs analytics, and
 * InitControls builds the managers, the player's car, the in-game UI and the loading popup,
 * optionally after preloading assets. When GAME_END fires with energy left, OnClear scores the run
 * and sends it through RequestCrazyClear, and a coroutine plays the finish effects and polls until
 * the reply arrives to open the clear panel. OnDead, also used for retry and exit, sends the run
 * through CrazyFailInfoRequest, whose reply opens the fail panel. Once either result panel has
 * opened, the track, car and UI are torn down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameModeCrazy : GameModeBase
{  
    private void Awake()
    {
        sceneType = TYPE_SCENE.GameCrazy;

        InitOnAwake(TYPE_GAME_MODE.crazy);
    }

    protected override void InitScene()
    {
        base.InitScene();

        // Only the GAME_END handler is defined in this class; the other three handlers are
        // inherited.
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.GAME_OVER, OnEvent_GameOver);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.BATTERY_REVIVE, OnEvent_BatteryRevive);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.REVIVE, OnEvent_Revive);      
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.GAME_END, OnEvent_GameEnd);

        // Lets the mode tear down the stage once a clear or fail panel has fully opened.
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.END_OPENING_WHOLE_POPUP, OnEndOpeningWholePopup);

        InitGameScene();

        AnalyticService.impl.TrackCrazyPlaying(G.LOBBY_CRA.id, G.LOBBY_CRA.stageToClear);
        AnalyticService.impl.TrackUse("KEY_2", 1, G.stageId.ToString());
        // Tags each booster use with the lobby id and stage, e.g. id 3 and stageToClear 2 give
        // "CRA_3_2".
        string source = string.Format("CRA_{0}_{1}", G.LOBBY_CRA.id, G.LOBBY_CRA.stageToClear);
        if(Game.useBooster1)
        {
            AnalyticService.impl.TrackUse("BOOSTER_1", 1, source);
        }
        if(Game.useBooster2)
        {
            AnalyticService.impl.TrackUse("BOOSTER_2", 1, source);
        }
        if(Game.useBooster3)
        {
            AnalyticService.impl.TrackUse("BOOSTER_3", 1, source);
        }

        //튜토리얼에서 이미 만들었다면 아이디를 리셋 시켜준다.
        SingletonMB2<InGameTutorialControl>.instance.ResetId();
    }

    protected override void InitControls()
    {
        base.InitControls();

        mgrScore = new ScoreManager(this);
        mgrScore.Init();

        mgrMission = new MissionManager(this);
        mgrMission.Init();

        // The car prefab comes from the asset bundle for the player's car model and is placed at
        // the track's start sign with no rotation.
        GameObject _go = ResourceAssetService.CreateGameObject(null, 
            PrefabUtil.GetCarModel(G.ME.car.mid, TYPE_CP_MODEL.actor),
            AssetBundleSettings.instance.GetCarBundleName(G.ME.car.mid));
        _go.transform.position = mgrTrack.startSignTransform.position;
        _go.transform.rotation = Quaternion.identity;
        _go.name = "Car";
        ctlCar = _go.GetComponent<CarActor>();
        ctlCar.Init(this, mgrTrack.startSignTransform, G.ME);  

        ctlBaseUI = PopupControl.OpenPopup(TYPE_POPUP.gameUiCrazy, GameObject.Find("_GamePlayUI")) as PanelGameUiBase;
        ctlBaseUI.Init(this);
        (ctlBaseUI as PanelGameUiCrazy).LazyInit(ctlCar.ctlParam.energy.remains, ctlCar.ctlParam.setting.energyMax);
        ctlBaseUI.btnSkill.Init(this, ctlCar.mgrAbility.activeAbility);


        ctlCar.CreateRoadPathManager(roadPath);

        // With preloading on, the loading popup opens only when the preloader calls back;
        // otherwise it opens at once.
        if (UserStorage.Setting.preload)
        {
            ResourcePreLoader.Get().Load(GetPreloadingTarget(), InitControls_OpenLoading);
        }
        else
        {
            InitControls_OpenLoading();
        }
    }

    /// <summary>
    /// The crazy loading popup closes itself after a delay and then calls InitControls_End;
    /// meanwhile the stage is marked loaded and the general loading popup is closed.
    /// </summary>
    private void InitControls_OpenLoading()
    {
        ctlStageLoading = PopupControl.OpenPopup(TYPE_POPUP.gameLoadingCrazy, GameObject.Find("_GamePlayUI")) as PanelGameLoadingBase;
        ctlStageLoading.OnClosePanel = InitControls_End;
        ctlStageLoading.CloseAfterForSeconds();

        SetStageLoadCompleted();
        PopupControl.CloseLoadingPopup();
    }

    /// <summary>
    /// Returns false while the car is missing or still loading, so the caller can try again; once
    /// started, further calls just return true.
    /// </summary>
    protected override bool StartGame()
    {
        if (isStarted)
            return true;

        if (ctlCar == null || ctlCar.isLoaded == false)
            return false;
        
        ctlCar.StartRace(roadPath, Game.gameMode);
        mgrTrack.StartRace();
        isStarted = true;
        return true;
    }

    /// <summary>
    /// The car is stopped as finished, but the run counts as a clear only with energy above zero,
    /// e.g. 0 energy left gives no clear here.
    /// </summary>
    private void OnEvent_GameEnd(EGameEvent e)
    {
        ctlCar.OnGameOver(true);
        if (ctlCar.ctlParam.energy.remains > 0)
            OnClear();
    }

    /// <summary>
    /// Ends a cleared run: locks controls, plays the clear animation, fills and logs the result,
    /// then sends it and starts the finish sequence.
    /// </summary>
    protected override void OnClear()
    {
        base.OnClear();

        G.DispatchEvent(EventCreator.InGameClear());
        Game.isReady = false;
        isClear = true;
        ctlBaseUI.ToggleCarControls(false);
        ctlCar.bodyAnim.ForcePlay(TYPE_CAR_BODY_EXTRA_ANIM.Clear, false);

        // 골인
        FinalGameScore finalScore = ctlCar.ctlParam.CalcFinalScore(mgrScore.score, mgrLap.bonusScore, mgrTrack.greatSigns.Count);
        // The result is filled from the final score, lap time, coins and remaining hearts before
        // the log is added and the run is sent.
        Game.result.Init(finalScore, mgrLap.time, mgrScore.coin, ctlCar.ctlParam.GetRemainHeartNum());
        Game.result.AppendActionLog(ctlCar.ctlLogger.Save(true, G.stageId.ToString()));
        // logCount joins the logger's count and the best combo with a comma, e.g. "57,12".
        Game.result.logCount = ctlCar.ctlLogger.GetCountEx() + "," + Game.result.comboMax.ToString();

        if (ctlCar.ghostRec != null && ctlCar.ghostRec.isAvailable)
        {
            ctlCar.ghostRec.ClearData();
        }

        AnalyticService.impl.TrackCrazyClear(G.LOBBY_CRA.id, G.LOBBY_CRA.stageToClear, true, Game.result.score, Mathf.FloorToInt(Game.result.time*1000));
        // The request runs in the background; StartClearGFX waits for its response.
        RequestCrazyClear.RequestInfo();
        StartCoroutine(StartClearGFX());
    }

    /// <summary>
    /// Detaches the camera, shows the clear effect and fanfare, waits 0.3 s before the end-door
    /// animation and 1.5 s more, stops any screen recording with the run's details, then checks
    /// every frame for the server reply.
    /// </summary>
    private IEnumerator StartClearGFX()
    {
        ctlCamera.SetFollowTarget(null, TYPE_CAMERA_TARGET.actor);

        var panel = PopupControl.OpenPopup(TYPE_POPUP.gameClearShow) as PanelGameClearShow;
        panel.Init(perfectClearChecker.IsPerfectClear());

        SingletonMB<SoundManager>.instance.FadeOutBgm();
        G.ED.DispatchEvent(EventCreator.FireSignResultFanfare());
        yield return new WaitForSeconds(0.3f);

        mgrTrack.endDoor.PlayAnimation_Slot();
        yield return new WaitForSeconds(1.5f);

        if (RecordService.impl.IsRecordStarted())
        {
            RecordService.impl.Stop(new Dictionary<string, object>()
            {   
                { "status", "CLEAR" },
                { "crazy", string.Format("{0}-{1}", G.LOBBY_CRA.id, G.LOBBY_CRA.stageToClear) },
                { "stage", G.LOBBY_CRA.stage.id },
                { "score", Game.result.score },
                { "combo", Game.result.comboMax },
                { "time", Game.result.time },
            });
        }

        while (true)
        {
            yield return new WaitForEndOfFrame();

            // response is reset to null when the request is sent, so an earlier run's reply cannot
            // open the panel early.
            if (RequestCrazyClear.response != null)
            {
                PanelGameClearCrazy _panel = InGamePanelControl.OpenPanel(TYPE_POPUP.gameClearCrazy) as PanelGameClearCrazy;
                _panel.Init(RequestCrazyClear.response);
                break;
            }
        }
    }

    /// <summary>
    /// Ends a failed run; also reached through retry and exit from the pause menu.
    /// </summary>
    protected override void OnDead()
    {
        base.OnDead();
        
        // The lobby data is marked as failed for this stage before the result is sent.
        DCrazyLobby.IsCrazyFailed = true;
        DCrazyLobby.FailedCrazyID = G.LOBBY_CRA.stage.id;
        
        Game.isReady = false;
        isClear = false;
        ctlBaseUI.ToggleCarControls(false);

        // 실패
        FinalGameScore finalScore = ctlCar.ctlParam.CalcFinalScore(mgrScore.score, mgrLap.bonusScore, mgrTrack.greatSigns.Count);
        Game.result.Init(finalScore, mgrLap.time, mgrScore.coin, ctlCar.ctlParam.GetRemainHeartNum());

        Game.result.AppendActionLog(ctlCar.ctlLogger.Save(false, G.stageId.ToString())); 
        Game.result.logCount = ctlCar.ctlLogger.GetCountEx() + "," + Game.result.comboMax.ToString();

        if (ctlCar.ghostRec != null && ctlCar.ghostRec.isAvailable)
        {
            ctlCar.ghostRec.ClearData();
        }

        AnalyticService.impl.TrackCrazyClear(G.LOBBY_CRA.id, G.LOBBY_CRA.stageToClear, false, Game.result.score, Mathf.FloorToInt(Game.result.time * 1000));

        if (RecordService.impl.IsRecordStarted())
        {
            RecordService.impl.Stop(new Dictionary<string, object>()
            {   
                { "status", "FAIL" },
                { "crazy", string.Format("{0}-{1}", G.LOBBY_CRA.id, G.LOBBY_CRA.stageToClear) },
                { "stage", G.LOBBY_CRA.stage.id },
                { "score", Game.result.score },
                { "combo", Game.result.comboMax },
                { "time", Game.result.time },
            });
        }

        // The fail panel opens only from the success callback; on error CrazyFailInfoRequest sends
        // the player back to the lobby.
        CrazyFailInfoRequest.Request(OnSuccess_CrazyFailInfoRequest);
    }

    /// <summary>
    /// Hides the mini loading popup that CrazyFailInfoRequest showed and opens the fail panel with
    /// the server reply.
    /// </summary>
    private void OnSuccess_CrazyFailInfoRequest(Dictionary<string, object> _json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);

        PanelGameFailCrazy _panel = 
            InGamePanelControl.OpenPanel(TYPE_POPUP.gameFailCrazy) as PanelGameFailCrazy;
        _panel.Init(_json);
    }

    /// <summary>
    /// Only the clear and fail panels trigger teardown: tweens are cleared, then the UI, track and
    /// car are destroyed; other popups are ignored.
    /// </summary>
    private void OnEndOpeningWholePopup(EUIEvent e)
    {
        switch (e.popupType)
        {
            case TYPE_POPUP.gameClearCrazy:
            case TYPE_POPUP.gameFailCrazy:
                WELVANIXTween.Clear();
                ctlBaseUI.DestroyWithoutTween();
                mgrTrack.DestroyTrack();
                ctlCar.Destroy();
                break;
        }
    }
    
    /// <summary>
    /// Retry and exit both end the run as a failure, so the result is reported before leaving.
    /// </summary>
    protected override void OnClick_RetryInPausePanel(EUIEvent e)
    {
        OnDead();
    }

    protected override void OnClick_ExitInGame(EUIEvent e)
    {
        OnDead();
    }
}
