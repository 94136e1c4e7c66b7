/*
 * Runs the tutorial race from server start to the clear sequence. Awake sets the scene type and
 * starts base initialization. InitScene builds the fixed tutorial car and stage and asks the
 * server to start adventure mode; the success callback loads the stage data into Game and then
 * calls InitGameScene. InitControls builds the score and mission managers, spawns the car at the
 * track's start sign, and opens the tutorial UI and loading popup. StartGame returns false until
 * the car model has loaded, then starts the race once. Game end, death, retry and exit all finish
 * through OnClear, which plays the clear sequence and moves to the title scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Tutorial game mode script.
/// </summary>
public class GameModeTutorial : GameModeBase
{
    private DCar tutorialCar;
    private DAdventureStage stage;

    /** Init **/

    void Awake()
    {
        sceneType = TYPE_SCENE.GameAdventure;

        InitOnAwake(TYPE_GAME_MODE.tutorial);
    }

    protected override void InitScene()
    {
        base.InitScene();

        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.GAME_OVER, OnEvent_GameOver);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.GAME_END, OnEvent_GameEnd);

        // make an initial tutorial car. this is for prevent odd behaviors came from tutorial db creationg issue.  
        this.tutorialCar = new DCar(G.TUTORIAL_CAR_PID, true);

        // The stage is only constructed here; InitScene_Complete fills it from the server
        // response.
        this.stage = new DAdventureStage(Game.tutorialStageId);

        // The mini loading popup stays open until one of the two callbacks below closes it.
        PopupControl.ToggleMiniLoadingPopup(true);

        // start
        DRequestParam reqParam = new DRequestParam();
        // The tutorial car's pid is the only request parameter, so the server starts the mode with
        // that car.
        reqParam.Add("car", tutorialCar.pid);
        // On success control continues in InitScene_Complete, and on failure in InitScene_Error.
        GSApi.impl.StartAdventureMode(true, reqParam, InitScene_Complete, InitScene_Error);
    }

    void InitScene_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);

        // On any server error the tutorial is abandoned and the player returns to the splash
        // scene.
        SceneChanger.ChangeToSplash();
    }

    void InitScene_Complete(Dictionary<string, object> _json)
    {
        // The response must contain a "stage" key, or the Dictionary indexer throws
        // KeyNotFoundException.
        this.stage.UpdateByJson(_json["stage"] as Dictionary<string, object>);
        Game.InitData(this.stage.map, this.stage.heart, _json);
        // this works pretty much since we have only one car in all cases (happy or sad)
        Game.car = tutorialCar;

        PopupControl.ToggleMiniLoadingPopup(false);

        // Scene setup runs only after Game holds the map and the car, which InitControls needs.
        InitGameScene();
    }

    protected override void InitControls()
    {
        base.InitControls();

        this.mgrScore = new ScoreManager(this);
        this.mgrScore.Init();

        this.mgrMission = new MissionManager(this);
        this.mgrMission.Init();

        // The model and its asset bundle are both looked up by the tutorial car's mid, so
        // InitScene must have set tutorialCar before this runs.
        GameObject carObj = ResourceAssetService.CreateGameObject(null, PrefabUtil.GetCarModel(tutorialCar.mid, TYPE_CP_MODEL.actor), AssetBundleSettings.instance.GetCarBundleName(tutorialCar.mid));
        carObj.transform.position = mgrTrack.startSignTransform.position;
        carObj.transform.rotation = Quaternion.identity;			// forward로 초기화시킴
        carObj.name = "Car";
        ctlCar = carObj.GetComponent<CarActor>();
        ctlCar.Init(this, mgrTrack.startSignTransform, G.ME);

        // A "_GamePlayUI" object must exist in the scene. The as-cast yields null if the popup is
        // not a PanelGameUiBase, and Init would then throw.
        ctlBaseUI = PopupControl.OpenPopup(TYPE_POPUP.gameUiTutorial, GameObject.Find("_GamePlayUI")) as PanelGameUiBase;
        ctlBaseUI.Init(this);

        // Camera initial setting
        ctlCamera = GetComponentInChildren<Camera>().GetComponent<GameCamera>();
        // The camera follows the start sign here, not the car.
        ctlCamera.SetFollowTarget(mgrTrack.startSignTransform, TYPE_CAMERA_TARGET.actor);

        SetStageLoadCompleted();

        // show loading ui
        ctlStageLoading = PopupControl.OpenPopup(TYPE_POPUP.gameLoadingTutorial, GameObject.Find("_GamePlayUI")) as PanelGameLoadingBase;
        // InitControls_End runs only when the loading panel closes after its timed delay.
        ctlStageLoading.OnClosePanel = InitControls_End;
        ctlStageLoading.CloseAfterForSeconds();
    }

    protected override bool StartGame()
    {
        // Once the race has started, later calls return true without starting it again.
        if (isStarted) return true;

        // 모델 로딩완료되면 return true
        if (ctlCar == null || !ctlCar.isLoaded)
        {
            // Returning false means the car model is not ready yet.
            return false;
        }

        ctlCar.StartRace(roadPath, Game.gameMode);
        mgrTrack.StartRace();

        isStarted = true;

        (this.ctlBaseUI as PanelGameUiTutorial).LazyInit(ctlCar.ctlParam.energy.remains, ctlCar.ctlParam.setting.energyMax);

        // init skill button
        this.ctlBaseUI.btnSkill.Init(this, this.ctlCar.mgrAbility.activeAbility);

        return true;
    }

    private void OnEvent_GameEnd(EGameEvent _e)
    {
        // OnGameOver receives true for a game end.
        ctlCar.OnGameOver(true);

        this.OnClear();
    }

    protected override void OnClear()
    {
        base.OnClear();

        // this is checked by CarActor.OnEvent_RaceEnd() scene is not going to be cleared when CarActor isClear = false
        Game.isReady = false;

        // Together with Game.isReady being false, this marks the run as finished.
        this.isClear = true;

        // The car controls are hidden so the player cannot drive during the clear sequence.
        this.ctlBaseUI.ToggleCarControls(false);

        this.StartCoroutine(this.StartClearGFX());
    }

    private IEnumerator StartClearGFX()
    {
        // empty camera target
        this.ctlCamera.SetFollowTarget(null, TYPE_CAMERA_TARGET.actor);

        var panel = PopupControl.OpenPopup(TYPE_POPUP.gameClearShow) as PanelGameClearShow;
        // The panel opens with no parent object and shows whether the run was a perfect clear.
        panel.Init(perfectClearChecker.IsPerfectClear());

        // clear fanfare 
        SingletonMB<SoundManager>.instance.FadeOutBgm();
        G.ED.DispatchEvent<EGameEvent>(EventCreator.FireSignResultFanfare());
        // The door animation starts 0.3 seconds after the fanfare. The scene changes 1.5 seconds
        // after that, about 1.8 seconds in total.
        yield return new WaitForSeconds(0.3f);

        this.mgrTrack.endDoor.PlayAnimation_Slot();

        // wait until door animation plays
        yield return new WaitForSeconds(1.5f);

        // to result
        SceneChanger.ChangeToTitle();
    }

    protected override void OnDead()
    {
        base.OnDead();

        // In the tutorial, dying also ends the run as a clear.
        this.OnClear();
    }

    protected override void OnClick_RetryInPausePanel(EUIEvent _e)
    {
        // Retry does not restart the tutorial; it finishes it as a clear.
        this.OnClear();
    }

    protected override void OnClick_ExitInGame(EUIEvent _e)
    {
        // Exit also goes through the clear sequence instead of leaving directly.
        this.OnClear();
    }
}
