/*
 * Drives the lobby scene. Awake prepares global state and, when a user id exists, collects the
 * opener components. InitScene settles which chapter and stage to show, registers event listeners
 * and builds an ordered list of init steps, chosen from flags left by the previous screen.
 * PlayNextInitSchedule runs that list one step at a time: each step calls it again once its map
 * build, popup or animation finishes, and the end of the list dispatches CompleteLobbyInitAll.
 * Afterwards the managers those steps created receive routed touches, while event handlers switch
 * chapters, rebuild crazy maps, send character changes, and return to the title on any chapter or
 * crazy info failure.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SceneLobby : BaseScene
{
    /// <summary>
    /// A uniform scale of 2 on every axis, exposed as a shared constant.
    /// </summary>
    public static readonly Vector3 CHARACTER_SCALE = Vector3.one * 2.0f;

    //-----------------------------------------------------
    // member variables.
    //-----------------------------------------------------
    private GameObject uiRoot;
    /// <summary>
    /// Assigned only in InitStep_SceneChanger, so every use of it here assumes that init step has
    /// already run.
    /// </summary>
    private LobbySceneChanger sceneChanger;
    /// <summary>
    /// Awake fetches these four openers from this GameObject, but only when a user id is present;
    /// the InitStep_Open* steps call them.
    /// </summary>
    private LobbyNoticeOpener noticeOpener;
    private LobbyAttendOpener attendOpener;
    private LobbyLeagueRestartOpener leagueRestartOpener;
    private LobbyLeagueRewardOpener leagueRewardOpener;

    /// <summary>
    /// The ordered init steps, rebuilt by one of the Init*Scheduler methods. Each step must end by
    /// calling PlayNextInitSchedule, directly or from a callback, or the chain stops at that step.
    /// </summary>
    private List<Action> initScheduler;
    /// <summary>
    /// A value of -1 means no step has run yet or the list has finished. PlayNextInitSchedule
    /// increments it before each step, so the first step runs at index 0.
    /// </summary>
    private int curScheduleIndex;

    /// <summary>
    /// InitStep_SceneManagers creates the home and race managers, and the map steps create the
    /// stage and crazy managers. Each is null until its step runs, which is why every schedule
    /// builds the maps before the scene managers and the scene changer.
    /// </summary>
    public LobbyHomeMgr HomeMgr { get; private set; }
    public LobbyStageMgr StageMgr { get; private set; }
    public LobbyCrazyMgr CrazyMgr { get; private set; }
    public LobbyRaceMgr RaceMgr { get; private set; }
    public LobbyCommonMgr CommonMgr { get; private set; }

    /// <summary>
    /// Starts as a no-op lambda and is pointed at RequestChapterInfo in Awake. Every schedule's
    /// first step and CreateStageMap go through this field, so replacing it changes how chapter
    /// data is fetched. The arguments are the adventure chapter id, the crazy chapter id, a success
    /// callback taking the stage and crazy maps, and a failure callback.
    /// </summary>
    private Action<int, int, Action<DMap, DMap>, Action> chapterInfoRequestAction =
        (int _advChapterID, int _crazyChapterID, Action<DMap, DMap> _onSuccess, Action _onFail) =>
    {
    };

    /// <summary>
    /// Set only by OnChangeLobbyScene; while it is None, OnPress and OnClick route nothing to the
    /// managers.
    /// </summary>
    private LobbySceneType curSceneType = LobbySceneType.None;

    //-----------------------------------------------------
    // override methods for initialize. (derived from BaseScene.)
    //-----------------------------------------------------
    void Awake()
    {
        // Global setup, lighting, scene type and the mini loading popup come before the user
        // check, so they are in place even when the method returns early below.
        G.Init();

        SingletonMB<LightControl>.instance.SetDefaultLight();

        sceneType = TYPE_SCENE.Lobby;

        PopupControl.InitMiniLoadingPopup();

        // Looked up by name once here; CreateCrazyMap and InitStep_SceneManagers look it up again
        // into locals.
        uiRoot = GameObject.Find("UI Root");


        // Swapped in before any schedule exists, so the first schedule step reaches the real
        // request instead of the no-op default.
        chapterInfoRequestAction = RequestChapterInfo;

        // Without a user id the stored user data is cleared and Awake stops here: the openers are
        // not fetched and CheckDB is not called.
        if ( string.IsNullOrEmpty(UserStorage.User.userId) ) {
            UserStorage.Clear();
            return;
        }

        noticeOpener = GetComponent<LobbyNoticeOpener>();
        attendOpener = GetComponent<LobbyAttendOpener>();
        leagueRestartOpener = GetComponent<LobbyLeagueRestartOpener>();
        leagueRewardOpener = GetComponent<LobbyLeagueRewardOpener>();

        CheckDB(null);
    }

    /// <summary>
    /// Undoes AddListeners, using the same five event and handler pairs.
    /// </summary>
    protected override void OnDestroyBefore()
    {
        RemoveListeners();
    }

    /// <summary>
    /// Resolves the saved chapter and stage when none were recorded, and fills G.chapterId and the
    /// adventure stage if they are unset. It then wires listeners and helper components, and
    /// finally builds and starts the init schedule.
    /// </summary>
    protected override void InitScene()
    {
        base.InitScene();

        // Ad precaching starts on every scene init, before the saved-state checks below.
        AdService.impl.StartPrecaching();

        // A value of -1 means no chapter was recorded. A first registration starts at stage 1;
        // otherwise the last unlocked stage is used, capped at the final stage of CHAPTER_LIMIT.
        // For example, with lastUnlockStageID 63 and a limit chapter ending at 60, the stored
        // stage becomes 60, and the chapter is then derived from that stage.
        if ( UserStorage.Game.lastEnteredChapterId == -1 ) {
            if (G.isFirstAccessRegist) {
                // 初回起動時は1にセットする。
                UserStorage.Game.lastPlacedStageId = 1;
            } else {
                UserStorage.Game.lastPlacedStageId = G.ME.lastUnlockStageID;

                // DAdvClearRewardがNULL以外の原因でアプリ終了していた場合、次のチャプター解放前だった際に次のチャプター分まで解放されてしまうため回避する。
                int finalStageIDOfLimitChapter = SolvonorUtil.GetFinalStageID(DAdventureLobby.CHAPTER_LIMIT);
                if (finalStageIDOfLimitChapter < UserStorage.Game.lastPlacedStageId) {
                    UserStorage.Game.lastPlacedStageId = finalStageIDOfLimitChapter;
                }
            }

            UserStorage.Game.lastEnteredChapterId = SolvonorUtil.GetChapterID(UserStorage.Game.lastPlacedStageId);
        }

        // A chapterId of 0 means none has been chosen yet; the last entered chapter fills it, and
        // several schedules below request that value.
        if ( G.chapterId == 0 ) {
            G.chapterId = UserStorage.Game.lastEnteredChapterId; //最後に遊んだchapterに設定
        }

        if(G.LOBBY_ADV.stage == null) {
            //マップ情報が無いので、セットしておく。
            G.LOBBY_ADV.InitStage(UserStorage.Game.lastPlacedStageId);
        }


        // Listeners are registered before the schedule starts, so chapter and crazy events can
        // arrive while init steps are still running.
        AddListeners();

        //アクティベートしているキャラを変更するアクティベーター を初期化
        GetComponent<LobbySceneChangeCharacterAct>().Init();
        
        // Init is called on the LobbyLeagueRestartOpener component that Awake stored in
        // leagueRestartOpener.
        GetComponent<LobbyLeagueRestartOpener>().Init();

        // Each checker is initialised once per scene init, before any schedule step runs.
        GetComponent<NewAchievementChecker>().Init();
        GetComponent<NewCompletedCollectionChecker>().Init();
        GetComponent<NewLuckySpinChecker>().Init();
        GetComponent<NewFreeEventShopItemChecker>().Init();
        GetComponent<RaceChallengeChecker>().Init();
        GetComponent<AdCubistalAmountChecker>().Init();


        // InitScheduler leaves curScheduleIndex at -1, so this first call advances to step 0.
        InitScheduler();
        PlayNextInitSchedule();
    }

    /// <summary>
    /// Each handler registered here must be removed with the identical event type and method in
    /// RemoveListeners.
    /// </summary>
    private void AddListeners()
    {
        //イベントリスナーを登録
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_STAGE_CHAPTER, OnClickStageChapter);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_CRAZY_CHAPTER, OnClickCrazyChapter);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.REQUEST_CREATING_CRAZY_MAP, OnRequestCreatingCrazyMap);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGED_CPE, OnChangedCPE);
    }

    private void RemoveListeners()
    {
        // When G.ED is null there is nothing to unregister from, so the method returns.
        if (G.ED == null)
        {
            return;
        }

        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_STAGE_CHAPTER, OnClickStageChapter);
        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_CRAZY_CHAPTER, OnClickCrazyChapter);
        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.REQUEST_CREATING_CRAZY_MAP, OnRequestCreatingCrazyMap);
        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGED_CPE, OnChangedCPE);

    }

    /// <summary>
    /// The default implementation behind chapterInfoRequestAction: each call creates a new
    /// ChapterInfoRequest and passes the callbacks straight through.
    /// </summary>
    private void RequestChapterInfo(int _advChapterID, int _crazyChapterID, Action<DMap, DMap> _onSuccess, Action _onFail)
    {
        ChapterInfoRequest request = new ChapterInfoRequest();
        request.RequestInfo(_advChapterID, _crazyChapterID, _onSuccess, _onFail);
    }

    /// <summary>
    /// When the requested chapter differs from G.chapterId, chapter info is fetched while keeping
    /// the loaded crazy chapter. The stage id is then clamped into that chapter and the stage map
    /// rebuilt, before the Stage scene is shown and _onEnd runs. For the current chapter, only the
    /// scene switch and _onEnd happen. A failed request goes to the title, and _onEnd is not
    /// called.
    /// </summary>
    private void CreateStageMap(int _chapterID, int _stageID, Action _onEnd)
    {
        if ( G.chapterId != _chapterID ) {
            chapterInfoRequestAction(
                _chapterID,
                G.LOBBY_CRA.id,
                (DMap _stageMap, DMap _crazyMap) =>
                {
                    int validStageID = ConvertToValidStageID(_stageID, _chapterID);
                    StageMgr.CreateStageMap(
                        validStageID, 
                        _stageMap,
                        () =>
                        {
                            sceneChanger.ChangeScene(LobbySceneType.Stage);
                            _onEnd();
                        }
                    );
                },
                OnFail_ChapterInfoRequest
            );
        } else {
            sceneChanger.ChangeScene(LobbySceneType.Stage);
            _onEnd();
        }
    }

    /// <summary>
    /// Keeps _stageID if it lies within the chapter's first..final range; otherwise returns the
    /// chapter's first stage. With a chapter spanning 11 to 20, stage 15 stays 15, while stage 25
    /// or stage 3 becomes 11.
    /// </summary>
    private int ConvertToValidStageID(int _stageID, int _chapterID)
    {
        int firstStageIDOfTargetChapter = SolvonorUtil.GetFirstStageID(_chapterID);
        int finalStageIDOfTargetChapter = SolvonorUtil.GetFinalStageID(_chapterID);
        int validStageID = _stageID; 
        if (_stageID < firstStageIDOfTargetChapter || finalStageIDOfTargetChapter < _stageID) {
            validStageID = firstStageIDOfTargetChapter;
        }

        return validStageID;
    }

    /// <summary>
    /// No code in this class calls OnPress, OnClick or OnDrag; they carry the signatures of
    /// UICamera touch messages. The scene changer sees every press, then the press is forwarded,
    /// with one captured position, to the manager of curSceneType only.
    /// </summary>
    private void OnPress(bool _isDown)
    {
        sceneChanger.OnPress(_isDown); //ここでするのは、カメラの移動中に触ってもいい包にするため。

        Vector2 pos = UICamera.currentTouch.pos; //もしかしたら、座標が遅れて届く場合があるので、タッチデバイスの座標を保持させておく。

        if (curSceneType == LobbySceneType.Home) {
            HomeMgr.OnPress(pos, _isDown);
        }
        else if (curSceneType == LobbySceneType.Stage) {
            StageMgr.OnPress(pos, _isDown);
        }
        else if (curSceneType == LobbySceneType.Crazy) {
            CrazyMgr.OnPress(pos, _isDown);
        }
        else if (curSceneType == LobbySceneType.Race) {
            RaceMgr.OnPress(pos, _isDown);
        }
    }

    /// <summary>
    /// The click position comes from UICamera.currentTouch and goes only to the manager of the
    /// active lobby scene; the scene changer is not involved in clicks.
    /// </summary>
    private void OnClick()
    {
        Vector2 pos = UICamera.currentTouch.pos;

        if (curSceneType == LobbySceneType.Home) {
            HomeMgr.OnClick(pos);
        }
        else if (curSceneType == LobbySceneType.Stage) {
            StageMgr.OnClick(pos);
        }
        else if (curSceneType == LobbySceneType.Crazy) {
            CrazyMgr.OnClick(pos);
        }
        else if (curSceneType == LobbySceneType.Race) {
            RaceMgr.OnClick(pos);
        }
    }

    /// <summary>
    /// Drag deltas go only to the scene changer, never to the per-scene managers.
    /// </summary>
    private void OnDrag(Vector2 _delta)
    {
        //カメラL/Rの移動
        sceneChanger.OnDrag(_delta);
    }

    /// <summary>
    /// Records the scene used for touch routing and sets the battery type. Home and Stage share
    /// normal, while Crazy and Race each get their own type; any other scene value leaves
    /// batteryType unchanged.
    /// </summary>
    private void OnChangeLobbyScene(EUIEvent _e)
    {
        curSceneType = _e.lobbySceneType;

        //シーンごとのバッテリー設定
        if ( curSceneType == LobbySceneType.Home ) {
            G.batteryType = TYPE_BATTERY.normal;
        }
        else if ( curSceneType == LobbySceneType.Stage ) {
            G.batteryType = TYPE_BATTERY.normal;
        }
        else if ( curSceneType == LobbySceneType.Crazy ) {
            G.batteryType = TYPE_BATTERY.crazy;
        }
        else if ( curSceneType == LobbySceneType.Race ) {
            G.batteryType = TYPE_BATTERY.race;
        }
    }

    /// <summary>
    /// Opens the clicked chapter at the last played stage. CreateStageMap swaps that stage for the
    /// chapter's first stage when it lies outside the chapter, and CompleteStageMapCreation is
    /// dispatched only after the scene switch.
    /// </summary>
    private void OnClickStageChapter(EUIEvent _e)
    {
        CreateStageMap(_e.chapterID, UserStorage.Game.lastPlayedStageId, () =>
        {
            G.DispatchEvent(EventCreator.CompleteStageMapCreation());
        });
    }

    /// <summary>
    /// A different crazy chapter is requested and then built in OnSuccess_CrazyInfoRequest. For the
    /// chapter already loaded, CreateCrazyMap is only re-dispatched, with no rebuild and no scene
    /// change.
    /// </summary>
    private void OnClickCrazyChapter(EUIEvent _e)
    {
        //クレイジーマップの更新
        if ( G.LOBBY_CRA.id != _e.chapterID ) {
            ChapterInfoRequest request = new ChapterInfoRequest();
            request.RequestCrazyInfo(
                _e.chapterID, 
                OnSuccess_CrazyInfoRequest,
                OnFail_CrazyInfoRequest
            );
        } else {
            G.DispatchEvent(EventCreator.CreateCrazyMap());
        }
    }

    /// <summary>
    /// Unlike OnClickCrazyChapter, this always requests and rebuilds, even for the crazy chapter
    /// already loaded.
    /// </summary>
    private void OnRequestCreatingCrazyMap(EUIEvent _e)
    {
        ChapterInfoRequest request = new ChapterInfoRequest();
        request.RequestCrazyInfo(
            _e.chapterID, 
            OnSuccess_CrazyInfoRequest,
            OnFail_CrazyInfoRequest
        );
    }

    /// <summary>
    /// The returned map is given to CrazyMgr with the character placed at G.LOBBY_CRA.stage.id, so
    /// that stage must be non-null here. Once the map is built, CreateCrazyMap is dispatched and
    /// the camera moves to the Crazy scene.
    /// </summary>
    private void OnSuccess_CrazyInfoRequest(DMap _crazyMap)
    {
        CrazyMgr.CreateCrazyMap(_crazyMap, G.LOBBY_CRA.stage.id, ()=>
        {
            G.DispatchEvent(EventCreator.CreateCrazyMap());
            sceneChanger.ChangeScene(LobbySceneType.Crazy);
        });
    }

    /// <summary>
    /// Any crazy info failure leaves the lobby for the title screen.
    /// </summary>
    private void OnFail_CrazyInfoRequest()
    {
        SceneChanger.ChangeToTitle();
    }

    /// <summary>
    /// Sends the newly selected car pid (cpeType 1, key "nc") or pet pid (cpeType 2, key "np") to
    /// the server under a block popup; any other cpeType sends an empty parameter set. The
    /// completion and error handlers both only close the block popup, so no local state depends on
    /// the reply.
    /// </summary>
    private void OnChangedCPE(EUIEvent _e)
    {
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

        DRequestParam param = new DRequestParam();
        if (_e.cpeType == 1) {
            param.Add("nc", G.ME.car.pid);
        } else if (_e.cpeType == 2) {
            param.Add("np", G.ME.pet.pid);
        }
        GSApi.impl.ChangeCharacter(param, ProcChangedCPE_Complete, ProcChangedCPE_Error);
    }

    void ProcChangedCPE_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
    }

    void ProcChangedCPE_Complete(Dictionary<string, object> _json)
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
    }

    IEnumerator CheckGarbage()
    {
        while (true)
        {
            System.GC.Collect();
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Resets every one-shot flag that InitScheduler reads, so a later entry without new flags
    /// takes the normal schedule. It runs after the schedule is built, which is why the schedules
    /// copy any flag they need into locals or parameters first.
    /// </summary>
    private void ClearScheduleFlags()
    {
        G.curPlayingAdvStage = 0;
        G.isNewAdvChapterOpen = false;
        G.isNewAdvStageOpen = false;
        G.isAdvRetry = false;
        G.isAdvNextStage = false;
        DCrazyLobby.IsCrazyFailed = false;
        DCrazyLobby.FailedCrazyID = -1;
        DCrazyLobby.Continue = false;
        G.openStageReadyPopup = false;
        G.openCrazyReadyPopup = false;
        G.openReadyPopupRace2 = false;
        G.openReadyPopupRace5 = false;
        G.openRaceReplay = false;
        G.fromTitle = false;
    }

    /// <summary>
    /// Advances to the next step. Past the last step, it resets the index to -1 and dispatches
    /// CompleteLobbyInitAll. With three steps, indices 0, 1 and 2 run, and the fourth call reaches
    /// 3, which ends the list.
    /// </summary>
    private void PlayNextInitSchedule()
    {
        curScheduleIndex++;
        if ( initScheduler.Count <= curScheduleIndex ) {
            curScheduleIndex = -1;

            G.DispatchEvent(EventCreator.CompleteLobbyInitAll());

            return;
        }

        StartCoroutine(PlayNextInitSchedule_());
    }

    /// <summary>
    /// Step 0 runs in the same frame the coroutine starts, since nothing is yielded before it.
    /// Later steps wait for the end of the current frame, so a step that advances synchronously
    /// does not nest the next one inside itself. The block popup covers only that wait and is
    /// closed just before the step runs.
    /// </summary>
    private IEnumerator PlayNextInitSchedule_()
    {
        //2フレーム目以降はブロックポップアップを出して、遅延を挟んだ後、スケジュールを実行する
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

        if ( 0 < curScheduleIndex ) {
            //2フレーム目なら1フレームだけ待つ
            yield return new WaitForEndOfFrame();
        }

        //実行される直前にブロックポップアップを閉じる。
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

        //呼び出すときには、プロパティによる上書きを考慮して、毎回メンバを参照する
        initScheduler[curScheduleIndex]();
    }

    /// <summary>
    /// Picks one schedule from the flags left by the previous screen, in this priority: new chapter
    /// opened, new stage opened, stage ready popup, crazy failure, crazy continue, a ready popup
    /// type, crazy completion, race replay, arrival from the title, and otherwise the normal
    /// schedule. Every branch ends with ClearScheduleFlags.
    /// </summary>
    private void InitScheduler()
    {
        if ( G.isNewAdvChapterOpen ) {
            if ( G.isAdvNextStage ) {
                // 次のステージプレイ時にチャプターが解放されていた場合
                // 最後にクリアしたステージのクリア報酬 → 背景変更とチャプター解放ポップアップ → バトル開始ポップアップ(IngameUIにて) の流れになるようスケジュールを組む
                InitNewAdvChapterOpenScheduler(true);
            } else
            {
                InitNewAdvChapterOpenScheduler(false);
            }
            ClearScheduleFlags();
            return;
        }

        if ( G.isNewAdvStageOpen ) {
            if ( G.isAdvRetry || G.isAdvNextStage ) {
                // リトライ時、次のステージプレイ時にチャプターを跨がない時に、直前のクリアで新しいステージが解放されていた場合
                // カメラ回転して地下から移動した後、ステージ開放ポップアップ → バトル開始ポップアップ(IngameUIにて) の流れになるようスケジュールを組む。
                InitNewAdvStageOpenAndReadyScheduler();
            } else
            {
                InitNewAdvStageOpenScheduler();
            }
            ClearScheduleFlags();
            return;
        }

        // openStageReadyPopup is expected together with isAdvRetry or isAdvNextStage; with neither
        // flag set, the error is logged and the normal schedule is used.
        if ( G.openStageReadyPopup ) {
            if ( G.isAdvRetry ) {
                InitAdv_RetryScheduler();
            } else if ( G.isAdvNextStage ) {
                InitAdv_NextStageScheduler();
            } else {
                Debug.LogError("true == G.openStageReadyPopup && (false == G.isAdvRetry || false == G.isAdvNextStage)");
                InitNormalScheduler();
            }

            ClearScheduleFlags();
            return;
        }


        // Computed even when the crazy-failure branch wins, because that branch passes on whether
        // the crazy ready popup was requested. For example, with openReadyPopupRace2 and
        // openCrazyReadyPopup both set, the result is gameReadyRace2, so a failed crazy stage gets
        // false for _gameReady.
        TYPE_POPUP readyPopupType = GetReadyPopupType();
        if ( DCrazyLobby.IsCrazyFailed ) {
            if ( readyPopupType == TYPE_POPUP.gameReadyCrazy ) {
                InitCrazyFailScheduler(DCrazyLobby.FailedCrazyID, true);
            } else {
                InitCrazyFailScheduler(DCrazyLobby.FailedCrazyID, false);
            }
        }
        else if ( DCrazyLobby.Continue )
        {
            InitCrazyContinueScheduler();
        }
        else if ( readyPopupType != TYPE_POPUP.none )
        {
            InitGameReadyScheduler(readyPopupType);
        }
        else if ( DCrazyLobby.IsCrazyComplete )
        {
            InitCrazyCompleteScheduler();
        }
        else if( G.openRaceReplay) // ゴーストプレイ後 ゲストユーザー削除で OpenRaceReplay(); が起こるので、 focusされた時に開くスケジュールだと、ポップアップが二個出てしまう。
        {
            InitRaceReplayEndScheduler();
        }
        else if (G.fromTitle)
        {
            InitFirstEnterScheduler();
        }
        else
        {
            InitNormalScheduler();
        }

        ClearScheduleFlags();
    }

    /// <summary>
    /// The schedule used when arriving from the title. It matches the normal schedule, except that
    /// the crazy chapter comes from the saved lastPlacedCrazyChapterID and a notice step follows
    /// the promotions. Maps are built before the managers and the scene changer, and CloseLoading
    /// comes before every popup step.
    /// </summary>
    private void InitFirstEnterScheduler()
    {
        initScheduler = new List<Action>();

        // This step advances only through OnSuccess_ChapterInfoRequest; on failure the player goes
        // to the title and the rest of the list never runs.
        initScheduler.Add(
            ()=>
            {
                //最後に遊んだチャプターを強制的に更新させる
                chapterInfoRequestAction(
                    UserStorage.Game.lastEnteredChapterId,
                    UserStorage.Game.lastPlacedCrazyChapterID,
                    OnSuccess_ChapterInfoRequest,
                    OnFail_ChapterInfoRequest
                );
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_LoadBundles();
            }
        );

        initScheduler.Add(
            ()=>
            {
                //最後に遊んだアドベンチャーステージのマップをセット
                InitStep_StageMap(UserStorage.Game.lastPlacedStageId, G.LOBBY_ADV.map);
            }
        );

        initScheduler.Add(
            ()=>
            {
                //最後に遊んだクレイジーステージのマップをセット。
                InitStep_CrazyMap();
            }
        );

        initScheduler.Add(
            ()=>
            {
                //マップ生成以降のイベントを受け付けるマネージャを起動する。
                InitStep_SceneManagers();
            }
        );

        initScheduler.Add(
            ()=>
            {
                //カメラが移動するので、マップ生成が終わってから、シーンカメラ移動を開始する。
                InitStep_SceneChanger();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_CloseLoading();
            }
        );


        initScheduler.Add(
            () =>
            {
                InitStep_ClearYesterdayNoticeIDs();
            }
        );
        initScheduler.Add(
            () =>
            {
                InitStep_OpenmonthlyReward();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenAttend();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotionReward();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotion();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenNotice();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueRestart();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueReward();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_AdvClearReward();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_CheckTutorials();
            }
        );

        // Reset so that the first PlayNextInitSchedule call lands on index 0 of the new list.
        curScheduleIndex = -1;
    }

    /// <summary>
    /// The default schedule. It refreshes the last entered adventure chapter alongside the loaded
    /// crazy chapter, builds both maps, starts the managers and the scene changer, and closes
    /// loading. It then runs the daily and reward popups, any pending adventure clear reward, and
    /// the tutorial check.
    /// </summary>
    private void InitNormalScheduler()
    {
        initScheduler = new List<Action>();

        initScheduler.Add(
            ()=>
            {
                //最後に遊んだチャプターを強制的に更新させる
                chapterInfoRequestAction(
                    UserStorage.Game.lastEnteredChapterId,
                    G.LOBBY_CRA.id, //クレイジーの方はそのままでいいだろ
                    OnSuccess_ChapterInfoRequest,
                    OnFail_ChapterInfoRequest
                );
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_LoadBundles();
            }
        );

        initScheduler.Add(
            ()=>
            {
                //最後に遊んだアドベンチャーステージのマップをセット
                InitStep_StageMap(UserStorage.Game.lastPlacedStageId, G.LOBBY_ADV.map);
            }
        );

        initScheduler.Add(
            ()=>
            {
                //最後に遊んだクレイジーステージのマップをセット。
                InitStep_CrazyMap();
            }
        );

        initScheduler.Add(
            ()=>
            {
                //マップ生成以降のイベントを受け付けるマネージャを起動する。
                InitStep_SceneManagers();
            }
        );

        initScheduler.Add(
            ()=>
            {
                //カメラが移動するので、マップ生成が終わってから、シーンカメラ移動を開始する。
                InitStep_SceneChanger();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_CloseLoading();
            }
        );


        initScheduler.Add(
            () =>
            {
                InitStep_ClearYesterdayNoticeIDs();
            }
        );
        initScheduler.Add(
            () =>
            {
                InitStep_OpenmonthlyReward();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenAttend();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotionReward();
            }
        );
        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotion();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueRestart();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueReward();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_AdvClearReward();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_CheckTutorials();
            }
        );

        curScheduleIndex = -1;
    }

    /// <summary>
    /// Follows the loading order of the normal schedule, but requests G.chapterId, has no adventure
    /// clear reward step, and finishes with the ready act for _readyPopupType.
    /// </summary>
    private void InitGameReadyScheduler(TYPE_POPUP _readyPopupType)
    {
        initScheduler = new List<Action>();

        // Copied now because ClearScheduleFlags resets G.openCrazyReadyPopup right after this
        // schedule is built, before the crazy map step runs.
        bool continueOpeningCrazyReadyPopup = G.openCrazyReadyPopup;


        initScheduler.Add(
            ()=>
            {
                //最後に遊んだチャプターを強制的に更新させる
                chapterInfoRequestAction(
                    G.chapterId,
                    G.LOBBY_CRA.id, //クレイジーの方はそのままでいいだろ
                    OnSuccess_ChapterInfoRequest,
                    OnFail_ChapterInfoRequest
                );
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_LoadBundles();
            }
        );

        initScheduler.Add(
            ()=>
            {
                // ここで帰ってきたもの
                // ・ストーリー , 次のステージに進む

                //最後に遊んだアドベンチャーステージのマップをセット
                InitStep_StageMap(UserStorage.Game.lastPlacedStageId, G.LOBBY_ADV.map);
            }
        );

        initScheduler.Add(
            ()=>
            {
                //最後に遊んだクレイジーステージのマップをセット。
                InitStep_CrazyMap(continueOpeningCrazyReadyPopup);
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_SceneManagers();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_SceneChanger();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_CloseLoading();
            }
        );


        initScheduler.Add(
            () =>
            {
                InitStep_ClearYesterdayNoticeIDs();
            }
        );
        initScheduler.Add(
            () =>
            {
                InitStep_OpenmonthlyReward();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenAttend();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotionReward();
            }
        );
        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotion();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueRestart();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueReward();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_CheckTutorials();
            }
        );

        initScheduler.Add(
            ()=>
            {
                // _readyPopupType is captured from the parameter, so clearing the flags it came
                // from does not change it.
                InitStep_PlayGameReadyAct(_readyPopupType);
            }   
        );


        curScheduleIndex = -1;
    }

    /// <summary>
    /// The retry path. The chapter stays G.chapterId and the stage stays lastPlacedStageId, both
    /// captured when the schedule is built. After the usual popups and the clear reward step, it
    /// plays the ready act on that same stage.
    /// </summary>
    private void InitAdv_RetryScheduler()
    {
        initScheduler = new List<Action>();

        int nextStageID = UserStorage.Game.lastPlacedStageId;
        int chapterID = G.chapterId; //チャプターを跨がないので現在のチャプターのままでいい
        int stageIdBeforeMove = UserStorage.Game.lastPlacedStageId;

        initScheduler.Add(
            ()=>
            {
                //最後に遊んだチャプターを強制的に更新させる
                chapterInfoRequestAction(
                    chapterID,
                    G.LOBBY_CRA.id, //クレイジーの方はそのままでいいだろ
                    OnSuccess_ChapterInfoRequest,
                    OnFail_ChapterInfoRequest
                );
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_LoadBundles();
            }
        );

        initScheduler.Add(
            ()=>
            {
                //LastPlacedStageIdで固定でＯＫ
                InitStep_StageMap(stageIdBeforeMove, G.LOBBY_ADV.map);
            }
        );

        initScheduler.Add(
            ()=>
            {
                //最後に遊んだクレイジーステージのマップをセット。
                InitStep_CrazyMap();
            }
        );

        initScheduler.Add(
            ()=>
            {
                //マップ生成以降のイベントを受け付けるマネージャを起動する。
                InitStep_SceneManagers();
            }
        );

        initScheduler.Add(
            ()=>
            {
                //カメラが移動するので、マップ生成が終わってから、シーンカメラ移動を開始する。
                InitStep_SceneChanger();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_CloseLoading();
            }
        );


        initScheduler.Add(
            () =>
            {
                InitStep_ClearYesterdayNoticeIDs();
            }
        );
        initScheduler.Add(
            () =>
            {
                InitStep_OpenmonthlyReward();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenAttend();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotionReward();
            }
        );
        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotion();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueRestart();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueReward();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_AdvClearReward();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_CheckTutorials();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_PlayAdvReadyAct(nextStageID);
            }
        );


        curScheduleIndex = -1;
    }

    /// <summary>
    /// True while an adventure clear reward is waiting to be shown; the reward steps set
    /// G.advClearReward to null when the reward panel closes.
    /// </summary>
    private bool IsAdvClearReward()
    {
        return null != G.advClearReward;
    }

    /// <summary>
    /// The next-stage path. The target is lastPlacedStageId + 1, and the chapter containing it is
    /// requested, so crossing into a new chapter loads that chapter. For example, with chapter 2
    /// spanning stages 11 to 20 and lastPlacedStageId 20, the target is 21 in chapter 3. Stage 20
    /// lies outside chapter 3, so the map opens on chapter 3's first stage.
    /// </summary>
    private void InitAdv_NextStageScheduler()
    {
        initScheduler = new List<Action>();

        // Built once from the saved stage; the same nextStageID feeds the chapter request, the
        // reward branch below and the final ready act.
        int nextStageID = UserStorage.Game.lastPlacedStageId + 1;

        int chapterID = SolvonorUtil.GetChapterID(nextStageID);
        int stageIdBeforeMove = ConvertToValidStageID(UserStorage.Game.lastPlacedStageId, chapterID);
        // もしAdvClearReward表示時にアプリが閉じられた場合POPUPが出てくる状態でロビーが開くが、
        // StageMgrが初期化し直され、PlayAct_AdvClearReward()のコールバックが消滅してしまい、報酬表示が出来なくなるため回避。
        if ( IsAdvClearReward() ) {
            chapterID = G.chapterId;
            stageIdBeforeMove = UserStorage.Game.lastPlacedStageId;
        }

        initScheduler.Add(
            ()=>
            {
                //次ステージを含む正しいチャプターを請求する。
                chapterInfoRequestAction(
                    chapterID,
                    G.LOBBY_CRA.id, //クレイジーの方はそのままでいいだろ
                    OnSuccess_ChapterInfoRequest,
                    OnFail_ChapterInfoRequest
                );
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_LoadBundles();
            }
        );

        initScheduler.Add(
            ()=>
            {
                // advClearRewardが、処理中の場合 PlayAct_AdvClearReward()の中で、ステージ生成していたのを移動してきました。
                // こちらだと画面遷移後、動作していなくてはならない処理は最後まで完了してくれるのでOKだと思ったので。
                // LastPlacedStageIdで固定でＯＫ
                InitStep_StageMap(stageIdBeforeMove, G.LOBBY_ADV.map);
            }
        );

        initScheduler.Add(
            ()=>
            {
                //最後に遊んだクレイジーステージのマップをセット。
                InitStep_CrazyMap();
            }
        );

        initScheduler.Add(
            ()=>
            {
                //マップ生成以降のイベントを受け付けるマネージャを起動する。
                InitStep_SceneManagers();
            }
        );

        initScheduler.Add(
            ()=>
            {
                //カメラが移動するので、マップ生成が終わってから、シーンカメラ移動を開始する。
                InitStep_SceneChanger();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_CloseLoading();
            }
        );



        initScheduler.Add(
            () =>
            {
                InitStep_ClearYesterdayNoticeIDs();
            }
        );
        initScheduler.Add(
            () =>
            {
                InitStep_OpenmonthlyReward();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenAttend();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotionReward();
            }
        );
        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotion();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueRestart();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueReward();
            }
        );

        // チャプターを跨いでいないか判定
        int nextChapterID = SolvonorUtil.GetChapterID(nextStageID);
        // Compared against G.chapterId at build time. A target in a later chapter uses
        // InitStep_AdvClearRewardBeforeNextChapter, which also moves the map into that chapter;
        // otherwise the plain reward step is used. With target 21 in chapter 3 while G.chapterId
        // is 2, the first branch is taken.
        if ( G.chapterId < nextChapterID ) {
            // 直前で超えたステージ分クリア報酬を表示
            initScheduler.Add(
                () =>
                {
                    InitStep_AdvClearRewardBeforeNextChapter();
                }
            );
        } else {
            // 直前のステージクリア報酬を表示
            initScheduler.Add(
                () =>
                {
                    InitStep_AdvClearReward();
                }
            );
        }

        initScheduler.Add(
            ()=>
            {
                InitStep_CheckTutorials();
            }
        );

        initScheduler.Add(
            ()=>
            {
                // The ready act targets the next stage even when the map was opened on an earlier
                // one.
                InitStep_PlayAdvReadyAct(nextStageID);
            }
        );


        curScheduleIndex = -1;
    }

    /// <summary>
    /// The crazy completion path. It requests the chapter named in DCrazyLobby.completeInfo rather
    /// than the loaded crazy chapter, and places the crazy character at completeInfo.stageID. It
    /// ends with the completion act instead of the tutorial check.
    /// </summary>
    private void InitCrazyCompleteScheduler()
    {
        initScheduler = new List<Action>();

        initScheduler.Add(
            ()=>
            {
                //最後に遊んだチャプターを強制的に更新させる
                chapterInfoRequestAction(
                    G.chapterId, //アドベンチャーはそのままでいいだろ
                    DCrazyLobby.completeInfo.chapterID, //クレイジーを指定
                    OnSuccess_ChapterInfoRequest,
                    OnFail_ChapterInfoRequest
                );
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_LoadBundles();
            }
        );

        initScheduler.Add(
            ()=>
            {
                //最後に遊んだアドベンチャーステージのマップをセット
                InitStep_StageMap(UserStorage.Game.lastPlacedStageId, G.LOBBY_ADV.map);
            }
        );

        initScheduler.Add(
            ()=>
            {
                //クレイジーを完了した場合に遊んだ最後のクレイジーステージのマップをセット。
                InitStep_CompleteCrazyMap();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_SceneManagers();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_SceneChanger();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_CloseLoading();
            }
        );


        initScheduler.Add(
            () =>
            {
                InitStep_ClearYesterdayNoticeIDs();
            }
        );
        initScheduler.Add(
            () =>
            {
                InitStep_OpenmonthlyReward();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenAttend();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotionReward();
            }
        );
        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotion();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueRestart();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueReward();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_PlayCrazyCompleteAct();
            }
        );

        curScheduleIndex = -1;
    }

    /// <summary>
    /// The crazy failure path. _failedCrazyID arrives as a parameter because ClearScheduleFlags
    /// resets DCrazyLobby.FailedCrazyID to -1 before these steps run. After the scene changer
    /// exists, the crazy character is hidden and the map holder is set to the failed id. The fail
    /// act runs last, with _gameReady passed through to it.
    /// </summary>
    private void InitCrazyFailScheduler(int _failedCrazyID, bool _gameReady)
    {
        initScheduler = new List<Action>();


        initScheduler.Add(
            ()=>
            {
                //最後に遊んだチャプターを強制的に更新させる
                chapterInfoRequestAction(
                    UserStorage.Game.lastEnteredChapterId, //アドベンチャーはそのままでいいだろ
                    G.LOBBY_CRA.id, //クレイジーの方は、編集など、するすべがないから、一旦サーバーの設定を使おう
                    OnSuccess_ChapterInfoRequest,
                    OnFail_ChapterInfoRequest
                );
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_LoadBundles();
            }
        );

        initScheduler.Add(
            ()=>
            {
                // 直前にクレイジーステージに失敗させてあるので、
                // ステージマップは作っておく。
                //最後に遊んだアドベンチャーステージのマップをセット
                InitStep_StageMap(UserStorage.Game.lastPlacedStageId, G.LOBBY_ADV.map);
            }
        );

        initScheduler.Add(
            ()=>
            {
                //最後に遊んだクレイジーステージのマップをセット。
                InitStep_CrazyMap();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_SceneManagers();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_SceneChanger();
            }
        );

        initScheduler.Add(
            ()=>
            {
                //カメラが移動するので、失敗後の演出用にキャラクタを隠しておく。
                InitStep_HideCharacterOnCrazyMap();
            }
        );

        initScheduler.Add(
            ()=>
            {
                // This step has no callback to wait for, so it advances straight away.
                MapHolderManagerBase<CrazyMapHolderManager>.instance.SetHolder(_failedCrazyID);
                PlayNextInitSchedule();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_CloseLoading();
            }
        );


        initScheduler.Add(
            () =>
            {
                InitStep_ClearYesterdayNoticeIDs();
            }
        );
        initScheduler.Add(
            () =>
            {
                InitStep_OpenmonthlyReward();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenAttend();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotionReward();
            }
        );
        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotion();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueRestart();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueReward();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_PlayCrazyFailAct(_gameReady);
            }
        );

        curScheduleIndex = -1;
    }

    /// <summary>
    /// The crazy continue path. It uses the same loading and popup steps as a failure but does not
    /// hide the character, then opens the crazy ready popup after a 0.5 s delay under a block
    /// popup.
    /// </summary>
    private void InitCrazyContinueScheduler()
    {
        initScheduler = new List<Action>();

        initScheduler.Add(
            ()=>
            {
                //最後に遊んだチャプターを強制的に更新させる
                chapterInfoRequestAction(
                    UserStorage.Game.lastEnteredChapterId, 
                    G.LOBBY_CRA.id, 
                    OnSuccess_ChapterInfoRequest,
                    OnFail_ChapterInfoRequest
                );
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_LoadBundles();
            }
        );

        initScheduler.Add(
            ()=>
            {
                // 直前にクレイジーステージに失敗させてあるので、
                // ステージマップは作っておく。
                //最後に遊んだアドベンチャーステージのマップをセット
                InitStep_StageMap(UserStorage.Game.lastPlacedStageId, G.LOBBY_ADV.map);
            }
        );

        initScheduler.Add(
            ()=>
            {
                //最後に遊んだクレイジーステージのマップをセット。
                InitStep_CrazyMap();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_SceneManagers();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_SceneChanger();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_CloseLoading();
            }
        );


        initScheduler.Add(
            () =>
            {
                InitStep_ClearYesterdayNoticeIDs();
            }
        );
        initScheduler.Add(
            () =>
            {
                InitStep_OpenmonthlyReward();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenAttend();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotionReward();
            }
        );
        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotion();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueRestart();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueReward();
            }
        );

        initScheduler.Add(
            ()=>
            {
                // カメラ回転が動いていたりもするので、本当の遅延でスケジュールをコントロール
                PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);    //ブロックかける

                // ActionAfterDelay waits with WaitForSeconds, which counts scaled time, so
                // Time.timeScale affects this 0.5 s wait.
                StartCoroutine(
                    ActionAfterDelay(
                        0.5f,
                        ()=>
                        {
                            PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

                            CrazyMgr.OpenReadyPopup();

                            PlayNextInitSchedule();
                        }
                    )
                );

            }
        );

        curScheduleIndex = -1;
    }

    /// <summary>
    /// The path after a race replay. The usual steps run, then after 0.5 s under a block popup the
    /// race rank popup opens, and the schedule moves on without waiting for that popup to close.
    /// </summary>
    private void InitRaceReplayEndScheduler()
    {
        initScheduler = new List<Action>();

        initScheduler.Add(
            ()=>
            {
                //最後に遊んだチャプターを強制的に更新させる
                chapterInfoRequestAction(
                    G.chapterId, 
                    G.LOBBY_CRA.id, 
                    OnSuccess_ChapterInfoRequest,
                    OnFail_ChapterInfoRequest
                );
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_LoadBundles();
            }
        );

        initScheduler.Add(
            ()=>
            {
                // 直前にクレイジーステージに失敗させてあるので、
                // ステージマップは作っておく。
                //最後に遊んだアドベンチャーステージのマップをセット
                InitStep_StageMap(UserStorage.Game.lastPlacedStageId, G.LOBBY_ADV.map);
            }
        );

        initScheduler.Add(
            ()=>
            {
                //最後に遊んだクレイジーステージのマップをセット。
                InitStep_CrazyMap();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_SceneManagers();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_SceneChanger();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_CloseLoading();
            }
        );


        initScheduler.Add(
            () =>
            {
                InitStep_ClearYesterdayNoticeIDs();
            }
        );
        initScheduler.Add(
            () =>
            {
                InitStep_OpenmonthlyReward();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenAttend();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotionReward();
            }
        );
        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotion();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueRestart();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueReward();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_CheckTutorials();
            }
        );

        initScheduler.Add(
            ()=>
            {
                // カメラ回転が動いていたりもするので、本当の遅延でスケジュールをコントロール
                PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);    //ブロックかける

                StartCoroutine(
                    ActionAfterDelay(
                        0.5f,
                        ()=>
                        {
                            PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

                            // リザルト表示
                            PopupControl.OpenPopup(TYPE_POPUP.gameRaceRank);

                            PlayNextInitSchedule();
                        }
                    )
                );
            }
        );

        curScheduleIndex = -1;
    }

    /// <summary>
    /// Runs _do once after _delay seconds. If the coroutine is stopped or this object is destroyed
    /// first, _do does not run.
    /// </summary>
    IEnumerator ActionAfterDelay(float _delay, Action _do)
    {
        yield return new WaitForSeconds(_delay);

        _do();
    }

    /// <summary>
    /// A new stage was unlocked without a retry or next-stage run. The map opens on the last placed
    /// stage, and the final step plays the unlock act for lastPlacedStageId + 1 with the ready
    /// popup flag false.
    /// </summary>
    private void InitNewAdvStageOpenScheduler()
    {
        initScheduler = new List<Action>();

        int nextStageID = UserStorage.Game.lastPlacedStageId + 1;

        initScheduler.Add(
            ()=>
            {
                chapterInfoRequestAction(
                    G.chapterId, 
                    G.LOBBY_CRA.id, 
                    OnSuccess_ChapterInfoRequest, 
                    OnFail_ChapterInfoRequest
                );
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_LoadBundles();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_StageMap(UserStorage.Game.lastPlacedStageId, G.LOBBY_ADV.map);
            }
        );

        initScheduler.Add(
            ()=>
            {
                //最後に遊んだクレイジーステージのマップをセット。
                InitStep_CrazyMap();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_SceneManagers();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_SceneChanger();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_CloseLoading();
            }
        );



        initScheduler.Add(
            () =>
            {
                InitStep_ClearYesterdayNoticeIDs();
            }
        );
        initScheduler.Add(
            () =>
            {
                InitStep_OpenmonthlyReward();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenAttend();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotionReward();
            }
        );
        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotion();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueRestart();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueReward();
            }
        );
        initScheduler.Add(
            ()=>
            {
                InitStep_AdvClearReward();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_CheckTutorials();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_PlayNewAdvStageOpenAct(false, nextStageID);
            }
        );


        curScheduleIndex = -1;
    }

    /// <summary>
    /// The same as the stage-open schedule, except the unlock act gets true for its ready popup
    /// flag. A retry targets lastPlacedStageId, and a next-stage run targets lastPlacedStageId + 1.
    /// </summary>
    private void InitNewAdvStageOpenAndReadyScheduler()
    {
        initScheduler = new List<Action>();

        // InitScheduler calls this only with one of the two flags set; with neither flag, the
        // error is logged and the target stays 0.
        int nextStageID = 0;
        if ( G.isAdvRetry ) {
            nextStageID = UserStorage.Game.lastPlacedStageId; // Retryだから同じ場所
        } else if ( G.isAdvNextStage ) {
            nextStageID = UserStorage.Game.lastPlacedStageId + 1; //次へ行くから、+1
        } else {
            Debug.LogError("false == G.isAdvRetry && false == G.isAdvNextStage");
        }


        initScheduler.Add(
            ()=>
            {
                chapterInfoRequestAction(
                    G.chapterId, 
                    G.LOBBY_CRA.id,
                    OnSuccess_ChapterInfoRequest,
                    OnFail_ChapterInfoRequest
                );
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_LoadBundles();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_StageMap(UserStorage.Game.lastPlacedStageId, G.LOBBY_ADV.map);
            }
        );

        initScheduler.Add(
            ()=>
            {
                //最後に遊んだクレイジーステージのマップをセット。
                InitStep_CrazyMap();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_SceneManagers();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_SceneChanger();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_CloseLoading();
            }
        );


        initScheduler.Add(
            () =>
            {
                InitStep_ClearYesterdayNoticeIDs();
            }
        );
        initScheduler.Add(
            () =>
            {
                InitStep_OpenmonthlyReward();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenAttend();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotionReward();
            }
        );
        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotion();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueRestart();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueReward();
            }
        );
        initScheduler.Add(
            ()=>
            {
                InitStep_AdvClearReward();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_CheckTutorials();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_PlayNewAdvStageOpenAct(true, nextStageID);
            }
        );


        curScheduleIndex = -1;
    }

    /// <summary>
    /// The new chapter path. It requests chapter G.chapterId + 1 and builds its map on that
    /// chapter's first stage; for G.chapterId 2, that is GetFirstStageID(3). The chapter-clear act
    /// sits right after the scene changer, before the daily popups. The last step plays stage
    /// tutorials for the final cleared stage and, when _gameReady is true, opens the stage ready
    /// panel from the tutorial callback.
    /// </summary>
    private void InitNewAdvChapterOpenScheduler(bool _gameReady)
    {
        initScheduler = new List<Action>();

        int nextChapterID = G.chapterId + 1;

        initScheduler.Add(
            ()=>
            {
                chapterInfoRequestAction(
                    nextChapterID, 
                    G.LOBBY_CRA.id, 
                    OnSuccess_ChapterInfoRequest,
                    OnFail_ChapterInfoRequest
                );
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_LoadBundles();
            }
        );

        initScheduler.Add(
            ()=>
            {
                // The map starts at the first stage of the newly opened chapter rather than at the
                // last placed stage.
                InitStep_StageMap(SolvonorUtil.GetFirstStageID(nextChapterID), G.LOBBY_ADV.map);
            }
        );

        initScheduler.Add(
            ()=>
            {
                //最後に遊んだクレイジーステージのマップをセット。
                InitStep_CrazyMap();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_SceneManagers();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_SceneChanger();
            }
        );

        initScheduler.Add(
            ()=>
            {
                InitStep_PlayAdvChapterClearAct(_gameReady);
            }
        );


        initScheduler.Add(
            () =>
            {
                InitStep_ClearYesterdayNoticeIDs();
            }
        );
        initScheduler.Add(
            () =>
            {
                InitStep_OpenmonthlyReward();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenAttend();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotionReward();
            }
        );
        initScheduler.Add(
            () =>
            {
                InitStep_OpenPromotion();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueRestart();
            }
        );

        initScheduler.Add(
            () =>
            {
                InitStep_OpenLeagueReward();
            }
        );
        initScheduler.Add(
            ()=>
            {
                //次のチャプターが解放された文だけ、チュートリアルを再生、そしてもし、_gameReadyならポップアップを開く
                TG.OpenStageTutorial(
                    G.ME.finalClearedStageId, 
                    () =>
                    {
                        if ( _gameReady ) {
                            StageMgr.OpenPanel_GameReady();
                        }
                    }
                );
            }
        );


        curScheduleIndex = -1;
    }


    // それぞれの初期化ステップ

    private void InitStep_LoadBundles()
    {
        //初期化スケジューラのスキップ
        PlayNextInitSchedule();
    }

    /// <summary>
    /// Each call adds a new LobbyStageMgr component to the stage pivot and replaces StageMgr. The
    /// schedule advances when the manager reports back through OnComplete_InitStageMap.
    /// </summary>
    private void InitStep_StageMap(int _stageID, DMap _stageMap)
    {
        Camera cam = transform.Find("SceneChanger/CamPivot/Cam").GetComponent<Camera>();
        StageMgr = transform.Find("Scenes/Pivot_Stage/Stage").gameObject.AddComponent<LobbyStageMgr>();

        StageMgr.Init(_stageID, uiRoot.transform, _stageMap, cam, OnComplete_InitStageMap);
    }

    private void InitStep_CrazyMap()
    {
        InitStep_CrazyMap(false);
    }

    private void InitStep_HideCharacterOnCrazyMap()
    {
        //失敗演出時だけ、表示させない。
        CrazyMgr.HideCharacter();
        // Depends on CrazyMgr, which the crazy map step builds earlier in the same schedule.
        PlayNextInitSchedule();
    }

    /// <summary>
    /// Picks the character position on the crazy map. It is the current crazy stage id, or one less
    /// when the ready popup is being reopened and the stage fails IsFirstCrazyStageID; with no
    /// crazy stage, the id is 0. For example, stage 23 with the popup flag becomes 22, while 21
    /// stays 21.
    /// </summary>
    private void InitStep_CrazyMap(bool _openCrazyReadyPopup)
    {
        //クレイジーステージ生成
        int crazyStageID = 0;
        if ( G.LOBBY_CRA.stage != null ) {
            crazyStageID = G.LOBBY_CRA.stage.id;
            if ( _openCrazyReadyPopup && !IsFirstCrazyStageID(crazyStageID) ) {
                crazyStageID -= 1;
            }
        }
        CreateCrazyMap(crazyStageID);
    }

    /// <summary>
    /// True when the id leaves a remainder of 1 when divided by 10: 1, 11 and 41 give true, while
    /// 40 and 42 give false.
    /// </summary>
    private bool IsFirstCrazyStageID(int _crazyStageID)
    {
        return 1 == (_crazyStageID % 10);
    }

    /// <summary>
    /// Uses the stage recorded for the completed crazy run rather than G.LOBBY_CRA.stage.
    /// </summary>
    private void InitStep_CompleteCrazyMap()
    {
        CreateCrazyMap(DCrazyLobby.completeInfo.stageID);
    }

    /// <summary>
    /// Adds a new LobbyCrazyMgr to the crazy pivot, builds it from G.LOBBY_CRA.map, and advances
    /// through OnComplete_InitCrazyMap. Both InitStep_CrazyMap overloads and
    /// InitStep_CompleteCrazyMap go through here.
    /// </summary>
    private void CreateCrazyMap(int _stageIdForSolvonorPos)
    {
        Transform uiRoot = GameObject.Find("UI Root").transform;
        Camera cam = transform.Find("SceneChanger/CamPivot/Cam").GetComponent<Camera>();
        CrazyMgr = transform.Find("Scenes/Pivot_Crazy/Crazy").gameObject.AddComponent<LobbyCrazyMgr>();

        CrazyMgr.Init(uiRoot, G.LOBBY_CRA.map, _stageIdForSolvonorPos, cam, OnComplete_InitCrazyMap);
    }

    /// <summary>
    /// The Home and Race managers are added as new components, while the Common manager is an
    /// existing component that is only initialised. All three get the same UI root, and this step
    /// advances synchronously.
    /// </summary>
    private void InitStep_SceneManagers()
    {
        Transform uiRoot = GameObject.Find("UI Root").transform;
        Camera cam = transform.Find("SceneChanger/CamPivot/Cam").GetComponent<Camera>();

        HomeMgr = transform.Find("Scenes/Pivot_Home/Home").gameObject.AddComponent<LobbyHomeMgr>();
        HomeMgr.Init(uiRoot, cam);

        RaceMgr = transform.Find("Scenes/Pivot_Race/Race").gameObject.AddComponent<LobbyRaceMgr>();
        RaceMgr.Init(uiRoot, cam);

        CommonMgr = transform.Find("Common").GetComponent<LobbyCommonMgr>();
        CommonMgr.Init(uiRoot);

        PlayNextInitSchedule();
    }

    /// <summary>
    /// Built after the maps and managers, so when this scene is passed to the scene changer's Init
    /// together with G.lobbyBeginType, all four scene managers are already assigned.
    /// </summary>
    private void InitStep_SceneChanger()
    {
        //次のシーンに移動できるようにするために、移動者を指定する。
        sceneChanger = transform.Find("SceneChanger").gameObject.AddComponent<LobbySceneChanger>();

        //どのシーンから初めても大丈夫なように
        sceneChanger.Init(this, G.lobbyBeginType);

        PlayNextInitSchedule();
    }

    /// <summary>
    /// Visit records and blocked notice ids are cleared only on the day's first access; the step
    /// advances immediately in either case.
    /// </summary>
    private void InitStep_ClearYesterdayNoticeIDs()
    {
        if (G.VISIT.isFirstAccessDaily)
        {
            G.VISIT.Clear();
            G.NOTICE.ClearBlockIds();
        }
        PlayNextInitSchedule();
    }

    /// <summary>
    /// When IsReviewVersion is true the notice is skipped; otherwise the schedule waits for the
    /// notice opener's callback. Only the first-enter schedule includes this step.
    /// </summary>
    private void InitStep_OpenNotice()
    {
        if (GSStatus.impl.IsReviewVersion()) {
            PlayNextInitSchedule();
        }
        else {
            noticeOpener.Open(uiRoot, () =>
            {
                PlayNextInitSchedule();
            });
        }
    }
    

    /// <summary>
    /// Shows a pending monthly reward once. G.monthlyReward is cleared right after the popup opens,
    /// while the schedule continues when the panel closes. If no panel comes back, the schedule
    /// advances at once, and the reward is still cleared.
    /// </summary>
    private void InitStep_OpenmonthlyReward()
    {
        if (G.monthlyReward == null)
        {
            PlayNextInitSchedule();
            return;
        }

        BasePanel _panel = PopupControl.OpenPopup(TYPE_POPUP.monthlyReward);
        if (_panel != null)
        {
            if (_panel is PanelMonthlyReward)
            {
                (_panel as PanelMonthlyReward).Init(G.monthlyReward);
            }
            _panel.OnClosePanel = () =>
            {
                PlayNextInitSchedule();
            };
        }
        else
        {
            PlayNextInitSchedule();
        }

        G.monthlyReward = null;
    }

    /// <summary>
    /// Only the first pending promotion reward is considered. If the list is empty, or its app id
    /// has no promotion data, the step advances at once. The close callback is set before Init.
    /// </summary>
    private void InitStep_OpenPromotionReward()
    {
        bool isOpen = false;

        if (!G.promotionRewards.IsNullOrEmpty())
        {
            DPromotionReward _promotionReward = G.promotionRewards[0];
            PromotionControl.PromotionData _data = PromotionControl.Get(_promotionReward.appId);

            if (_data != null)
            {
                isOpen = true;

                PanelPromotionReward _panel = PopupControl.OpenPopup(TYPE_POPUP.promotionReward) as PanelPromotionReward;
                _panel.OnClosePanel = () =>
                {
                    PlayNextInitSchedule();
                };
                _panel.Init(_data, _promotionReward);
            }
        }

        if (!isOpen)
        {
            PlayNextInitSchedule();
        }
    }

    /// <summary>
    /// Opens the first install-type promotion only when the final cleared stage is one of its
    /// listed stages, the promotion is not marked, and its app is not installed. Every other case
    /// advances at once.
    /// </summary>
    private void InitStep_OpenPromotion()
    {
        bool isOpen = false;

        if (PromotionControl.hasData)
        {
            var _datas = PromotionControl.GetAll(PromotionControl.PromotionRewardActionType.Install, true);

            if (!_datas.IsNullOrEmpty())
            {
                var _data = _datas[0];

                // PopupPromotionExtra.extra2の## 確保したいステージ数の設定が正常か確認。
                // こちらの確認時には csv内部的に　stageは繋がっている前提
                List<int> extraValues = _data.extra.Split(',').ToList().Select(int.Parse).ToList();
                if ( 0 <= extraValues.IndexOf(G.ME.finalClearedStageId) ) {
                    
                    // Promotionでクリアしてよい数をプレイヤーがクリアしていた場合か確認。
                    if ( !PromotionControl.IsMarked(_data.appId) ) {
                        
                        // インストール済みでないか確認
                        if ( !PromotionControl.IsInstalled ( _data ) ) {
                            isOpen = true;

                            PanelPromotion _panel = PopupControl.OpenPopup(TYPE_POPUP.promotion) as PanelPromotion;
                            _panel.OnClosePanel = () =>
                            {
                                PlayNextInitSchedule();
                            };
                            _panel.Init(_data);
                        }
                    }
                }
            }
        }

        if (!isOpen)
        {
            PlayNextInitSchedule();
        }
    }

    /// <summary>
    /// This step advances only from the attendance opener's callback.
    /// </summary>
    private void InitStep_OpenAttend()
    {
        attendOpener.Open(uiRoot, ()=>
        {
            PlayNextInitSchedule();
        });
    }

    /// <summary>
    /// Like the attendance step, the league restart and league reward steps each wait for their
    /// opener's callback.
    /// </summary>
    private void InitStep_OpenLeagueRestart()
    {
        leagueRestartOpener.Open(() =>
        {
            PlayNextInitSchedule();
        });
    }

    private void InitStep_OpenLeagueReward()
    {
        leagueRewardOpener.Open(() =>
        {
            PlayNextInitSchedule();
        });
    }

    /// <summary>
    /// When a tutorial opens for the final cleared stage, CompleteLobbyInitAll is dispatched here
    /// and PlayNextInitSchedule is not called. Later steps in the list then do not run, and
    /// curScheduleIndex keeps its value.
    /// </summary>
    private void InitStep_CheckTutorials()
    {
        bool isOpen = TG.OpenStageTutorial(G.ME.finalClearedStageId, null);

        if ( !isOpen )
        {
            PlayNextInitSchedule();
            return;
        }

        // チュートリアル起動時は 起動中の通信はない
        G.DispatchEvent(
            EventCreator.CompleteLobbyInitAll()
        );
    }

    /// <summary>
    /// CompleteLobbyInit is dispatched here, partway through the list. It is separate from
    /// CompleteLobbyInitAll, which PlayNextInitSchedule sends after the last step.
    /// </summary>
    private void InitStep_CloseLoading()
    {
        PopupControl.CloseLoadingPopup();

        OnInitEnd();
        G.DispatchEvent(EventCreator.CompleteLobbyInit());
        PlayNextInitSchedule();
    }

    /// <summary>
    /// Both the rotation and the scene change target Crazy before the completion act starts; the
    /// schedule waits for the act's callback.
    /// </summary>
    private void InitStep_PlayCrazyCompleteAct()
    {
        sceneChanger.RotateToScene(LobbySceneType.Crazy, true);
        sceneChanger.ChangeScene(LobbySceneType.Crazy);

        CrazyMgr.PlayCompleteAct(()=>
        {
            PlayNextInitSchedule();
        });
    }

    private void InitStep_PlayCrazyFailAct(bool _gameReady)
    {
        sceneChanger.RotateToScene(LobbySceneType.Crazy, true);
        sceneChanger.ChangeScene(LobbySceneType.Crazy);

        CrazyMgr.PlayFailAct(_gameReady, ()=>
        {
            PlayNextInitSchedule();
        });
    }

    private void InitStep_PlayNewAdvStageOpenAct(bool _openReadyPopup, int _targetStageID)
    {
        // The act receives the unlocked stage id and the ready popup flag; the schedule waits for
        // its callback.
        StageMgr.PlayNewStageOpenAct(_targetStageID, _openReadyPopup, ()=>
        {
            PlayNextInitSchedule();
        });
    }

    private void InitStep_PlayAdvChapterClearAct(bool _gameReady)
    {
        StageMgr.PlayAdvChapterClearAct(_gameReady, ()=>
        {
            PlayNextInitSchedule();
        });
    }

    /// <summary>
    /// The reward act plays on the stage map, then the reward panel opens. Closing the panel clears
    /// the reward, tweens the panel out, and drops the next reward box after 0.3. When the final
    /// cleared stage is 12 and CDSettings returns a non-empty URL, a PanelReviewInduction popup
    /// opens and the schedule waits for its callback; otherwise it advances.
    /// </summary>
    private void InitStep_AdvClearReward()
    {
        if ( !IsAdvClearReward() ) {
            PlayNextInitSchedule();
            return;
        }

        StageMgr.PlayAct_AdvClearReward(() =>
        {
            PanelAdvClearReward _panel = PopupControl.OpenPopup(TYPE_POPUP.advClearReward) as PanelAdvClearReward;
            _panel.Init(G.advClearReward);
            _panel._onClickClose = () =>
            {
                // Cleared first, so IsAdvClearReward is false for any later reward step during
                // this init.
                G.advClearReward = null;
                _panel.DestroyWithTween();

                StageMgr.PlayAct_FallNextRewardBox(0.3f, () =>
                {
                    if (G.ME.finalClearedStageId == 12 && !String.IsNullOrEmpty(CDSettings.config.review.GetUrl())) {
                        PanelReviewInduction panel = PopupControl.OpenPopup(TYPE_POPUP.ReviewInduction) as PanelReviewInduction;
                        panel.Init(() => {
                            PlayNextInitSchedule();
                        }); 
                    }
                    else {
                        PlayNextInitSchedule();
                    }
                });
            };
        });
    }

    /// <summary>
    /// Behaves like InitStep_AdvClearReward until the panel closes. Then the next stage's chapter
    /// is computed again, and CreateStageMap loads it if it differs from G.chapterId and switches
    /// to the Stage scene. The panel is destroyed and the schedule advances only after that; a
    /// failed chapter request goes to the title instead.
    /// </summary>
    private void InitStep_AdvClearRewardBeforeNextChapter()
    {
        if ( !IsAdvClearReward() ) {
            PlayNextInitSchedule();
            return;
        }

        StageMgr.PlayAct_AdvClearReward(() =>
        {
            PanelAdvClearReward _panel = PopupControl.OpenPopup(TYPE_POPUP.advClearReward) as PanelAdvClearReward;
            _panel.Init(G.advClearReward);
            _panel._onClickClose = () => {
                // チャプターを跨ぐ場合だけ特殊処理（クレイジーが解放されている場合が有るため）
                G.advClearReward = null;

                // Recomputed at close time from the saved stage, using the same rule as
                // InitAdv_NextStageScheduler.
                int nextStageID = UserStorage.Game.lastPlacedStageId + 1;

                int chapterID = SolvonorUtil.GetChapterID(nextStageID);
                int stageIdBeforeMove = ConvertToValidStageID(UserStorage.Game.lastPlacedStageId, chapterID);
                CreateStageMap(
                    chapterID,
                    stageIdBeforeMove,
                    () =>
                    {
                        _panel.DestroyWithTween();
                        PlayNextInitSchedule();
                    }
                );
            };
        });
    }

    private void InitStep_PlayAdvReadyAct(int _targetStageID)
    {
        // The camera is rotated and switched to the Stage scene before the ready act runs on the
        // target stage; the schedule waits for the act's callback.
        sceneChanger.RotateToScene(LobbySceneType.Stage, true);
        sceneChanger.ChangeScene(LobbySceneType.Stage);

        StageMgr.PlayGameReadyAct(_targetStageID, ()=>
        {
            PlayNextInitSchedule();
        });
    }

    /// <summary>
    /// Routes by popup type. With none, the schedule advances immediately. For crazy, the camera
    /// moves to the crazy scene and the step waits for the crazy ready act. Race 2 and race 5 move
    /// to the race scene and open their popup after 0.5 s. batteryRace opens the battery popup,
    /// whose callback opens race 5 selection. Any other type opens its popup after 0.5 s.
    /// </summary>
    private void InitStep_PlayGameReadyAct(TYPE_POPUP _readyPopupType)
    {
        // Captured here and passed to the delayed OpenPopup calls.
        GameObject _uiRoot = GameObject.Find("UI Root");

        switch ( _readyPopupType ) 
        {
            case TYPE_POPUP.none:
            {
                PlayNextInitSchedule();
            }
            break;
        
            case TYPE_POPUP.gameReadyCrazy:
            {
                sceneChanger.RotateToScene(LobbySceneType.Crazy, true);
                sceneChanger.ChangeScene(LobbySceneType.Crazy);

                CrazyMgr.PlayGameReadyAct(()=>
                {
                    PlayNextInitSchedule();
                });
            }
            break;

            case TYPE_POPUP.gameReadyRace5:
            case TYPE_POPUP.gameReadyRace2:
            {
                sceneChanger.RotateToScene(LobbySceneType.Race, true);
                sceneChanger.ChangeScene(LobbySceneType.Race);

                // カメラ回転が動いていたりもするので、本当の遅延でスケジュールをコントロール
                PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);    //ブロックかける

                StartCoroutine(
                    ActionAfterDelay(
                        0.5f,
                        ()=>
                        {
                            PopupControl.OpenPopup(_readyPopupType, _uiRoot);

                            PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

                            PlayNextInitSchedule();
                        }
                    )
                );
            }
            break;
            case TYPE_POPUP.batteryRace:
            {
                PanelKeyBase panel = PopupControl.OpenPopup(_readyPopupType) as PanelKeyBase;
                panel.Init( () => {
                    PanelGameReadyControl.OpenRace5Select();
                });
            }
            break;

            default:
            {
                // カメラ回転が動いていたりもするので、本当の遅延でスケジュールをコントロール
                PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);    //ブロックかける

                StartCoroutine(
                    ActionAfterDelay(
                        0.5f,
                        ()=>
                        {
                            PopupControl.OpenPopup(_readyPopupType, _uiRoot);

                            PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

                            PlayNextInitSchedule();
                        }
                    )
                );
            }
            break;
        }
    }


    // 行先を決める

    private TYPE_POPUP GetReadyPopupType()
    {
        // Priority runs race 2, then race 5, then crazy. Race 5 becomes batteryRace when the race
        // battery cannot be used, and with no flag set the result is none.
        TYPE_POPUP readyPopupType = TYPE_POPUP.none;
        if ( G.openReadyPopupRace2 ) {
            readyPopupType = TYPE_POPUP.gameReadyRace2;
        } else if ( G.openReadyPopupRace5 ) {
            // バテチェック
            if ( G.BATTERY.CanUse(TYPE_BATTERY.race) ) {
                readyPopupType = TYPE_POPUP.gameReadyRace5;
            } else {
                readyPopupType = TYPE_POPUP.batteryRace;
            }
        } else if ( G.openCrazyReadyPopup ) {
            readyPopupType = TYPE_POPUP.gameReadyCrazy;
        }

        return readyPopupType;
    }


    // 各リクエストの結果受け取り

    private void OnSuccess_ChapterInfoRequest(DMap _stageMap, DMap _crazyMap)
    {
        // The returned maps are ignored here; the later map steps read G.LOBBY_ADV.map and
        // G.LOBBY_CRA.map instead.
        PlayNextInitSchedule();
    }

    private void OnComplete_InitStageMap()
    {
        // Callback given to StageMgr.Init; advancing here is what lets the next step, the crazy
        // map build, start.
        PlayNextInitSchedule();
    }

    private void OnComplete_InitCrazyMap()
    {
        PlayNextInitSchedule();
    }


    // 失敗時ハンドリング

    private void OnFail_ChapterInfoRequest()
    {
        // Shared by every schedule's chapter request and by CreateStageMap: any failure leaves the
        // lobby for the title, so the remaining steps never run.
        SceneChanger.ChangeToTitle();
    }
}
