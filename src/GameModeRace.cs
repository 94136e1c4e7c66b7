/*
 * Runs a race against recorded ghost opponents. InitScene registers event handlers and logs
 * analytics. InitControls builds the player car, the ghosts and the race UI, then opens the
 * loading popup, after an optional preload. StartGame launches ghosts, car and track once all are
 * loaded. Both endings meet in OnClear(bool): GAME_END with energy left is a clear, and OnDead is
 * a failure; it fills Game.result, reports analytics and sends the result to the server, whose
 * reply picks the clear or fail panel that triggers scene teardown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 경주모드
/// </summary>
public class GameModeRace : GameModeBase
{
    /// <summary>
    /// Added as a component in InitControls; it supplies ghost cars to the UI, gates StartGame,
    /// provides the finish count used for the player's rank and is destroyed with the scene.
    /// </summary>
    private GhostManager mgrGhost;

    private void Awake()
    {
        sceneType = TYPE_SCENE.GameRace;
        InitOnAwake(TYPE_GAME_MODE.race);
    }

    protected override void InitScene()
    {
        base.InitScene();

        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.GAME_OVER, OnEvent_GameOver);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.BATTERY_REVIVE, OnEvent_BatteryRevive);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.GAME_END, OnEvent_GameEnd);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.END_OPENING_WHOLE_POPUP, OnEndOpeningWholePopup);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.START_CLOSING_WHOLE_POPUP, OnStartClosingWholePopup);

        InitGameScene();

        string _type = string.Empty;
        // Five-player races log league and stage plus one KEY_3 use, other types log their race
        // type; _type becomes a label such as RAC5_<league>_<stage> or RAC2_<type>_<stage> that
        // tags each booster use below.
        if (G.LOBBY_RAC.stage.type == TYPE_PVP.vs5)
        {
            AnalyticService.impl.TrackRace5Playing(G.LOBBY_RAC.stage.leagueId, G.LOBBY_RAC.stage.id);

            AnalyticService.impl.TrackUse("KEY_3", 1, G.stageId.ToString());

            _type = string.Format("RAC5_{0}_{1}", G.LOBBY_RAC.stage.leagueId, G.LOBBY_RAC.stage.id);
        }
        else
        {
            AnalyticService.impl.TrackRace2Playing(G.LOBBY_RAC.stage.type, G.LOBBY_RAC.stage.id);

            _type = string.Format("RAC2_{0}_{1}", G.LOBBY_RAC.stage.type, G.LOBBY_RAC.stage.id);
        }

        if (Game.useBooster1) AnalyticService.impl.TrackUse("BOOSTER_1", 1, _type);
        if (Game.useBooster2) AnalyticService.impl.TrackUse("BOOSTER_2", 1, _type);
        if (Game.useBooster3) AnalyticService.impl.TrackUse("BOOSTER_3", 1, _type);

        SingletonMB2<InGameTutorialControl>.instance.ResetId();
    }

    protected override List<string> GetUnitBundles()
    {
        var _result = new List<string>();
        // Without a current user there is nothing to load, so an empty list is returned.
        if (G.ME == null)
        {
            return _result;
        }

        // The player's car and pet are added without a duplicate check, while each ghost bundle is
        // skipped if already listed, so two ghosts, or a ghost and the player, sharing a model
        // yield one entry.
        if (G.ME.car != null)
        {
            _result.Add(AssetBundleSettings.instance.GetCarBundleName(G.ME.car.mid));
        }
        if (G.ME.pet != null)
        {
            _result.Add(AssetBundleSettings.instance.GetPetBundleName(G.ME.pet.mid));
        }

        var _cnt = G.LOBBY_RAC.stage.ghostUsers.Count;
        for (int i = 0; i < _cnt; i++)
        {
            var _user = G.LOBBY_RAC.stage.ghostUsers[i];
            string _bundle = string.Empty;
            _bundle = AssetBundleSettings.instance.GetCarBundleName(_user.carMid);
            if (_result.IndexOf(_bundle) == -1)
            {
                _result.Add(_bundle);
            }
            _bundle = AssetBundleSettings.instance.GetPetBundleName(_user.petMid);
            if (_result.IndexOf(_bundle) == -1)
            {
                _result.Add(_bundle);
            }
        }
        return _result;
    }

    /// <summary>
    /// 게임에서 사용할 컨트롤을 초기화 한다.
    /// </summary>
    protected override void InitControls()
    {
        base.InitControls();

        // 점수 매니져 초기화.
        mgrScore = new ScoreManager(this);
        mgrScore.Init();

        // 미션 추가.
        mgrMission = new MissionManager(this);
        mgrMission.Init();

        // 자동카 생성.
        GameObject _carGameObject = ResourceAssetService.CreateGameObject(null, PrefabUtil.GetCarModel(G.ME.car.mid, TYPE_CP_MODEL.actor), AssetBundleSettings.instance.GetCarBundleName(G.ME.car.mid));
        _carGameObject.transform.position = mgrTrack.startSignTransform.position;
        _carGameObject.transform.rotation = Quaternion.identity;
        _carGameObject.name = "Car";
        ctlCar = _carGameObject.GetComponent<CarActor>();
        ctlCar.Init(this, mgrTrack.startSignTransform, G.ME);

        // The ghost manager must exist before the race UI opens because the UI takes its userCars,
        // and the UI's LazyInit reads the car's current and maximum energy, so the car is created
        // first.
        mgrGhost = gameObject.AddComponent<GhostManager>();
        mgrGhost.Init(this, roadPath);

        // 기본 UI
        ctlBaseUI = PopupControl.OpenPopup(TYPE_POPUP.gameUiRace, GameObject.Find("_GamePlayUI")) as PanelGameUiBase;
        (ctlBaseUI as PanelGameUiRace).Init(this, mgrGhost.userCars);
        (ctlBaseUI as PanelGameUiRace).LazyInit(ctlCar.ctlParam.energy.remains, ctlCar.ctlParam.setting.energyMax);

        ctlBaseUI.btnSkill.Init(this, ctlCar.mgrAbility.activeAbility);

        ctlCar.CreateRoadPathManager(roadPath);
        mgrGhost.CreateRoadPathManager(roadPath);

        // With preloading on, the loading popup opens only after ResourcePreLoader finishes the
        // preload targets; otherwise it opens at once.
        if (UserStorage.Setting.preload)
        {
            ResourcePreLoader.Get().Load(GetPreloadingTarget(), InitControls_OpenLoading);
        }
        else
        {
            InitControls_OpenLoading();
        }
    }

    private void InitControls_OpenLoading()
    {
        // The loading popup variant follows the race type, and closing it invokes
        // InitControls_End.
        ctlStageLoading = PopupControl.OpenPopup(G.LOBBY_RAC.stage.type == TYPE_PVP.vs5 ? TYPE_POPUP.gameLoadingRace5 : TYPE_POPUP.gameLoadingRace2, GameObject.Find("_GamePlayUI")) as PanelGameLoadingBase;
        ctlStageLoading.OnClosePanel = InitControls_End;
        SetStageLoadCompleted();
    }

    /// <summary>
    /// 게임을 시작시킨다.
    /// </summary>
    protected override bool StartGame()
    {
        if (isStarted)
        {
            // 이미 시작되었다.
            return true;
        }

        // Returns false until both the player car and the ghost manager report loaded, so the race
        // stays unstarted until a later call; once started, repeat calls return true without
        // relaunching.
        if (ctlCar == null || ctlCar.isLoaded == false)
        {
            return false;
        }

        if (mgrGhost.isLoaded == false)
        {
            return false;
        }

        // 고스트를 시작시킨다.
        mgrGhost.StartRace(roadPath, Game.gameMode);

        // 자동자의 레이스 로직을 시작시킨다.
        ctlCar.StartRace(roadPath, Game.gameMode);

        // 표지판의 레이스 로직을 시작시킨다.
        mgrTrack.StartRace();
        // Set only after ghosts, car and track have all been started, in that order.
        isStarted = true;
        return true;
    }

    private void OnEvent_GameEnd(EGameEvent e)
    {
        ctlCar.OnGameOver(true);

        // 자동차가 사망하지 않았다면 클리어 처리. 사망하면 실패 처리.
        if (ctlCar.ctlParam.energy.remains > 0)
        {
            OnClear(true);
        }
    }

    /// <summary>
    /// Shared end-of-race path; _isClear is true from OnEvent_GameEnd and false from OnDead.
    /// </summary>
    private void OnClear(bool _isClear)
    {
        if (_isClear)
        {
            // 게임매니저 클리어 프코세스 실행.
            OnClear();
        }

        // 게임이 끝났으니 게임중지 상태로 변경한다.
        Game.isReady = false;
        isClear = _isClear;

        // 게임속 버튼을 모두 숨긴다.
        ctlBaseUI.ToggleCarControls(false);

        // 게임 결과 객체에 정보 입력.
        FinalGameScore _finalScore = ctlCar.ctlParam.CalcFinalScore(mgrScore.score, mgrLap.bonusScore, mgrTrack.greatSigns.Count);
        // The final score combines the score manager total, the lap bonus and the number of great
        // signs; the result also keeps lap time, coins and remaining hearts.
        Game.result.Init(_finalScore, mgrLap.time, mgrScore.coin, ctlCar.ctlParam.GetRemainHeartNum());
        Game.result.AppendActionLog(ctlCar.ctlLogger.Save(isClear, G.stageId.ToString()));
        // Stored as the logger count, a comma, then the maximum combo, for example "120,15".
        Game.result.logCount = ctlCar.ctlLogger.GetCountEx() + "," + Game.result.comboMax.ToString();
        // A clear ranks the player just behind the ghosts already finished, so with two finished
        // the rank is 3; a failure takes last place, ghostMax + 1, for example 5 when ghostMax is
        // 4.
        Game.result.rank = _isClear ? mgrGhost.finished + 1 : G.LOBBY_RAC.stage.ghostMax + 1;
        Game.result.isDead = !_isClear;
        // Ghost data is kept, as UTF-8 bytes, only for a cleared race with a usable recorder; the
        // recorder is cleared in both outcomes.
        if (ctlCar.ghostRec != null && ctlCar.ghostRec.isAvailable == true)
        {
            if (_isClear)
            {
                Game.result.ghost = System.Text.Encoding.UTF8.GetBytes(ctlCar.ghostRec.GetGhostData());
            }
            ctlCar.ghostRec.ClearData();
        }

        // 캐릭터의 결과 상태를 초기화시킨다.
        ctlCar.bodyAnim.ForcePlay(Game.result.rank <= 3 ? TYPE_CAR_BODY_EXTRA_ANIM.Clear : TYPE_CAR_BODY_EXTRA_ANIM.Cry, false);
        
        // Analytics
        if (G.LOBBY_RAC.stage.type == TYPE_PVP.vs5)
        {
            // Time goes out in whole milliseconds, for example 65.4321 s becomes 65432.
            AnalyticService.impl.TrackRace5Clear(G.LOBBY_RAC.stage.leagueId, G.LOBBY_RAC.stage.id, _isClear, Game.result.score, Mathf.FloorToInt(Game.result.time * 1000f), Game.result.rank);
        }
        else
        {
            AnalyticService.impl.TrackRace2Clear(G.LOBBY_RAC.stage.type, G.LOBBY_RAC.stage.id, _isClear, Game.result.score, Mathf.FloorToInt(Game.result.time * 1000f), Game.result.rank, G.LOBBY_RAC.stage.turn);
        }

        if (RecordService.impl.IsRecordStarted())
        {
            RecordService.impl.Stop(new Dictionary<string, object>{
                {"status", "CLEAR"},
                {"stage", G.LOBBY_RAC.stage.id},
                {"score", Game.result.score},
                {"combo", Game.result.comboMax},
                {"time", Game.result.time},
            });
        }

        // 게임 종료 이벤트 전송.
        G.DispatchEvent(EventCreator.InGameClear());

        // 서버에 게임 클리어 보고
        if (G.LOBBY_RAC.stage.type == TYPE_PVP.vs5)
        {
            // The request turns the mini loading popup on, and each success or error handler below
            // turns it off again.
            RequestRace5Clear.Request(OnSuccess_RequestClearInfoRace5, OnError_RequestClearInfo);
        }
        else
        {
            RequestRace2Clear.Request(OnSuccess_RequestClearInfoRace2, OnError_RequestClearInfo);
        }
    }

    /// <summary>
    /// A failed report shows no result panel and returns to the race lobby.
    /// </summary>
    private void OnError_RequestClearInfo(TYPE_ERROR_MSG _type)
    {
        // 미니로딩 끄기.
        PopupControl.ToggleMiniLoadingPopup(false);

        SceneChanger.ChangeIntoLobby(LobbySceneType.Race);
    }

    private void OnSuccess_RequestClearInfoRace5(System.Collections.Generic.Dictionary<string, object> _json)
    {
        // 미니로딩 끄기.
        PopupControl.ToggleMiniLoadingPopup(false);
        // In five-player races ranks 1 to 3 open the clear panel and any lower rank the fail
        // panel.
        PanelGameResultRace5 _panel = InGamePanelControl.OpenPanel(Game.result.rank <= 3 ? TYPE_POPUP.gameClearRace5 : TYPE_POPUP.gameFailRace5) as PanelGameResultRace5;
        _panel.Init(_json, isClear);
    }

    private void OnSuccess_RequestClearInfoRace2(System.Collections.Generic.Dictionary<string, object> _json)
    {
        // 미니로딩 끄기.
        PopupControl.ToggleMiniLoadingPopup(false);
        // In two-player races only first place opens the clear panel.
        PanelGameResultRace2 _panel = InGamePanelControl.OpenPanel(Game.result.rank == 1 ? TYPE_POPUP.gameClearRace2 : TYPE_POPUP.gameFailRace2) as PanelGameResultRace2;
        _panel.Init(_json, isClear);
    }

    protected override void OnDead()
    {
        base.OnDead();
        // Dying ends the race as a failure, putting the player in last place.
        OnClear(false);
    }

    private void OnEndOpeningWholePopup(EUIEvent e)
    {
        switch (e.popupType)
        {
            case TYPE_POPUP.gameLoadingRace5:
            case TYPE_POPUP.gameLoadingRace2:
                PopupControl.CloseLoadingPopup();
                break;

            case TYPE_POPUP.gameClearRace5:
            case TYPE_POPUP.gameFailRace5:
            case TYPE_POPUP.gameClearRace2:
            case TYPE_POPUP.gameFailRace2:
                // Once a result popup is fully open, tweens, game UI, track, ghosts and car are
                // destroyed behind it.
                WELVANIXTween.Clear();
                ctlBaseUI.DestroyWithoutTween();
                mgrTrack.DestroyTrack();
                mgrGhost.DestroyAllGhost();
                ctlCar.Destroy();
                break;
        }
    }

    private void OnStartClosingWholePopup(EUIEvent e)
    {
        switch (e.popupType)
        {
            case TYPE_POPUP.gameLoadingRace5:
            case TYPE_POPUP.gameLoadingRace2:
                // Track and ghosts are revealed as soon as the loading popup starts closing.
                mgrTrack.ShowTrack();
                mgrGhost.ShowAllGhost();
                break;
            default:
                break;
        }
    }

    protected override void OnClick_RetryInPausePanel(EUIEvent e)
    {
        // Retry from the pause panel ends the race through OnDead, so it is reported as a failed
        // race.
        OnDead();
    }

    protected override void OnClick_ExitInGame(EUIEvent e)
    {
        // Exiting is likewise reported as a failed race.
        OnDead();
    }
}
