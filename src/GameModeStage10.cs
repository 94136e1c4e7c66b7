/*
 * Runs the adventure boss stage, from setup through the boss intro, the race, and the clear or
 * fail report. Scene setup registers event handlers, spawns the car, UI and clear actor, and hides
 * the boss until InitGame starts its intro; the countdown is raised only after the boss has
 * entered. Each frame, UpdateGame tracks the time mission and, once boss hp reaches 0, dispatches
 * GAME_END, whose handler clears the stage if energy remains. OnClear sends the report through
 * RequestAdventureClear, and StartClearGFX polls its static response before opening the clear
 * panel. Death, retry and exit go through ProcDead and RequestAdventureFail, and
 * PanelAdvChapterClearReward plays a timed chest and card reveal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameModeStage10 : GameModeBase
{
    /// <summary>
    /// Taken from this same GameObject and bound to the boss, camera and UI in InitControls, so it
    /// must run after the UI popup is opened.
    /// </summary>
    private BossClearActor clearActor;
    /// <summary>
    /// Whole seconds of lap time, floored when the finish attack on the boss starts; stays 0 if
    /// START_FINISH_ATTACK_TO_BOSS never arrives.
    /// </summary>
    private int clearTime;
    /// <summary>
    /// Once set, UpdateGame stops overwriting the timeTotal mission with the live lap time, so the
    /// clearTime written in OnEvent_GameEnd is not replaced on later frames.
    /// </summary>
    private bool startFinishAttackToBoss;
    /// <summary>
    /// Set together with startFinishAttackToBoss; from then on a completed service check unpauses
    /// the game directly instead of running the base handling.
    /// </summary>
    private bool passResumeProc;

    protected override void ProcCheckServiceStatus_Complete()
    {
        // Before the boss has entered, or with no track or boss, only becamePaused is cleared and
        // the rest of the resume handling is skipped.
        if (mgrTrack == null || mgrTrack.boss == null || mgrTrack.boss.isEntered == false)
        {
            Game.becamePaused = false;
            return;
        }

        if (passResumeProc) // continue가 아니라 클리어 시에는 paused 풀어줌.
        {
            Game.becamePaused = false;
            Game.isReady = true;
            Game.isPaused = false;
        }
        else
            base.ProcCheckServiceStatus_Complete();
    }

    /// <summary>
    /// Fixes the scene type and the adventureBoss mode on Awake, before any scene or control
    /// initialisation runs.
    /// </summary>
    void Awake()
    {
        sceneType = TYPE_SCENE.GameAdventure;
        InitOnAwake(TYPE_GAME_MODE.adventureBoss);
    }

    protected override void InitScene()
    {
        base.InitScene();

        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.GAME_OVER, new EventDispatcher.Listener<EGameEvent>(OnEvent_GameOver));
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.BATTERY_REVIVE, new EventDispatcher.Listener<EGameEvent>(OnEvent_BatteryRevive));
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.REVIVE, new EventDispatcher.Listener<EGameEvent>(OnEvent_Revive));

        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.GAME_END, new EventDispatcher.Listener<EGameEvent>(OnEvent_GameEnd));
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.END_BOSS_CLEAR_ACT, OnEndBossClearAct);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.START_FINISH_ATTACK_TO_BOSS, OnStartFinishAttackToBoss);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.END_OPENING_WHOLE_POPUP, OnEndOpeningWholePopup);

        InitGameScene();

        AnalyticService.impl.TrackAdventurePlaying(G.LOBBY_ADV.stage.id);
        AnalyticService.impl.TrackUse("KEY_1", 1, G.stageId.ToString());
        // Context string for booster tracking, e.g. stage id 12 gives "ADV_12"; each booster in
        // use is tracked once with it.
        String _value = string.Format("ADV_{0}", G.LOBBY_ADV.stage.id);

        if (Game.useBooster1)
        {
            AnalyticService.impl.TrackUse("BOOSTER_1", 1, _value);
        }
        if (Game.useBooster2)
        {
            AnalyticService.impl.TrackUse("BOOSTER_2", 1, _value);
        }
        if (Game.useBooster3)
        {
            AnalyticService.impl.TrackUse("BOOSTER_3", 1, _value);
        }

        InGameTutorialControl.instance.ResetId();
        // The tutorial id is reset on every stage start, but the focus position control is only
        // created on tutorial stages.
        if (InGameTutorialFocusPosControl.IsTutorialStage())
        {
            TutorialFocusPosControlBase<InGameTutorialFocusPosControl>.Create().Init();
        }
    }

    protected override void InitControls()
    {
        base.InitControls();

        mgrScore = new ScoreManager(this);
        mgrScore.Init();

        mgrMission = new MissionManager(this);
        mgrMission.Init(G.LOBBY_ADV.stage.mission);

        // 차 Initializing

        GameObject _pfCar = ResourceAssetService.CreateGameObject(null, PrefabUtil.GetCarModel(G.ME.car.mid, TYPE_CP_MODEL.actor), AssetBundleSettings.instance.GetCarBundleName(G.ME.car.mid));
        // The prefab is picked by the player's car mid and placed on the track's start sign with
        // no rotation.
        _pfCar.transform.position = mgrTrack.startSignTransform.position;
        _pfCar.transform.rotation = Quaternion.identity;
        _pfCar.name = "Car";

        ctlCar = _pfCar.GetComponent<CarActor>();
        ctlCar.Init(this, mgrTrack.startSignTransform, G.ME);

        ctlBaseUI = PopupControl.OpenPopup(TYPE_POPUP.gameUiStage10, GameObject.Find("_GamePlayUI")) as PanelGameUiBase;
        ctlBaseUI.Init(this);
        (ctlBaseUI as PanelGameUiStage10).LazyInit(ctlCar.ctlParam.energy.remains, ctlCar.ctlParam.setting.energyMax, mgrTrack.boss);
        ctlBaseUI.btnSkill.Init(this, ctlCar.mgrAbility.activeAbility);

        ctlCar.CreateRoadPathManager(roadPath);

        clearActor = GetComponent<BossClearActor>();
        clearActor.Init(mgrTrack.boss, ctlCamera, ctlBaseUI);

        // The camera first follows the boss, which is then hidden; InitGame reactivates it and
        // WaitBossReady moves the camera back to the start sign.
        ctlCamera.SetFollowTarget(mgrTrack.boss.transform, TYPE_CAMERA_TARGET.boss);
        NGUITools.SetActive(mgrTrack.boss.gameObject, false);

        ctlCamera.StartZoomIn(false);

        // With preloading on, InitControls_OpenLoading runs as the loader's completion callback;
        // otherwise it runs at once.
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
        ctlStageLoading = PopupControl.OpenPopup(TYPE_POPUP.gameLoadingStage10, GameObject.Find("_GamePlayUI")) as PanelGameLoadingBase;
        // The loading popup closes itself after a delay, and its close callback InitControls_End
        // continues the startup.
        ctlStageLoading.OnClosePanel = InitControls_End;
        ctlStageLoading.CloseAfterForSeconds();

        SetStageLoadCompleted();
        PopupControl.CloseLoadingPopup();
    }

    /// <summary>
    /// Shows the boss and starts its intro; the race countdown waits in WaitBossReady rather than
    /// starting here.
    /// </summary>
    protected override void InitGame()
    {
        mgrTrack.UpdateWeather();
        NGUITools.SetActive(mgrTrack.boss.gameObject, true);
        mgrTrack.boss.StartIntro();

        StartCoroutine(WaitBossReady());
    }

    IEnumerator WaitBossReady()
    {
        // Waits a frame first, then frame by frame until the boss reports it has entered, then 0.3
        // s more before handing the camera back.
        yield return new WaitForEndOfFrame();

        while (mgrTrack.boss.isEntered == false)
            yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(0.3f);

        ctlCamera.SetFollowTarget(mgrTrack.startSignTransform, TYPE_CAMERA_TARGET.actor);

        this.startCountDown = true; // 시작 카운트 돌려라

    }

    /// <summary>
    /// Returns false without starting while the car is missing or not loaded; after the first
    /// start, every later call returns true at once.
    /// </summary>
    protected override bool StartGame()
    {
        if (isStarted)
        {
            return true;
        }

        if (ctlCar == null || ctlCar.isLoaded == false)
        {
            return false;
        }
        ctlCar.StartRace(roadPath, Game.gameMode);
        mgrTrack.StartRace();
        isStarted = true;

        return true;
    }

    protected override void UpdateGame()
    {
        if (startFinishAttackToBoss == false)
        {
            // Live lap time rounded to whole seconds, e.g. 42.6 s gives 43, reset into the
            // timeTotal mission each frame until the finish attack begins.
            int _time = Mathf.RoundToInt(mgrLap.time);
            mgrMission.TrackMissionScore(TYPE_ADVENTURE_MISSION.timeTotal, METHOD_MISSION_SCORE.reset, _time);
        }

        if (ctlCar.isFinish == false && mgrTrack.boss.hp > 0)
        {
            // The boss keeps turning toward the car only while it still has hp and the race has
            // not finished.
            mgrTrack.boss.RotateTo(ctlCar.pos);
        }
        // isFinish is set before dispatching, so GAME_END is sent on just the first frame that
        // boss hp equals 0.
        if (ctlCar.isFinish == false && mgrTrack.boss.hp == 0)
        {
            ctlCar.isFinish = true;
            G.ED.DispatchEvent(EventCreator.GameEndEvent(ctlCar.pos, false));
        }
    }

    private void OnEvent_GameEnd(EGameEvent e)
    {

        mgrMission.TrackMissionScore(TYPE_ADVENTURE_MISSION.timeTotal, METHOD_MISSION_SCORE.reset, clearTime);

        // Heart mission value is half the remaining energy, rounded, capped at 3; e.g. remains 8
        // gives 4, capped to 3.
        int _heart = Mathf.Min(3, Mathf.RoundToInt((float)(ctlCar.ctlParam.energy.remains / 2)));
        mgrMission.TrackMissionScore(TYPE_ADVENTURE_MISSION.heartRemain, METHOD_MISSION_SCORE.reset, _heart);

        ctlCar.OnGameOver(true);

        // The car is told the game is over in every case, but the clear path runs only when energy
        // is above 0.
        if (ctlCar.ctlParam.energy.remains > 0)
            OnClear();
    }

    void OnStartFinishAttackToBoss(EGameEvent e)
    {
        startFinishAttackToBoss = true;
        passResumeProc = true;
        // Floors the lap time, e.g. 37.9 s gives 37, and uses it later as the clear time for
        // missions and results.
        clearTime = Mathf.FloorToInt(mgrLap.time);
    }

    void OnEndBossClearAct(EGameEvent e)
    {
        // The clear presentation starts only after the boss clear act reports it has ended.
        StartCoroutine(StartClearGFX());
    }

    /// <summary>
    /// Builds the clear result from score, lap bonus and great signs, uses clearTime instead of the
    /// live lap time, and then sends the clear request.
    /// </summary>
    protected override void OnClear()
    {
        base.OnClear();
        isClear = true;

        ctlBaseUI.ToggleCarControls(false);
        ctlCar.bodyAnim.ForcePlay(TYPE_CAR_BODY_EXTRA_ANIM.Clear, false);

        FinalGameScore _fscore = ctlCar.ctlParam.CalcFinalScore(mgrScore.score, mgrLap.bonusScore, mgrTrack.greatSigns.Count);
        Game.result.Init(_fscore, clearTime, mgrScore.coin, ctlCar.ctlParam.GetRemainHeartNum());

        // Thresholds are checked in rising order and each hit overwrites the star, so the highest
        // one reached wins; e.g. thresholds 1000/2000/3000 and score 2500 give 2 stars.
        // starMission needs at least three entries.
        if (_fscore.score >= G.LOBBY_ADV.stage.starMission[0])
            Game.result.star = 1;
        if (_fscore.score >= G.LOBBY_ADV.stage.starMission[1])
            Game.result.star = 2;
        if (_fscore.score >= G.LOBBY_ADV.stage.starMission[2])
            Game.result.star = 3;

        Game.result.mission = mgrMission.result;

        Game.result.AppendActionLog(ctlCar.ctlLogger.Save(true, G.stageId.ToString()));
        // Stored as "count,comboMax", e.g. "57,12".
        Game.result.logCount = ctlCar.ctlLogger.GetCountEx() + "," + Game.result.comboMax;

        if (ctlCar.ghostRec != null && ctlCar.ghostRec.isAvailable)
        {
            ctlCar.ghostRec.ClearData();
        }
        // Time is reported in milliseconds, e.g. 37 s gives 37000.
        AnalyticService.impl.TrackAdventureClear(G.LOBBY_ADV.stage.id, true, Game.result.score, Mathf.FloorToInt(Game.result.time * 1000f), Game.result.star, Game.result.mission);

        G.DispatchEvent(EventCreator.InGameClear());

        // The reply is not awaited here; StartClearGFX polls RequestAdventureClear.response for
        // it.
        RequestAdventureClear.Request();
    }

    IEnumerator StartClearGFX()
    {
        // Clears isReady, shows the clear effect with the perfect-clear flag, fades the music,
        // then waits 2 s before ending any recording.
        Game.isReady = false;
        (PopupControl.OpenPopup(TYPE_POPUP.gameClearShow) as PanelGameClearShow).Init(perfectClearChecker.IsPerfectClear());

        SoundManager.instance.FadeOutBgm();
        G.ED.DispatchEvent(EventCreator.FireSignResultFanfare());

        yield return new WaitForSeconds(2f);

        // 스테이지 종료
        if (RecordService.impl.IsRecordStarted()) //레코딩중인거라면 레코드끊어줌
        {
            RecordService.impl.Stop(new Dictionary<string, object>
				{
					{"status",      "CLEAR" },
					{"chapter",     G.LOBBY_ADV.stage.chapterNo },
					{"stage",       G.LOBBY_ADV.stage.id },
					{"score",       Game.result.score },
					{"combo",       Game.result.comboMax },
					{"time",        Game.result.time },
				});
        }
        // Checks once per frame and leaves only when the clear response has arrived, then opens
        // the clear panel with it.
        for (; ; )
        {
            yield return new WaitForEndOfFrame();
            if (RequestAdventureClear.response != null)
            {
                var _popup = InGamePanelControl.OpenPanel(TYPE_POPUP.gameClearStage) as PanelGameClearAdv;
                _popup.Init(RequestAdventureClear.response);
                break;
            }
        }
    }

    protected override void OnDead()
    {
        base.OnDead();

        // The result is built synchronously first; the fail panel opens in the callback, which on
        // a failed request gets coin 0 and a null json.
        ProcDead();
        RequestAdventureFail.RequestInfo((success, retry, coin, json) =>
        {
            var _popup = InGamePanelControl.OpenPanel(TYPE_POPUP.gameFailStage) as PanelGameFailStage;
            _popup.Init(false, coin, json);
        });
    }

    private void ProcDead()
    {
        Game.isReady = false;
        isClear = false;
        ctlBaseUI.ToggleCarControls(false);

        FinalGameScore _fscore = ctlCar.ctlParam.CalcFinalScore(mgrScore.score, mgrLap.bonusScore, mgrTrack.greatSigns.Count);
        // Unlike the clear path, the result time here is the live lap time.
        Game.result.Init(_fscore, mgrLap.time, mgrScore.coin, ctlCar.ctlParam.GetRemainHeartNum());

        if (_fscore.score >= G.LOBBY_ADV.stage.starMission[0])
            Game.result.star = 1;
        if (_fscore.score >= G.LOBBY_ADV.stage.starMission[1])
            Game.result.star = 2;
        if (_fscore.score >= G.LOBBY_ADV.stage.starMission[2])
            Game.result.star = 3;

        Game.result.mission = mgrMission.result;
        Game.result.AppendActionLog(ctlCar.ctlLogger.Save(false, G.stageId.ToString()));
        Game.result.logCount = ctlCar.ctlLogger.GetCountEx() + "," + Game.result.comboMax;

        if (ctlCar.ghostRec != null && ctlCar.ghostRec.isAvailable)
        {
            ctlCar.ghostRec.ClearData();
        }

        AnalyticService.impl.TrackAdventureClear(G.LOBBY_ADV.stage.id, false, Game.result.score, Mathf.FloorToInt(Game.result.time * 1000f), Game.result.star, Game.result.mission);

        if (RecordService.impl.IsRecordStarted()) //레코딩중인거라면 레코드끊어줌
        {
            RecordService.impl.Stop(new Dictionary<string, object>
				{
					{"status",      "FAIL" },
					{"chapter",     G.LOBBY_ADV.stage.chapterNo },
					{"stage",       G.LOBBY_ADV.stage.id },
					{"score",       Game.result.score },
					{"combo",       Game.result.comboMax },
					{"time",        Game.result.time },
				});
        }
    }

    void OnEndOpeningWholePopup(EUIEvent e)
    {
        // Once a clear or fail panel has fully opened, tweens, the game UI, the track and the car
        // are torn down; other popup types are ignored.
        switch (e.popupType)
        {
            case TYPE_POPUP.gameClearStage:
            case TYPE_POPUP.gameFailStage:
                WELVANIXTween.Clear();
                ctlBaseUI.DestroyWithoutTween();
                mgrTrack.DestroyTrack();
                ctlCar.Destroy();
                break;
        }
    }

    protected override void OnClick_RetryInPausePanel(EUIEvent e)
    {
        // Retry from the pause panel is handled as a death, so a fail report is sent.
        OnDead();
    }

    protected override void OnClick_ExitInGame(EUIEvent e)
    {
        // Leaving the game is also handled as a death, with the same fail report and panel.
        OnDead();
    }
}

/// <summary>
/// Sends the clear report and holds the server reply in a static property for the clear
/// presentation to poll.
/// </summary>
public class RequestAdventureClear
{
    /// <summary>
    /// Set to null at the start of each request and filled only by OnComplete, so a reply from an
    /// earlier clear is never reused.
    /// </summary>
    public static Dictionary<string, object> response { get; private set; }

    public static void Request()
    {
        // The unlock flags are computed from the current state before the report is sent.
        G.isNewAdvStageOpen = IsNewStageOpen();
        G.isNewAdvChapterOpen = IsNewAdvChapterOpen();
        G.isFinalStageCleardFirst = IsFinalStageCleardFirst();
        response = null;
        PopupControl.ToggleMiniLoadingPopup(true);

        var _param = new DRequestParam();
        _param.Add("tx", Game.txData);
        _param.Add("pm", (int)Game.gameMode);
        _param.Add("stage", G.stageId);
        _param.Add("car", G.ME.car.pid);
        _param.Add("pet", G.ME.pet.pid);
        _param.Add("boost", Game.usedBoost);
        _param.Add("score", Game.result.score);
        // Sent with three decimals, e.g. 37 gives "37.000".
        _param.Add("time", Game.result.time.ToString("0.000"));
        _param.Add("coin", Game.result.coin);
        _param.Add("star", Game.result.star);
        _param.Add("mission", Game.result.mission);
        _param.Add("rvw", Game.result.reviveWatch);
        _param.Add("rvm", Game.result.reviveMoney);
        _param.Add("lc", Game.result.logCount);
        // The action log is added as a form field rather than through Add.
        _param.form.AddField("al", Game.result.actionLog);

        GSApi.impl.ReportAdventureModeResult(true, _param, OnComplete, OnError);
    }

    /// <summary>
    /// On error the mini loading popup is hidden and the scene returns to the lobby stage view;
    /// response stays null.
    /// </summary>
    private static void OnError(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        SceneChanger.ChangeIntoLobby(LobbySceneType.Stage);
    }

    private static void OnComplete(Dictionary<string, object> _json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        response = _json;
    }

    /// <summary>
    /// False on the final stage of chapterLimit; otherwise true when the last unlocked stage is the
    /// current stage.
    /// </summary>
    private static bool IsNewStageOpen()
    {
        int _finalstageid = SolvonorUtil.GetFinalStageID(G.LOBBY_ADV.chapterLimit);
        if (_finalstageid == G.LOBBY_ADV.stage.id)
        {
            return false;
        }
        else
        {
            return G.ME.lastUnlockStageID == G.LOBBY_ADV.stage.id;
        }
    }

    /// <summary>
    /// Because IsNewStageOpen is false on chapterLimit's final stage, this is true only on the
    /// final stage of chapterIdBeforAdv when that differs from chapterLimit's final stage.
    /// </summary>
    private static bool IsNewAdvChapterOpen()
    {
        int _finalstageid = SolvonorUtil.GetFinalStageID(G.ME.chapterIdBeforAdv);
        return (IsNewStageOpen() && _finalstageid == G.LOBBY_ADV.stage.id);
    }

    /// <summary>
    /// True only on chapterLimit's final stage, and only when the last unlocked stage id equals it.
    /// </summary>
    private static bool IsFinalStageCleardFirst()
    {
        int _finalstageid = SolvonorUtil.GetFinalStageID(G.LOBBY_ADV.chapterLimit);

        if (_finalstageid != G.LOBBY_ADV.stage.id)
        {
            return false;
        }
        else
        {
            return G.ME.lastUnlockStageID == _finalstageid;
        }
    }

}

public class RequestAdventureFail
{
    /// <summary>
    /// Holds one callback; a second RequestInfo before the first reply replaces it.
    /// </summary>
    private static Action<bool, bool, int, Dictionary<string, object>> onEnd;

    /// <summary>
    /// Reports a failed run and passes success, retry, coin and the raw reply to the stored
    /// callback.
    /// </summary>
    public static void RequestInfo(Action<bool, bool /*retry*/, int /*coin*/, Dictionary<string, object>> _onEnd)
    {
        onEnd = _onEnd;
        PopupControl.ToggleMiniLoadingPopup(true);

        var _param = new DRequestParam();
        _param.Add("tx", Game.txData);
        _param.Add("pm", (int)Game.gameMode);
        _param.Add("stage", G.LOBBY_ADV.stage.id);
        _param.Add("car", G.ME.car.pid);
        _param.Add("pet", G.ME.pet.pid);
        _param.Add("boost", Game.usedBoost);
        _param.Add("score", Game.result.score);
        _param.Add("time", Game.result.time.ToString("0.000"));
        _param.Add("coin", Game.result.coin);
        _param.Add("rvw", Game.result.reviveWatch);
        _param.Add("rvm", Game.result.reviveMoney);
        _param.Add("lc", Game.result.logCount);
        _param.form.AddField("al", Game.result.actionLog);

        GSApi.impl.ReportAdventureModeResult(false, _param, RequestFailInfo_Complete, RequestFailInfo_Error);
    }

    private static void RequestFailInfo_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        // Errors reach the callback as not successful, with no retry, 0 coins and no json.
        onEnd(false, false, 0, null);
    }

    private static void RequestFailInfo_Complete(Dictionary<string, object> _json)
    {
        // The "stage" entry is read without a key check; retry is true only when the value is "1",
        // and retry and coin default to false and 0 when missing.
        G.LOBBY_ADV.stage.UpdateByJson(_json["stage"] as Dictionary<string, object>);

        bool _retry = false;

        if (_json.Has("retry"))
        {
            _retry = _json["retry"].ToString() == "1";
        }

        int _coin = 0;
        if (_json.Has("coin"))
        {
            // int.Parse throws on a value that is not an integer string.
            _coin = int.Parse(_json["coin"].ToString());
        }
        PopupControl.ToggleMiniLoadingPopup(false);
        onEnd(true, _retry, _coin, _json);
    }
}

/// <summary>
/// Reward panel for a cleared adventure chapter; Init must supply the reward before InitPanel,
/// because GetRewardInfo returns that stored reward.
/// </summary>
public class PanelAdvChapterClearReward : PanelRewardViewBase
{
    [SerializeField]
    private UILabel titleClear;

    [SerializeField]
    private AudioSource sfxFanfare;

    [SerializeField]
    private AudioSource sfxOpen;

    [SerializeField]
    private GameObject objChest;
    [SerializeField]
    private GameObject objCard;

    [SerializeField]
    private GameObject objVfxAppear;

    [SerializeField]
    private GameObject objVfxCard;

    [SerializeField]
    private GameObject objBtn;
    [SerializeField]
    private GameObject objBtnShadow;

    private DReward reward;

    public void Init(DReward _reward)
    {
        reward = _reward;
    }

    protected override void InitPanel()
    {
        // Title key carries the opened chapter id, e.g. chapter 3 gives "@UI_DYN_REWARD_3|3".
        titleClear.text = Localization2.Get(string.Format("@UI_DYN_REWARD_3|{0}", G.LOBBY_ADV.openedChapterId));
        base.InitPanel();
        StartShow();
    }

    protected override DReward GetRewardInfo()
    {
        return this.reward;
    }

    private void StartShow()
    {
        // Both coroutines are started by name and run side by side on one timeline.
        StartCoroutine("ShowRewardEffects");
        StartCoroutine("ShowVfxEffects");
    }

    /// <summary>
    /// Chest and card show at 0 s, the open sound at 1.2 s, then the fanfare with the chest hidden
    /// at 2.0 s, when the close button returns.
    /// </summary>
    private IEnumerator ShowRewardEffects()
    {
        HideCloseButton();

        objChest.SetActive(true);
        objCard.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.2f);

        sfxOpen.Play();
        yield return new WaitForSeconds(0.6f);

        yield return new WaitForSeconds(0.2f);
        sfxFanfare.Play();
        objChest.SetActive(false);

        ShowCloseButton();
    }

    private IEnumerator ShowVfxEffects()
    {
        // Appear VFX at 1.35 s and card VFX at 1.55 s, between the open sound and the fanfare.
        yield return new WaitForSeconds(1.35f);

        objVfxAppear.SetActive(true);

        yield return new WaitForSeconds(0.2f);
        objVfxCard.SetActive(true);
    }

    private void ShowCloseButton()
    {
        // Closes the block screen opened by HideCloseButton, so the two must stay paired.
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
        NGUITools.SetActive(objBtn.gameObject, true);
        NGUITools.SetActive(objBtnShadow.gameObject, true);
    }

    private void HideCloseButton()
    {
        // Blocks input with a screen overlay while the close button is hidden during the reveal.
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
        NGUITools.SetActive(objBtn.gameObject, false);
        NGUITools.SetActive(objBtnShadow.gameObject, false);
    }
}
