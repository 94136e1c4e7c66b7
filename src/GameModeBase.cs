/*
 * Runs one in-game race scene from setup through countdown, play, pause, revive and failure.
 * InitOnAwake and InitScene set the global game flags, register event listeners and create the
 * start counters. InitGameScene builds the track, and the builder's callback leads through a
 * one-frame delay into InitControls. From there control moves through events: StartCountDown
 * dispatches GAME_READY, a counter plays, and its close handler dispatches GAME_START or
 * GAME_RESUME. The static Game flags isReady, isPaused and becamePaused gate Update, the status
 * coroutine and the pause handlers, while hooks such as StartGame, UpdateGame and the retry and
 * exit handlers are empty or return false here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameModeBase : BaseScene
{
    // Others
    [NonSerialized]
    public CarActor ctlCar;

    // In-Game Cameras
    protected GameCamera ctlCamera;

    // In-Game FX
    protected GameFX ctlFx;
    /// <summary>
    /// Read-only access to the effects controller, which stays null until InitControls finds it.
    /// </summary>
    public GameFX fx
    {
        get { return ctlFx; }
    }

    // In-Game UIs
    // ...Loading
    protected PanelGameLoadingBase ctlStageLoading;

    // ...In-Game
    protected PanelGameUiBase ctlBaseUI;

    // Start Conditions
    [NonSerialized]
    public string roadPath;
    [NonSerialized]
    public TrackManager mgrTrack;
    [NonSerialized]
    public LapManager mgrLap;
    [NonSerialized]
    public ScoreManager mgrScore;
    [NonSerialized]
    public MissionManager mgrMission;

    [NonSerialized]
    public bool isStageLoaded;
    /// <summary>
    /// True only after the stage has loaded and Game.isReady is set, which happens in
    /// OnEvent_GameStart once the first counter ends.
    /// </summary>
    public bool ready
    {
        get { return isStageLoaded && Game.isReady; }
    }
    [NonSerialized]
    public bool isStarted;
    protected bool isClear;

    // State
    protected GAME_STATE state;
    protected PerfectClearChecker perfectClearChecker;
    /// <summary>
    /// With no actor in the game rule the car counts as ready; with an actor, a missing car counts
    /// as not ready.
    /// </summary>
    public bool isActorReady
    {
        get { return Game.gameRule.hasActor ? ctlCar != null && ctlCar.isReady : true; }
    }
    /// <summary>
    /// Mirror of isActorReady: without an actor nothing can die, while with an actor a null car
    /// counts as dead, which keeps ProcCheckServiceStatus_Complete from opening the pause panel.
    /// </summary>
    public bool isActorDead
    {
        get { return Game.gameRule.hasActor ? ctlCar == null || ctlCar.isDead : false; }
    }

    #region Init
    /// <summary>
    /// Must run before anything reads Game.gameRule, since the rule is looked up from the mode here
    /// and the actor, countdown and tutorial checks all read it; warming the shader variant
    /// collection compiles those shaders before play.
    /// </summary>
    protected void InitOnAwake(TYPE_GAME_MODE mode)
    {
        G.Init();

        var svc = ResourceAssetService.Load<ShaderVariantCollection>("Shaders/NewShaderVariants");
        svc.WarmUp();

        PopupControl.InitMiniLoadingPopup();

        Game.gameMode = mode;
        Game.gameRule = CDSettings.GetGameRule(Game.gameMode);
        // Both flags start false, so Update and the status coroutine stay idle until the start
        // counter finishes.
        Game.isReady = false;
        Game.isPaused = false;
        InitScene();
    }

    protected override void CheckAssetBundle(Action _callback = null)
    {
        InitScene();
    }
    #endregion

    #region Handler
    /// <summary>
    /// Registers the game-flow listeners on the shared dispatcher, then prepares ads, the audio
    /// listener, both start counters and scene singletons; the counters must exist before
    /// GAME_READY arrives because OnEvent_GameReady plays them without a null check.
    /// </summary>
    protected override void InitScene()
    {
        base.InitScene();

        // Events
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.GAME_READY, OnEvent_GameReady);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.GAME_START, OnEvent_GameStart);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.GAME_PAUSE, OnEvent_GamePause);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.GAME_RESUME, OnEvent_GameResume);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_RETRY_IN_PAUSE_PANEL, OnClick_RetryInPausePanel);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_EXIT_INGAME, OnClick_ExitInGame);
        G.ED.AddEventListener<ETutorialEvent>(SolvonorEventType.TUTORIAL_ACTION, OnEvent_TutorialAction);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_GAME_QUALITY, OnUIEvent_ChangeGameQuality);

        AdService.impl.StartPrecaching();

        GameAudioListener.Create();

        InitStartCounter();

        SingletonMB2<RandomBoxItemRepository>.instance.Init();

        SingletonMB2<InGameTutorialControl>.instance.Init(this);
        SingletonMB2<IdentityQuery>.instance.Init();

        perfectClearChecker = gameObject.AddComponent<PerfectClearChecker>();
    }

    /// <summary>
    /// Only tick-type detections are acted on: play is paused through the UI, an error popup opens
    /// and the detection type is sent to the server as an integer.
    /// </summary>
    protected override void OnSpeedHackDetected(TYPE_SPEED_HACK type)
    {
        if (type != TYPE_SPEED_HACK.tick)
        {
            return;
        }

        ctlBaseUI.OnClickPause();

        PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.abusing).SetOkCallback(null).Init();
        var param = new DRequestParam();
        param.Add("type", (int)type);
        GSApi.impl.ReportAbusing(param, OnSpeedHackDetected_Complete, OnSpeedHackDetected_Error);
    }

    /// <summary>
    /// Detection restarts with the same handler whether the report fails here or succeeds below, so
    /// later detections are still caught.
    /// </summary>
    protected override void OnSpeedHackDetected_Error(TYPE_ERROR_MSG type)
    {
        SpeedHackDetector.StartDetection(OnSpeedHackDetected);
    }

    protected override void OnSpeedHackDetected_Complete(Dictionary<string, object> json)
    {
        SpeedHackDetector.StartDetection(OnSpeedHackDetected);
    }
    #endregion

    #region Build
    /// <summary>
    /// Copies the player's car into Game.car when a profile and a car exist, then starts the track
    /// build; everything after this continues from the builder's callback.
    /// </summary>
    protected void InitGameScene()
    {
        if (G.ME != null && G.ME.car != null)
        {
            Game.car = G.ME.car;
        }

        BuildStage();
    }

    protected void BuildStage()
    {
        // The builder is added to this object and calls OnBuild_Complete with the road path when
        // it is done.
        var builder = gameObject.AddComponent<BuilderNormalTrack>();
        builder.Build(G.mapDataList, G.mapData, OnBuild_Complete);
    }

    protected void OnBuild_Complete(string roadPath)
    {
        this.roadPath = roadPath;

        LoadUnits();
    }
    #endregion

    #region Load
    protected void LoadUnits()
    {
        StartCoroutine(LazyInitControls());
    }

    /// <summary>
    /// InitControls runs after the current frame has finished rendering rather than inside the
    /// build callback.
    /// </summary>
    IEnumerator LazyInitControls()
    {
        yield return new WaitForEndOfFrame();

        InitControls();
    }

    /// <summary>
    /// Sets one of the gates checked by ready, Update and CanUpdatingStatus, then broadcasts that
    /// the stage has loaded.
    /// </summary>
    protected void SetStageLoadCompleted()
    {
        isStageLoaded = true;
        G.DispatchEvent(EventCreator.CompleteInGameStageLoad());
    }
    #endregion

    #region Controls
    /// <summary>
    /// Collects bundle names for the player's car and pet, so the list holds zero, one or two
    /// names, and it is empty when there is no player profile.
    /// </summary>
    protected virtual List<string> GetUnitBundles()
    {
        var bundleList = new List<string>();
        if (G.ME == null)
        {
            return bundleList;
        }

        if (G.ME.car != null)
        {
            bundleList.Add(
                AssetBundleSettings.instance.GetCarBundleName(G.ME.car.mid)
            );
        }

        if (G.ME.pet != null)
        {
            bundleList.Add(
                AssetBundleSettings.instance.GetPetBundleName(G.ME.pet.mid)
            );
        }

        return bundleList;
    }

    /// <summary>
    /// Looks up the effects and track roots by object name, so the scene needs objects named
    /// _GamePlayFX and _Track.
    /// </summary>
    protected virtual void InitControls()
    {
        // Init Others
        ctlFx = GameObject.Find("_GamePlayFX").GetComponent<GameFX>();
        ctlFx.Init();

        // Init Track
        mgrTrack = new TrackManager(this);
        mgrTrack.Init(GameObject.Find("_Track"));

        // Init Lap
        mgrLap = new LapManager(this);
        // The track manager must be initialized first because the lap manager takes its lap count
        // from it, and the camera first follows the track's start sign.
        mgrLap.Init(mgrTrack.lapCount);

        // Cameras
        ctlCamera = GetComponentInChildren<Camera>().GetComponent<GameCamera>();
        ctlCamera.SetFollowTarget(mgrTrack.startSignTransform, TYPE_CAMERA_TARGET.actor);

        SingletonMB2<WELVANIXTween>.instance.Init();
        SingletonMB2<ObstacleSfxRepository>.instance.Init();
        SingletonMB2<DecoControl>.instance.Init();

        // Both coroutines start now but idle: the status loop waits for startUpdatingStatus and
        // the countdown waits for startCountDown, which InitGame sets.
        StartCoroutine(UpdateStatus_Coroutine());
        StartCoroutine(StartCountDown());
    }

    /// <summary>
    /// Initializes every animation and particle component under both the stage setting and the
    /// object pool, inactive ones included because of the true argument, then goes to the tutorial
    /// or straight to InitGame.
    /// </summary>
    protected void InitControls_End()
    {
        ctlStageLoading = null;

        var setting = FindObjectOfType<StageSetting>().transform;
        var pool = FindObjectOfType<ObjectPool>().transform;

        // WELVANIX Animation
        var arrWELVANIXAnimation = new List<WELVANIXAnimation>();
        arrWELVANIXAnimation.AddRange(setting.GetComponentsInChildren<WELVANIXAnimation>(true));
        arrWELVANIXAnimation.AddRange(pool.GetComponentsInChildren<WELVANIXAnimation>(true));

        for (int i = 0; i < arrWELVANIXAnimation.Count; i++)
        {
            arrWELVANIXAnimation[i].Init();
        }

        // WELVANIX Particle
        var arrWELVANIXParticleSystem = new List<WELVANIXParticleSystem>();
        arrWELVANIXParticleSystem.AddRange(setting.GetComponentsInChildren<WELVANIXParticleSystem>(true));
        arrWELVANIXParticleSystem.AddRange(pool.GetComponentsInChildren<WELVANIXParticleSystem>(true));

        for (int i = 0; i < arrWELVANIXParticleSystem.Count; i++)
        {
            arrWELVANIXParticleSystem[i].Init();
        }

        // Init Tutorial
        if (Game.gameRule.useTutorialPanelOnAwake && Game.isFirstPlay)
        {
            InitTutorial();
        }
        else
        {
            InitGame();
        }
    }

    /// <summary>
    /// The prefab path carries the stage id padded to four digits, so stage 7 gives
    /// PanelTutorial_0007. If no popup is created the game starts at once; otherwise it starts when
    /// the panel closes.
    /// </summary>
    void InitTutorial()
    {
        var popup = PopupControl.CreatePopup(TYPE_POPUP.gameTutorial,
            string.Format("Scene/Panels/Tutorial/PanelTutorial_{0:0000}", G.stageId), false,
            GameObject.Find("_GamePlayUI"));
        if (popup != null)
        {
            popup.OnClosePanel = InitTutorial_End;
        }
        else
        {
            InitGame();
        }
    }

    void InitTutorial_End()
    {
        InitGame();
    }

    /// <summary>
    /// Updates the track weather and sets the flag that StartCountDown polls, which releases the
    /// countdown.
    /// </summary>
    protected virtual void InitGame()
    {
        mgrTrack.UpdateWeather();
        startCountDown = true;
    }

    /// <summary>
    /// Gathers the item, obstacle, sign and gimmick groups under the stage setting, skipping any
    /// that are missing, so the list holds zero to four objects.
    /// </summary>
    protected virtual List<GameObject> GetPreloadingTarget()
    {
        var setting = FindObjectOfType<StageSetting>().gameObject;

        Transform tfMap = null;

        var mapPath = new string[] { "_Item", "_Obstacle", "_Sign", "_Gimmick" };
        var arrMapGroup = new List<GameObject>();
        for (int i = 0; i < mapPath.Length; i++)
        {
            tfMap = setting.transform.Find(mapPath[i]);
            if (tfMap != null)
            {
                arrMapGroup.Add(tfMap.gameObject);
            }
        }

        return arrMapGroup;
    }

    // Start Count-down
    protected bool startCountDown;
    /// <summary>
    /// Set in OnEvent_GameStart; until then UpdateStatus_Coroutine only polls.
    /// </summary>
    bool startUpdatingStatus;

    /// <summary>
    /// startCounterFirst plays on the first start and startCounterResume after a revive, and the
    /// close callback of each one dispatches a different event.
    /// </summary>
    CounterBase startCounterFirst;
    CounterBase startCounterResume;
    /// <summary>
    /// Returns false here, so Update and CanUpdatingStatus stop at this check unless a subclass
    /// returns true.
    /// </summary>
    protected virtual bool StartGame()
    {
        return false;
    }

    /// <summary>
    /// Polls every 0.1 seconds for startCountDown, waits 0.3 seconds, starts the camera zoom and
    /// the start door, then dispatches GAME_READY with isFirst true. On stage 1 with the intro
    /// rule, a door delay of 2 seconds puts the dispatch 2.3 seconds after release.
    /// </summary>
    protected IEnumerator StartCountDown()
    {
        while (true)
        {
            if (startCountDown) break;
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(0.3f); // countdown message wait

        // start camera zoom-in
        ctlCamera.StartZoomIn(true);

        // start start fence
        mgrTrack.startDoor.PlayAnimation_Start();

        if (Game.gameRule.useIntroAnimOnFirstStage && G.stageId == 1)
        {
            yield return new WaitForSeconds(mgrTrack.startDoor.delay); // stage 1
        }

        G.ED.DispatchEvent(EventCreator.GameReadyEvent(true));
    }

    /// <summary>
    /// Uses the same gates in the same order as Update; short-circuit evaluation means ctlCar is
    /// only read once every earlier condition holds.
    /// </summary>
    protected virtual bool CanUpdatingStatus()
    {
        return !Game.isPaused
            && isStageLoaded
            && Game.isReady
            && StartGame()
            && ctlCar.isReady
            && !ctlCar.isDead;
    }

    /// <summary>
    /// Waits until the game has started, then refreshes the status UI every 0.1 seconds while
    /// CanUpdatingStatus holds; the loop never exits on its own.
    /// </summary>
    IEnumerator UpdateStatus_Coroutine()
    {
        while (true)
        {
            if (startUpdatingStatus) break;
            yield return new WaitForSeconds(0.1f);
        }

        while (true)
        {
            if (CanUpdatingStatus())
            {
                ctlBaseUI.UpdateStatus();
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Per-frame play runs only when the game is unpaused, loaded, ready and started and the car is
    /// ready and alive; lap time advances by Game.deltaTime before UpdateGame, and the energy alert
    /// shows exactly when remaining energy is zero.
    /// </summary>
    protected virtual void Update()
    {
        if (Game.isPaused)
        {
            return;
        }

        if (!isStageLoaded || !Game.isReady || !StartGame())
        {
            return;
        }

        if (!ctlCar.isReady)
        {
            return;
        }

        if (ctlCar.isDead)
        {
            return;
        }

        mgrLap.IncrTime(Game.deltaTime);
        UpdateGame();
        ctlBaseUI.ToggleEnergyEmptyAlert(ctlCar.ctlParam.energy.remains == 0);
    }

    protected virtual void UpdateGame()
    {

    }

    /// <summary>
    /// Creates the first and resume counters once, at the origin with no rotation and hidden; their
    /// onClose callbacks carry the flow on to GAME_START or GAME_RESUME.
    /// </summary>
    private void InitStartCounter()
    {
        startCounterFirst = ResourceAssetService
            .CreateGameObject(PrefabUtil.GetStartCounter(true)).GetComponent<CounterBase>();
        startCounterFirst.transform.position = Vector3.zero;
        startCounterFirst.transform.rotation = Quaternion.identity;
        startCounterFirst.onClose = OnEnd_StartCounter;
        startCounterFirst.gameObject.SetActive(false);

        startCounterResume = ResourceAssetService
            .CreateGameObject(PrefabUtil.GetStartCounter(false)).GetComponent<CounterBase>();
        startCounterResume.transform.position = Vector3.zero;
        startCounterResume.transform.rotation = Quaternion.identity;
        startCounterResume.onClose = OnEnd_ResumeCounter;
        startCounterResume.gameObject.SetActive(false);
    }

    /// <summary>
    /// The null checks allow this call before the counters exist.
    /// </summary>
    private void HideAllStartCounter()
    {
        if (startCounterFirst != null)
        {
            startCounterFirst.gameObject.SetActive(false);
        }

        if (startCounterResume != null)
        {
            startCounterResume.gameObject.SetActive(false);
        }
    }
    #endregion

    #region Event for Known-State
    /// <summary>
    /// Blocks game input with a block popup and plays the counter that matches e.isFirst; only the
    /// counters' end handlers or the resume status check close that popup.
    /// </summary>
    protected void OnEvent_GameReady(EGameEvent e)
    {
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.game);

        HideAllStartCounter();

        if (e.isFirst)
        {
            startCounterFirst.gameObject.SetActive(true);
            startCounterFirst.Play();
        }
        else
        {
            startCounterResume.gameObject.SetActive(true);
            startCounterResume.Play();
        }
    }

    /// <summary>
    /// Ending the first counter dispatches GAME_START, which sets Game.isReady.
    /// </summary>
    void OnEnd_StartCounter()
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.game);
        startCounterFirst.gameObject.SetActive(false);

        G.ED.DispatchEvent(EventCreator.GameStartEvent());
    }

    /// <summary>
    /// Ending the resume counter dispatches GAME_RESUME, which clears Game.isPaused.
    /// </summary>
    void OnEnd_ResumeCounter()
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.game);
        startCounterResume.gameObject.SetActive(false);

        G.ED.DispatchEvent(EventCreator.GameResumeEvent());
    }

    /// <summary>
    /// Starts play: sets isReady, clears isPaused and lets the status coroutine run. Replays are
    /// not recorded. If the application was paused during the countdown, the pause panel opens now
    /// unless it is already open.
    /// </summary>
    protected void OnEvent_GameStart(EGameEvent e)
    {
        Game.isReady = true;
        Game.isPaused = false;
        startUpdatingStatus = true;

        if (Game.gameMode != TYPE_GAME_MODE.raceReplay)
        {
            RecordService.impl.Start();
        }

        if (Game.becamePaused)
        {
            if (!ctlBaseUI.isOpenedPausePanel)
            {
                ctlBaseUI.OnClickPause();
            }
        }
    }

    protected void OnEvent_GamePause(EGameEvent e)
    {
        RecordService.impl.Pause();
    }

    protected void OnEvent_GameResume(EGameEvent e)
    {
        RecordService.impl.Resume();
        Game.isPaused = false;
    }

    /// <summary>
    /// Simulates input for the tutorial: clickAction presses and releases jump in one step,
    /// clickFever only presses the skill button, and chargeFever fills the ability gauge and
    /// refreshes the UI so the full charge shows at once.
    /// </summary>
    protected void OnEvent_TutorialAction(ETutorialEvent e)
    {
        switch (e.actionType)
        {
            case TYPE_GAME_TUTORIAL_ACTION.resetJump:
                {
                    btnJump.Reset();
                }
                break;
            case TYPE_GAME_TUTORIAL_ACTION.clickAction:
                {
                    btnJump.FireAction(true);
                    btnJump.FireAction(false);
                }
                break;
            case TYPE_GAME_TUTORIAL_ACTION.clickFever:
                {
                    btnSkill.FireAction(true);
                }
                break;
            case TYPE_GAME_TUTORIAL_ACTION.chargeFever:
                {
                    ctlCar.mgrAbility.SetFullCharge();
                    ctlBaseUI.UpdateStatus();
                }
                break;
        }
    }

    protected void OnEvent_BatteryRevive(EGameEvent e)
    {
        ProcBatteryRevive(e.pos);
    }

    /// <summary>
    /// Clears the alerts, resets jump and pauses play, then runs the resume countdown (GAME_READY
    /// with isFirst false) or, when the pause panel is open, closes that panel instead.
    /// </summary>
    protected void OnEvent_Revive(EGameEvent e)
    {
        ctlBaseUI.HideItemAlert();
        ctlBaseUI.ToggleEnergyEmptyAlert(false);
        ctlBaseUI.btnJump.Reset();

        Game.isPaused = true;

        if (!ctlBaseUI.isOpenedPausePanel)
        {
            G.ED.DispatchEvent(EventCreator.GameReadyEvent(false));
        }
        else
        {
            ctlBaseUI.ClosePausePanel();
        }
    }

    /// <summary>
    /// Crash types make the car explode and delay failure by 1.5 seconds, and a wall hit also
    /// shakes the camera for 0.5 seconds with rotation; exit and any unlisted type fail at once.
    /// </summary>
    protected virtual void OnEvent_GameOver(EGameEvent e)
    {
        ctlBaseUI.HideItemAlert();
        ctlBaseUI.ToggleEnergyEmptyAlert(false);

        switch (e.gameoverType)
        {
            case TYPE_GAMEOVER.wrongRoad:
            case TYPE_GAMEOVER.falling:
            case TYPE_GAMEOVER.instanceDeath:
                ctlCar.Explosion();
                OnDeadYield(1.5f);
                break;
            case TYPE_GAMEOVER.hitWall:
                ctlCamera.Shake(0.5f, true);
                ctlCar.Explosion();
                OnDeadYield(1.5f);
                break;
            case TYPE_GAMEOVER.exit:
            default:
                OnDead();
                break;
        }
    }

    private void OnDeadYield(float _waitTime)
    {
        ctlCar.bodyAnim.ForcePlay(TYPE_CAR_BODY_EXTRA_ANIM.Cry, false);
        StartCoroutine(OnDeadYield_Internal(_waitTime));
    }

    /// <summary>
    /// While waiting, isReady is false and isPaused is true, so Update and the status loop stop;
    /// isPaused is cleared before OnDead, but isReady stays false.
    /// </summary>
    private IEnumerator OnDeadYield_Internal(float _waitTime)
    {
        Game.isReady = false;
        Game.isPaused = true;

        yield return new WaitForSeconds(_waitTime);

        Game.isPaused = false;
        OnDead();
    }

    /// <summary>
    /// Failure is reported only as an InGameFail event, and its listeners decide what follows.
    /// </summary>
    protected virtual void OnDead()
    {
        G.DispatchEvent(EventCreator.InGameFail());
    }

    protected virtual void OnClear()
    {

    }
    #endregion

    #region Application
    /// <summary>
    /// Freezes time and sets becamePaused, which OnEvent_GameStart and the battery revive read
    /// later to reopen the pause panel; the counters are hidden only once the game has started and
    /// is ready.
    /// </summary>
    protected override void ProcApplicationPause()
    {
        GSStatus.impl.ResetServiceStatus(GSStatus.ServiceStatusResetType.Default);

        Time.timeScale = 0.0f;
        Game.isPaused = true;
        Game.becamePaused = true;

        if (isStarted && Game.isReady)
        {
            HideAllStartCounter();
        }
    }

    /// <summary>
    /// Restores time and sends the player to the title when more than 300 seconds have passed since
    /// pausedTime: paused at 100 s and resumed at 450 s gives 400 &lt; 450. A negative or future
    /// pausedTime skips this check. Otherwise the service status check runs and continues in
    /// ProcCheckServiceStatus_Complete.
    /// </summary>
    protected override void ProcApplicationResume()
    {
        var now = Time.realtimeSinceStartup;
        Time.timeScale = 1.0f;

        if (pausedTime < 0 || pausedTime >= now)
        {

        }
        else if (pausedTime + 300f < now)
        {
            GotoTitleByResume();
            return;
        }

        ProcCheckServiceStatus();
    }

    /// <summary>
    /// Opens the pause panel after a resume only during live play. Before the start counter has
    /// finished, becamePaused is cleared instead, and nothing happens before the start, while the
    /// tutorial is open or once the actor is dead.
    /// </summary>
    protected override void ProcCheckServiceStatus_Complete()
    {
        if (!Game.isReady)
        {
            Game.becamePaused = false;
            return;
        }

        if (!isStarted)
        {
            return;
        }

        if (SingletonMB2<InGameTutorialControl>.instance.IsOpen())
        {
            return;
        }

        if (isActorDead)
        {
            return;
        }

        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.game);
        ctlBaseUI.OpenPausePanel();
    }

    protected void ProcBatteryRevive(Vector3 _pos)
    {
        StartCoroutine(ProcBatteryRevive_Internal(_pos));
    }

    /// <summary>
    /// Clears the alerts and pauses play for 1.2 seconds, then revives the car and announces the
    /// revive at the car's current position. If the application was paused meanwhile the pause
    /// panel opens; otherwise the resume countdown runs unless the panel is already open.
    /// </summary>
    private IEnumerator ProcBatteryRevive_Internal(Vector3 _pos)
    {
        ctlBaseUI.UpdateStatus();

        ctlBaseUI.HideItemAlert();
        ctlBaseUI.ToggleEnergyEmptyAlert(false);
        ctlBaseUI.btnJump.Reset();

        Game.isPaused = true;

        yield return new WaitForSeconds(1.2f);

        ctlCar.Revive(TYPE_REVIVE.none);
        G.ED.DispatchEvent(EventCreator.BatteryReviveShowEvent(ctlCar.pos));

        // 퍼즈된 후 부활한 경우에는 다시 퍼즈창을 띄운다.
        if (Game.becamePaused)
        {
            ctlBaseUI.OpenPausePanel();
        }
        else if (!ctlBaseUI.isOpenedPausePanel)
        {
            G.ED.DispatchEvent(EventCreator.GameReadyEvent(false));
        }
    }
    #endregion

    #region Common Controls
    /// <summary>
    /// These members forward to the camera, the in-game UI or the car, so they need InitControls to
    /// have set the camera and ctlBaseUI to be assigned.
    /// </summary>
    public void SetCameraFollowTarget(Transform _target)
    {
        ctlCamera.SetFollowTarget(_target, TYPE_CAMERA_TARGET.actor);
    }

    public void ResetSetting(GameCameraSetting _setting)
    {
        ctlCamera.ResetSetting(_setting);
    }

    public void ShakeCamera(float _duration, bool _withRotation)
    {
        ctlCamera.Shake(_duration, _withRotation);
    }

    public void SpawnComboMessage(int _combo)
    {
        ctlBaseUI.SpawnComboMessage(_combo);
    }

    public void SpawnNormalScoreMessage(int _score, Vector3 _pos)
    {
        ctlBaseUI.SpawnNormalScoreMessage(_score, _pos);
    }

    public void SpawnBigScoreMessage(int _score, Vector3 _pos)
    {
        ctlBaseUI.SpawnBigScoreMessage(_score, _pos);
    }

    public void SpawnComboScoreMessage(int _score, Vector3 _pos)
    {
        ctlBaseUI.SpawnComboScoreMessage(_score, _pos);
    }

    public void ShowItemAlert(TYPE_ITEM _type, float _effDuration)
    {
        ctlBaseUI.ShowItemAlert(_type, _effDuration);
    }

    public void UpdateStatus()
    {
        ctlBaseUI.UpdateStatus();
    }

    public ParamControl ctlCarParam
    {
        get { return ctlCar.ctlParam; }
    }

    public BtnJump btnJump
    {
        get { return ctlBaseUI.btnJump; }
    }

    public BtnSkill btnSkill
    {
        get { return ctlBaseUI.btnSkill; }
    }

    /// <summary>
    /// Does nothing in this class; subclasses may override it.
    /// </summary>
    protected virtual void OnClick_RetryInPausePanel(EUIEvent _e)
    {

    }

    protected virtual void OnClick_ExitInGame(EUIEvent _e)
    {

    }

    /// <summary>
    /// Stores the quality chosen in the UI in the global setting.
    /// </summary>
    private void OnUIEvent_ChangeGameQuality(EUIEvent e)
    {
        G.gameQuality = e.quality;
    }
    #endregion
}
