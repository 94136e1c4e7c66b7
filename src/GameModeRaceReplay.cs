/*
 * Replays a race with ghost cars only and no player car. InitControls builds the ghosts, their
 * minimap road paths and the replay UI, then opens the loading popup, and StartGame launches
 * ghosts and track once they are loaded. Its own Update advances the lap clock and UI each frame
 * and calls EndReplay when every ghost car has finished, returning to the race lobby; the in-game
 * exit ends the replay the same way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 경주모드
/// </summary>
public class GameModeRaceReplay : GameModeBase
{
    /// <summary>
    /// The only racers in this mode.
    /// </summary>
    private GhostManager mgrGhost;

    private void Awake()
    {
        sceneType = TYPE_SCENE.GameRace;
        InitOnAwake(TYPE_GAME_MODE.raceReplay);
    }

    protected override void InitScene()
    {
        base.InitScene();

        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.GAME_OVER, OnEvent_GameOver);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.END_OPENING_WHOLE_POPUP, OnEndOpeningWholePopup);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.START_CLOSING_WHOLE_POPUP, OnStartClosingWholePopup);

        InitGameScene();
    }

    protected override List<string> GetUnitBundles()
    {
        // Only ghost car and pet bundles are needed, with duplicates dropped.
        var _result = new List<string>();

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

        mgrGhost = gameObject.AddComponent<GhostManager>();
        mgrGhost.Init(this, roadPath);

        // 미니맵 추가
        mgrGhost.CreateRoadPathManager(roadPath);

        // 리플레이 UI
        var _replayUi = PopupControl.OpenPopup(TYPE_POPUP.gameUiRaceReplay, GameObject.Find("_GamePlayUI")) as PanelGameUiRaceReplay;
        _replayUi.Init(this, mgrGhost.userCars);
        ctlBaseUI = _replayUi;

        // Both branches open the same replay loading popup, wire its close to InitControls_End and
        // call SetStageLoadCompleted; preloading only delays this.
        if (UserStorage.Setting.preload)
        {
            ResourcePreLoader.Get().Load(GetPreloadingTarget(), () => {
                ctlStageLoading = PopupControl.OpenPopup(TYPE_POPUP.gameLoadingRaceReplay, GameObject.Find("_GamePlayUI")) as PanelGameLoadingBase;
                ctlStageLoading.OnClosePanel = InitControls_End;
                SetStageLoadCompleted();
            });
        }
        else
        {
            ctlStageLoading = PopupControl.OpenPopup(TYPE_POPUP.gameLoadingRaceReplay, GameObject.Find("_GamePlayUI")) as PanelGameLoadingBase;
            ctlStageLoading.OnClosePanel = InitControls_End;
            SetStageLoadCompleted();
        }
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

        // Only the ghosts must be loaded, since no player car exists.
        if (mgrGhost.isLoaded == false)
        {
            return false;
        }

        // 고스트를 시작시킨다.
        mgrGhost.StartRace(roadPath, Game.gameMode);

        // 표지판의 레이스 로직을 시작시킨다.
        mgrTrack.StartRace();
        // The replay UI's LazyInit runs only on the first successful start, because later calls
        // return early at the isStarted check.
        isStarted = true;
        (ctlBaseUI as PanelGameUiRaceReplay).LazyInit(mgrGhost.userCars);
        return true;
    }

    protected override void Update()
    {
        if (Game.isPaused)
        {
            // 완전 정지시 모든 로직을 멈추게 한다.
            return;
        }

        // StartGame is retried each frame until the ghosts are loaded, so lap time only starts
        // counting once the race has begun.
        if (!isStageLoaded || !Game.isReady || !StartGame())
        {
            // 스테이지 로딩이 완료되지 않았거나 게임이 준비가 안되었거나 레이스 모드로 진입하지 않았다.
            return;
        }
        mgrLap.IncrTime(Game.deltaTime);
        UpdateGame();

        ctlBaseUI.UpdateStatus();

        // 전원 완주했으면 리플레이 종료한다.
        if (mgrGhost.userCars.Count == mgrGhost.finished)
        {
            // EndReplay sets Game.isPaused first, so the early return above keeps later frames
            // from calling it again.
            EndReplay();
        }
    }

    private void EndReplay()
    {
        Game.isPaused = true;

        G.openRaceReplay = true;

        SingletonMB<LightControl>.instance.SetDefaultLight();
        G.welvanixParticleType = WELVANIXParticleSystem.Type.Original;
        SceneChanger.ChangeIntoLobby(LobbySceneType.Race);
    }

    protected override void OnEvent_GameOver(EGameEvent _e)
    {
        ctlBaseUI.HideItemAlert();
        ctlBaseUI.ToggleEnergyEmptyAlert(false);

        switch (_e.gameoverType)
        {
            // Only the exit game-over type is handled; it returns to the lobby and reopens the
            // replay ready screen.
            case TYPE_GAMEOVER.exit:
                G.welvanixParticleType = WELVANIXParticleSystem.Type.Original;
                SceneChanger.ChangeIntoLobbyAndOpenReady(TYPE_GAME_MODE.raceReplay);
                break;
        }
    }

    private void OnEndOpeningWholePopup(EUIEvent _e)
    {
        switch (_e.popupType)
        {
            case TYPE_POPUP.gameLoadingRaceReplay:
                PopupControl.CloseLoadingPopup();
                break;
        }
    }

    private void OnStartClosingWholePopup(EUIEvent _e)
    {
        switch (_e.popupType)
        {
            case TYPE_POPUP.gameLoadingRaceReplay:
                mgrTrack.ShowTrack();
                mgrGhost.ShowAllGhost();
                break;
        }
    }

    protected override void OnClick_ExitInGame(EUIEvent _e)
    {
        EndReplay();
    }

    protected override bool CanUpdatingStatus()
    {
        // Mirrors the conditions that let Update proceed, including the attempt to start the race.
        return Game.isPaused == false && isStageLoaded && Game.isReady && StartGame();
    }
}
