/*
 * Each public method hands out the first entry whose isUsing is false from the pool for its event
 * class, and grows that pool with a new instance when every entry is in use, so pools never
 * shrink. Init pre-fills each of the thirteen pools with five instances and leaves any non-empty
 * pool unchanged. Clear resets every pooled event through its own Clear override. GetEvent reads
 * isUsing but never sets it. Many factories share generic fields such as num, id, trans and objTF,
 * so listeners must read those fields according to the event type.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static factory over per-category pools of reusable event objects. Each public method takes a
/// free pooled event of its category, sets its SolvonorEventType and the fields that event carries,
/// and returns it. Events that set no payload still carry fields from their last use.
/// </summary>
public class EventCreator {

    /// <summary>
    /// One pool per event class; GetEvent casts entries with as, so each list must hold only its
    /// own class, and both Init and GetEvent keep to that.
    /// </summary>
    private static List<EventBase> uiEventList = new List<EventBase>();
    /// <summary>
    /// Pool for EGameEvent; game-flow, obstacle and boss-act events all draw from it.
    /// </summary>
    private static List<EventBase> gameEventList = new List<EventBase>();
    /// <summary>
    /// Pool for EActionEvent, including the unbeatable start and end events that
    /// UnBeatableStateActor listens for.
    /// </summary>
    private static List<EventBase> actionEventList = new List<EventBase>();
    private static List<EventBase> jumpEventList = new List<EventBase>();
    private static List<EventBase> feverEventList = new List<EventBase>();
    private static List<EventBase> batteryEventList = new List<EventBase>();
    private static List<EventBase> scoreEventList = new List<EventBase>();
    private static List<EventBase> missionEventList = new List<EventBase>();
    private static List<EventBase> paramEventList = new List<EventBase>();
    private static List<EventBase> hitItemEventList = new List<EventBase>();
    private static List<EventBase> hitObstacleEventList = new List<EventBase>();
    private static List<EventBase> sceneEventList = new List<EventBase>();
    private static List<EventBase> tutorialEventList = new List<EventBase>();

    /// <summary>
    /// Calling it again adds nothing, because InitEventList skips pools that already have entries.
    /// </summary>
    public static void Init(){
        // Each call pairs a pool with its class; pairing the wrong class would make GetEvent's
        // cast return null.
        InitEventList<EUIEvent>(uiEventList);
        InitEventList<EGameEvent>(gameEventList);
        InitEventList<EActionEvent>(actionEventList);
        InitEventList<EJumpEvent>(jumpEventList);
        InitEventList<EFeverEvent>(feverEventList);
        InitEventList<EBatteryEvent>(batteryEventList);
        InitEventList<EScoreEvent>(scoreEventList);
        InitEventList<EMissionEvent>(missionEventList);
        InitEventList<EParamEvent>(paramEventList);
        InitEventList<EHitItemEvent>(hitItemEventList);
        InitEventList<EHitObstacleEvent>(hitObstacleEventList);
        InitEventList<ESceneEvent>(sceneEventList);
        InitEventList<ETutorialEvent>(tutorialEventList);
    }

    /// <summary>
    /// Resets the fields of every pooled event; pool sizes are unchanged.
    /// </summary>
    public static void Clear(){
        // GetAllEventList allocates a new outer list on each call; the inner lists are the live
        // pools.
        List<List<EventBase>> allEventList = GetAllEventList();

        for (int i = 0; i < allEventList.Count; i++)
        {
            for (int j = 0; j < allEventList[i].Count; j++)
            {
                // Each subclass override resets its own fields; for example, EUIEvent.Clear sets
                // quality back to the normal level and onMoveEnd back to a no-op.
                allEventList[i][j].Clear();
            }
        }
    }

    private static void InitEventList<T>(List<EventBase> _eventList) where T : EventBase, new()
    {
        // A pool that already has entries, even one added by GetEvent before Init ran, is left
        // unchanged and may then hold fewer than five.
        if (0 < _eventList.Count)
        {
            return;
        }

        // Five instances per pool, 65 in all across the thirteen pools.
        for (int i = 0; i < 5; ++i)
        {
            // New instances start from field initialisers rather than Clear; for example,
            // EGameEvent.roadPathNum is 0 until the first Clear sets it to -1.
            _eventList.Add(new T());
        }
    }

    /// <summary>
    /// Lists all thirteen pools for Clear; a new pool must be added here as well as in Init, or it
    /// is neither pre-filled nor cleared.
    /// </summary>
    private static List<List<EventBase>> GetAllEventList()
    {
        List<List<EventBase>> allEventList = new List<List<EventBase>>();
        allEventList.Add(uiEventList);
        allEventList.Add(gameEventList);
        allEventList.Add(actionEventList);
        allEventList.Add(jumpEventList);
        allEventList.Add(feverEventList);
        allEventList.Add(batteryEventList);
        allEventList.Add(scoreEventList);
        allEventList.Add(missionEventList);
        allEventList.Add(paramEventList);
        allEventList.Add(hitItemEventList);
        allEventList.Add(hitObstacleEventList);
        allEventList.Add(sceneEventList);
        allEventList.Add(tutorialEventList);

        return allEventList;
    }

    /// <summary>
    /// Searches from the front, so earlier entries are reused first.
    /// </summary>
    private static T GetEvent<T>(List<EventBase> _eventList, SolvonorEventType _type) where T : EventBase, new()
    {
        T eventObj = null;
        // FindIndex returns -1 when every pooled event has isUsing set.
        int index = _eventList.FindIndex((e) => {
            return e.isUsing == false;
        });

        // Example: a pool of five with all five in use gets a sixth instance appended and
        // returned; the next call made while all six are in use makes it seven.
        if (index == -1){
            // New instances stay in the pool, so a burst of concurrent events leaves the pool at
            // its larger size afterwards.
            eventObj = new T();
            _eventList.Add(eventObj);
        }
        else{
            // The cast yields null only if a foreign class were in this list, and that null would
            // then fail on the type assignment below.
            eventObj = _eventList[index] as T;
        }

        // The event stores the enum as a plain int, so listeners compare against
        // (int)SolvonorEventType values.
        eventObj.type = (int)_type;

        // Only type is written here; every other field keeps whatever value the instance's last
        // use left.
        return eventObj;
    }

    /// <summary>
    /// Typed wrappers tie each event class to its pool, so callers cannot draw from the wrong one.
    /// </summary>
    private static EUIEvent GetUIEvent(SolvonorEventType _type)
    {
        return GetEvent<EUIEvent>(uiEventList, _type);
    }
    private static EGameEvent GetGameEvent(SolvonorEventType _type)
    {
        return GetEvent<EGameEvent>(gameEventList, _type);
    }
    private static EActionEvent GetActionEvent(SolvonorEventType _type)
    {
        return GetEvent<EActionEvent>(actionEventList, _type);
    }
    private static EJumpEvent GetJumpEvent(SolvonorEventType _type)
    {
        return GetEvent<EJumpEvent>(jumpEventList, _type);
    }
    private static EFeverEvent GetFeverEvent(SolvonorEventType _type)
    {
        return GetEvent<EFeverEvent>(feverEventList, _type);
    }
    private static EBatteryEvent GetBatteryEvent(SolvonorEventType _type)
    {
        return GetEvent<EBatteryEvent>(batteryEventList, _type);
    }
    private static EScoreEvent GetScoreEvent(SolvonorEventType _type)
    {
        return GetEvent<EScoreEvent>(scoreEventList, _type);
    }
    private static EMissionEvent GetMissionEvent(SolvonorEventType _type)
    {
        return GetEvent<EMissionEvent>(missionEventList, _type);
    }
    private static EParamEvent GetParamEvent(SolvonorEventType _type)
    {
        return GetEvent<EParamEvent>(paramEventList, _type);
    }
    /// <summary>
    /// Hit-item and hit-obstacle events come from separate pools, so exhausting one pool does not
    /// grow the other.
    /// </summary>
    private static EHitItemEvent GetHitItemEvent(SolvonorEventType _type)
    {
        return GetEvent<EHitItemEvent>(hitItemEventList, _type);
    }
    private static EHitObstacleEvent GetHitObstacleEvent(SolvonorEventType _type)
    {
        return GetEvent<EHitObstacleEvent>(hitObstacleEventList, _type);
    }
    private static ESceneEvent GetSceneEvent(SolvonorEventType _type)
    {
        return GetEvent<ESceneEvent>(sceneEventList, _type);
    }
    private static ETutorialEvent GetTutorialEvent(SolvonorEventType _type)
    {
        return GetEvent<ETutorialEvent>(tutorialEventList, _type);
    }

    public static EGameEvent GameSettingChangeEvent()
    {
        return GetGameEvent(SolvonorEventType.SETTING_CHANGED);
    }
    /// <summary>
    /// Writes isFirst only; FireSignResult writes the same flag together with isFinal.
    /// </summary>
    public static EGameEvent GameReadyEvent(bool _isFirst)
    {
        EGameEvent e = GetGameEvent(SolvonorEventType.GAME_READY);
        e.isFirst = _isFirst;

        return e;
    }
    public static EGameEvent GameStartEvent()
    {
        return GetGameEvent(SolvonorEventType.GAME_START);
    }
    public static EGameEvent GamePauseEvent()
    {
        return GetGameEvent(SolvonorEventType.GAME_PAUSE);
    }
    public static EGameEvent GameResumeEvent()
    {
        return GetGameEvent(SolvonorEventType.GAME_RESUME);
    }
    public static EGameEvent EnergyEmpty()
    {
        return GetGameEvent(SolvonorEventType.ENERGY_EMPTY);
    }
    /// <summary>
    /// GameOverEvent and GameOverFxEvent write identical payloads and differ only in type, so one
    /// handler can serve both if it checks the type.
    /// </summary>
    public static EGameEvent GameOverEvent(Vector3 _pos, TYPE_GAMEOVER _gameoverType)
    {
        EGameEvent e = GetGameEvent(SolvonorEventType.GAME_OVER);
        e.pos = _pos;
        e.gameoverType = _gameoverType;

        return e;
    }
    public static EGameEvent GameOverFxEvent(Vector3 _pos, TYPE_GAMEOVER _gameoverType)
    {
        EGameEvent e = GetGameEvent(SolvonorEventType.GAME_OVER_FX);
        e.pos = _pos;
        e.gameoverType = _gameoverType;

        return e;
    }
    /// <summary>
    /// Example: if this instance last carried a GAME_OVER, its gameoverType is still set when it
    /// comes back as LAP_END, unless Clear ran in between.
    /// </summary>
    public static EGameEvent LapEndEvent(Vector3 _pos)
    {
        EGameEvent e = GetGameEvent(SolvonorEventType.LAP_END);
        e.pos = _pos;

        return e;
    }
    /// <summary>
    /// BatteryRevive, BatteryReviveShow, Revive and ReviveGhost all carry only pos; listeners tell
    /// them apart by type.
    /// </summary>
    public static EGameEvent BatteryReviveEvent(Vector3 _pos)
    {
        EGameEvent e = GetGameEvent(SolvonorEventType.BATTERY_REVIVE);
        e.pos = _pos;

        return e;
    }
    public static EGameEvent BatteryReviveShowEvent(Vector3 _pos)
    {
        EGameEvent e = GetGameEvent(SolvonorEventType.BATTERY_REVIVE_SHOW);
        e.pos = _pos;

        return e;
    }
    public static EGameEvent ReviveEvent(Vector3 _pos)
    {
        EGameEvent e = GetGameEvent(SolvonorEventType.REVIVE);
        e.pos = _pos;

        return e;
    }
    public static EGameEvent ReviveGhostEvent(Vector3 _pos)
    {
        EGameEvent e = GetGameEvent(SolvonorEventType.REVIVE_GHOST);
        e.pos = _pos;

        return e;
    }
    /// <summary>
    /// Writes both pos and byEndSign, so neither value carries over from an earlier use.
    /// </summary>
    public static EGameEvent GameEndEvent(Vector3 _pos, bool _byEndSign)
    {
        EGameEvent e = GetGameEvent(SolvonorEventType.GAME_END);
        e.pos = _pos;
        e.byEndSign = _byEndSign;

        return e;
    }
    public static EGameEvent ChangeStageEvent()
    {
        return GetGameEvent(SolvonorEventType.CHANGE_STAGE);
    }
    /// <summary>
    /// Fills carActor, while GhostInitEvent and RoadPathInit fill carControl; the two fields hold
    /// different classes.
    /// </summary>
    public static EGameEvent CarInitEvent(CarActor _carControl)
    {
        EGameEvent e = GetGameEvent(SolvonorEventType.CAR_INIT);
        e.carActor = _carControl;

        return e;
    }
    public static EGameEvent GhostInitEvent(CarControl _carControl)
    {
        EGameEvent e = GetGameEvent(SolvonorEventType.GHOST_INIT);
        e.carControl = _carControl;

        return e;
    }
    /// <summary>
    /// Writes three fields at once: the path number, the car control and its path checker.
    /// </summary>
    public static EGameEvent RoadPathInit(int roadPathNum, CarControl _carControl, RoadPathChecker _roadPathChecker)
    {
        EGameEvent e = GetGameEvent(SolvonorEventType.ROAD_PATH_INIT);
        e.roadPathNum = roadPathNum;
        e.carControl = _carControl;
        e.roadPathChecker = _roadPathChecker;

        return e;
    }
    /// <summary>
    /// Reuses roadPathNum for the index reached, leaving carControl and roadPathChecker as they
    /// were from earlier uses.
    /// </summary>
    public static EGameEvent ArriveToRoadPath(int _idx)
    {
        EGameEvent e = GetGameEvent(SolvonorEventType.ARRIVE_TO_ROAD_PATH);
        e.roadPathNum = _idx;

        return e;
    }
    /// <summary>
    /// The three footstep factories differ only by type: plain, left and right.
    /// </summary>
    public static EGameEvent FootStepAniSoundEvent()
    {
        return GetGameEvent(SolvonorEventType.PLAY_FOOT_STEP_SOUND);
    }
    public static EGameEvent FootStepLeftAniSoundEvent()
    {
        return GetGameEvent(SolvonorEventType.PLAY_FOOT_STEP_LEFT_SOUND);
    }
    public static EGameEvent FootStepRightAniSoundEvent()
    {
        return GetGameEvent(SolvonorEventType.PLAY_FOOT_STEP_RIGHT_SOUND);
    }
    /// <summary>
    /// Sets isFirst and isFinal together, unlike GameReadyEvent, which writes isFirst only.
    /// </summary>
    public static EGameEvent FireSignResult(bool _first, bool _final)
    {
        EGameEvent e = GetGameEvent(SolvonorEventType.FIRE_SIGN_RESULT);
        e.isFirst = _first;
        e.isFinal = _final;

        return e;
    }
    public static EGameEvent FireSignResultFanfare()
    {
        return GetGameEvent(SolvonorEventType.FIRE_SIGN_RESULT_FANFARE);
    }
    public static EGameEvent InGameClear()
    {
        return GetGameEvent(SolvonorEventType.INGAME_CLEAR);
    }
    public static EGameEvent InGameFail()
    {
        return GetGameEvent(SolvonorEventType.INGAME_FAIL);
    }
    public static EGameEvent CompleteInGameStageLoad()
    {
        return GetGameEvent(SolvonorEventType.COMPLETE_INGAME_STAGE_LOAD);
    }
    public static EGameEvent StartFlyingByObstacle()
    {
        return GetGameEvent(SolvonorEventType.START_FLYING_BY_OBSTACLE);
    }
    /// <summary>
    /// Stores the caller's list reference itself, so later changes to that list are visible to
    /// listeners holding the event.
    /// </summary>
    public static EGameEvent InitObstacle(Obstacle _obstacle, List<SoundType> _soundTypeList)
    {
        EGameEvent e = GetGameEvent(SolvonorEventType.INIT_OBSTACLE);
        e.obstacle = _obstacle;
        e.soundTypeList = _soundTypeList;

        return e;
    }
    /// <summary>
    /// Uses the same soundTypeList field as InitObstacle but does not write obstacle.
    /// </summary>
    public static EGameEvent InitObstacleControl(List<SoundType> _soundTypeList)
    {
        EGameEvent e = GetGameEvent(SolvonorEventType.INIT_OBSTACLE_CONTROL);
        e.soundTypeList = _soundTypeList;
        
        return e;
    }
    public static EGameEvent InitGimmick(List<SoundType> _soundTypeList)
    {
        EGameEvent e = GetGameEvent(SolvonorEventType.INIT_GIMMICK);
        e.soundTypeList = _soundTypeList;
        
        return e;
    }
    /// <summary>
    /// Carries the bullet control instance in bulletControl.
    /// </summary>
    public static EGameEvent CreateBulletControl(BulletControlBase _bulletControl)
    {
        EGameEvent e = GetGameEvent(SolvonorEventType.CREATE_BULLET_CONTROL);
        e.bulletControl = _bulletControl;

        return e;
    }
    /// <summary>
    /// The transform passed here becomes _e.trans in BossClearActor, which measures its distance to
    /// the boss to end slow mode.
    /// </summary>
    public static EGameEvent StartFinishAttackToBoss(Transform _solvonor)
    {
        EGameEvent e = GetGameEvent(SolvonorEventType.START_FINISH_ATTACK_TO_BOSS);
        e.trans = _solvonor;

        return e;
    }
    /// <summary>
    /// Carries no payload; BossClearActor blocks the screen and starts its clear act when this type
    /// arrives.
    /// </summary>
    public static EGameEvent CrashFinishAttackToBoss()
    {
        return GetGameEvent(SolvonorEventType.CRASH_FINISH_ATTACK_TO_BOSS);
    }
    /// <summary>
    /// BossClearActor dispatches this at the end of both of its act endings.
    /// </summary>
    public static EGameEvent EndBossClearAct()
    {
        return GetGameEvent(SolvonorEventType.END_BOSS_CLEAR_ACT);
    }
    /// <summary>
    /// Dispatched with type CREATE_ACTION_TUTORIAL, so listeners must subscribe to that type to
    /// receive signTutorial2.
    /// </summary>
    public static EGameEvent CreateSignTutorial_2(SignTutorial2 _signTutorial2)
    {
        EGameEvent e = GetGameEvent(SolvonorEventType.CREATE_ACTION_TUTORIAL);
        e.signTutorial2 = _signTutorial2;

        return e;
    }
    /// <summary>
    /// aniSoundType selects the sound here; the soundType field is left untouched.
    /// </summary>
    public static EGameEvent AniSoundEvent(ANI_SOUND_TYPE _aniSoundType)
    {
        EGameEvent e = GetGameEvent(SolvonorEventType.PLAY_ANI_SOUND);
        e.aniSoundType = _aniSoundType;

        return e;
    }
	/// <summary>
	/// Writes soundType and puts the pivot in trans, the same trans field that
	/// StartFinishAttackToBoss uses for the attacker.
	/// </summary>
	public static EGameEvent PlayAniSoundObstacle(SoundType _soundType, Transform _pivot)
	{
		EGameEvent e = GetGameEvent(SolvonorEventType.PLAY_ANI_SOUND_OBSTACLE);
		e.soundType = _soundType;
		e.trans = _pivot;

		return e;
	}
    /// <summary>
    /// Carries the requested scale in timeScale, whose cleared default is 1.
    /// </summary>
    public static EGameEvent ChangeGameTimeScale(float _timeScale)
    {
        EGameEvent e = GetGameEvent(SolvonorEventType.CHANGE_GAME_TIME_SCALE);
        e.timeScale = _timeScale;

        return e;
    }
    /// <summary>
    /// pause is written on every call, whether it is true or false.
    /// </summary>
    public static EGameEvent ChangeGamePauseState(bool _pause)
    {
        EGameEvent e = GetGameEvent(SolvonorEventType.CHANGE_GAME_PAUSE_STATE);
        e.pause = _pause;

        return e;
    }
	/// <summary>
	/// Carries only pos; the matching end event carries nothing.
	/// </summary>
	public static EGameEvent ChangeObstacleIntoItem(Vector3 _pos)
	{
		EGameEvent e = GetGameEvent(SolvonorEventType.CHANGE_OBSTACLE_INTO_ITEM);
		e.pos = _pos;

		return e;
	}
	public static EGameEvent EndChangingObstacleIntoItem()
	{
		return GetGameEvent(SolvonorEventType.END_CHANGING_OBSTACLE_INTO_ITEM);
	}
    
    /// <summary>
    /// result and result10 are separate ints and both are written here; ActionTurnNotFirst writes
    /// only result.
    /// </summary>
    public static EActionEvent ActionTurnEvent(Vector3 _pos, int _result, int _result10, bool _isPerfectAction)
    {
        EActionEvent e = GetActionEvent(SolvonorEventType.TURN);
        e.pos = _pos;
        e.result = _result;
        e.result10 = _result10;
        e.isPerfectAction = _isPerfectAction;

        return e;
    }
    /// <summary>
    /// pos, result10 and isPerfectAction keep their values from this instance's last use.
    /// </summary>
    public static EActionEvent ActionTurnNotFirst(int _result)
    {
        EActionEvent e = GetActionEvent(SolvonorEventType.TURN_NOT_FIRST);
        e.result = _result;

        return e;
    }
    /// <summary>
    /// combo is the count passed in; Clear sets it to -1.
    /// </summary>
    public static EActionEvent ActionComboEvent(Vector3 _pos, int _combo)
    {
        EActionEvent e = GetActionEvent(SolvonorEventType.COMBO);
        e.pos = _pos;
        e.combo = _combo;

        return e;
    }
    public static EActionEvent ActionComboFailEvent(Vector3 _pos)
    {
        EActionEvent e = GetActionEvent(SolvonorEventType.COMBO_FAIL);
        e.pos = _pos;

        return e;
    }
    public static EActionEvent ActionPauseStartEvent(Vector3 _pos)
    {
        EActionEvent e = GetActionEvent(SolvonorEventType.PAUSE_START);
        e.pos = _pos;

        return e;
    }
    /// <summary>
    /// The pause and teleport end events carry no position, unlike their start events.
    /// </summary>
    public static EActionEvent ActionPauseEndEvent()
    {
        EActionEvent e = GetActionEvent(SolvonorEventType.PAUSE_END);

        return e;
    }
    public static EActionEvent ActionTeleportStartEvent(Vector3 _pos)
    {
        EActionEvent e = GetActionEvent(SolvonorEventType.TELEPORT_START);
        e.pos = _pos;

        return e;
    }
    public static EActionEvent ActionTeleportEndEvent()
    {
        EActionEvent e = GetActionEvent(SolvonorEventType.TELEPORT_END);

        return e;
    }
    /// <summary>
    /// Stores the sign position in the shared pos field.
    /// </summary>
    public static EActionEvent ActionCheckPointEvent(Vector3 _signPos)
    {
        EActionEvent e = GetActionEvent(SolvonorEventType.CHECK_POINT);
        e.pos = _signPos;

        return e;
    }
    /// <summary>
    /// The left and right check point events differ only in type.
    /// </summary>
    public static EActionEvent CheckPointLeftOn()
    {
        return GetActionEvent(SolvonorEventType.CHECK_POINT_LEFT_ON);
    }
    public static EActionEvent CheckPointRightOn()
    {
        return GetActionEvent(SolvonorEventType.CHECK_POINT_RIGHT_ON);
    }
    /// <summary>
    /// UnBeatableStateActor starts its flicker on this type and stops it on the matching end type.
    /// </summary>
    public static EActionEvent StartUnBeatableSolvonor()
    {
        return GetActionEvent(SolvonorEventType.START_UNBEATABLE_SOLVONOR);
    }
    public static EActionEvent EndUnBeatableSolvonor()
    {
        return GetActionEvent(SolvonorEventType.END_UNBEATABLE_SOLVONOR);
    }

    /// <summary>
    /// isMulti is always written, so a single jump never inherits true from an earlier multi jump.
    /// </summary>
    public static EJumpEvent JumpEvent(Vector3 _pos, bool _isMulti)
    {
        EJumpEvent e = GetJumpEvent(SolvonorEventType.JUMP);
        e.pos = _pos;
        e.isMulti = _isMulti; /*multi jump=true, one jump=false*/

        return e;
    }

    /// <summary>
    /// Writes both duration and pos; the fever end event carries neither.
    /// </summary>
    public static EFeverEvent FeverStartEvent(Vector3 _pos, float _duration)
    {
        EFeverEvent e = GetFeverEvent(SolvonorEventType.FEVER_START);
        e.pos = _pos;
        e.duration = _duration;

        return e;
    }
    public static EFeverEvent FeverEndEvent()
    {
        return GetFeverEvent(SolvonorEventType.FEVER_END);
    }

    /// <summary>
    /// Charge and damage share the amount field; only the type tells listeners which way the amount
    /// applies.
    /// </summary>
    public static EBatteryEvent BatteryChargeEvent(int _amount)
    {
        EBatteryEvent e = GetBatteryEvent(SolvonorEventType.BATTERY_CHARGE);
        e.amount = _amount;

        return e;
    }
    public static EBatteryEvent BatteryDamageEvent(int _amount)
    {
        EBatteryEvent e = GetBatteryEvent(SolvonorEventType.BATTERY_DAMAGE);
        e.amount = _amount;

        return e;
    }

    public static EBatteryEvent EnergyOneRemain()
    {
        return GetBatteryEvent(SolvonorEventType.ENERGY_ONE_REMAIN);
    }

    /// <summary>
    /// Writes total, added and pos; first and final keep earlier values, so an instance last used
    /// by BonusScoreEvent with final true still has final true here unless it was cleared.
    /// </summary>
    public static EScoreEvent ScoreEvent(Vector3 _pos, int score, int addScore)
    {
        EScoreEvent e = GetScoreEvent(SolvonorEventType.INCR_SCORE);
        e.pos = _pos;
        e.total = score;
        e.added = addScore;

        return e;
    }
    /// <summary>
    /// Coin events reuse total and added from the score class; only the type separates coin from
    /// score.
    /// </summary>
    public static EScoreEvent CoinEvent(Vector3 _pos, int _total, int _added)
    {
        EScoreEvent e = GetScoreEvent(SolvonorEventType.INCR_COIN);
        e.pos = _pos;
        e.total = _total;
        e.added = _added;

        return e;
    }
    /// <summary>
    /// The only score factory that leaves pos unwritten; it writes first and final instead.
    /// </summary>
    public static EScoreEvent BonusScoreEvent(int _total, int _added, bool _first, bool _final)
    {
        EScoreEvent e = GetScoreEvent(SolvonorEventType.INCR_BONUS_SCORE);
        e.total = _total;
        e.added = _added;
        e.first = _first;
        e.final = _final;

        return e;
    }

    /// <summary>
    /// count is the star count passed in.
    /// </summary>
    public static EMissionEvent StarEvent(int _count)
    {
        EMissionEvent e = GetMissionEvent(SolvonorEventType.STAR);
        e.count = _count;

        return e;
    }

    /// <summary>
    /// One factory covers both edges: _isStart true gives PARAM_START and false gives PARAM_END,
    /// with paramName written either way.
    /// </summary>
    public static EParamEvent CarParamChangeEvent(string _type, bool _isStart)
    {
        EParamEvent e = GetParamEvent(_isStart ? SolvonorEventType.PARAM_START : SolvonorEventType.PARAM_END);
        e.paramName = _type;

        return e;
    }
    /// <summary>
    /// Shield, giant, score2x and magnet each have a start type and an end type, none with payload.
    /// </summary>
    public static EParamEvent StartShield()
    {
        return GetParamEvent(SolvonorEventType.START_SHIELD);
    }
    public static EParamEvent EndShield()
    {
        return GetParamEvent(SolvonorEventType.END_SHIELD);
    }
    public static EParamEvent StartGiant()
    {
        return GetParamEvent(SolvonorEventType.START_GIANT);
    }
    public static EParamEvent EndGiant()
    {
        return GetParamEvent(SolvonorEventType.END_GIANT);
    }
    public static EParamEvent StartScore2x()
    {
        return GetParamEvent(SolvonorEventType.START_SCORE2x);
    }
    public static EParamEvent EndScore2x()
    {
        return GetParamEvent(SolvonorEventType.END_SCORE2x);
    }
    public static EParamEvent StartMagnet()
    {
        return GetParamEvent(SolvonorEventType.START_MAGNET);
    }
    public static EParamEvent EndMagnet()
    {
        return GetParamEvent(SolvonorEventType.END_MAGNET);
    }

    /// <summary>
    /// Example: TYPE_ITEM.scoreBig gives type BIG_SCORE with isBig true; any other item type,
    /// including non-score ones, gives SCORE with isBig false.
    /// </summary>
    public static EHitItemEvent HitScoreEvent(Vector3 _pos, TYPE_ITEM _type)
    {
        // Starts null, and both branches assign it before it is used.
        EHitItemEvent e = null;
        if (_type == TYPE_ITEM.scoreBig)
        {
            e = GetHitItemEvent(SolvonorEventType.BIG_SCORE);
        }
        else
        {
            e = GetHitItemEvent(SolvonorEventType.SCORE);
        }

        e.pos = _pos;
        e.itemType = _type;
        e.isBig = _type == TYPE_ITEM.scoreBig;

        return e;
    }
    /// <summary>
    /// The same rule with coinBig: coinBig gives BIG_COIN, and any other item type gives COIN.
    /// </summary>
    public static EHitItemEvent HitCoinEvent(Vector3 _pos, TYPE_ITEM _type)
    {
        EHitItemEvent e = null;
        if (_type == TYPE_ITEM.coinBig)
        {
            e = GetHitItemEvent(SolvonorEventType.BIG_COIN);
        }
        else
        {
            e = GetHitItemEvent(SolvonorEventType.COIN);
        }

        e.pos = _pos;
        e.itemType = _type;
        e.isBig = _type == TYPE_ITEM.coinBig;

        return e;
    }
    /// <summary>
    /// Unlike score and coin, size does not change the type: both battery sizes use BATTERY, and
    /// isBig is true only for batteryBig.
    /// </summary>
    public static EHitItemEvent HitBatteryEvent(Vector3 _pos, TYPE_ITEM _type)
    {
        EHitItemEvent e = GetHitItemEvent(SolvonorEventType.BATTERY);
        e.pos = _pos;
        e.itemType = _type;
        e.isBig = _type == TYPE_ITEM.batteryBig;

        return e;
    }
    /// <summary>
    /// isBig is not written here, so it keeps its last value; effDuration carries the effect time
    /// passed in.
    /// </summary>
    public static EHitItemEvent HitItemEvent(Vector3 _pos, TYPE_ITEM _type, float _effDuration)
    {
        EHitItemEvent e = GetHitItemEvent(SolvonorEventType.FIELD_ITEM);
        e.pos = _pos;
        e.itemType = _type;
        e.effDuration = _effDuration;

        return e;
    }
    /// <summary>
    /// Writes tid and pos but not itemType.
    /// </summary>
    public static EHitItemEvent HitPickableEvent(Vector3 _pos, int _tid)
    {
        EHitItemEvent e = GetHitItemEvent(SolvonorEventType.PICKABLE);
        e.pos = _pos;
        e.tid = _tid;

        return e;
    }

    /// <summary>
    /// gid and tid are always written together; the ignore, explosion and crash events differ by
    /// type, and crash also writes fever.
    /// </summary>
    public static EHitObstacleEvent IgnoreObstacleEvent(Vector3 _pos, int _gid, int _tid)
    {
        EHitObstacleEvent e = GetHitObstacleEvent(SolvonorEventType.IGNORE_OBSTACLE);
        e.pos = _pos;
        e.gid = _gid;
        e.tid = _tid;

        return e;
    }
    /// <summary>
    /// The fullest obstacle event: hasDamage and gfx are written only here.
    /// </summary>
    public static EHitObstacleEvent HitObstacleEvent(Vector3 _pos, int _gid, int _tid, bool _hasDamage, TYPE_OBSTACLE_GFX _gfx)
    {
        EHitObstacleEvent e = GetHitObstacleEvent(SolvonorEventType.HIT_OBSTACLE);
        e.pos = _pos;
        e.gid = _gid;
        e.tid = _tid;
        e.hasDamage = _hasDamage;
        e.gfx = _gfx;

        return e;
    }
    public static EHitObstacleEvent ExplosionObstacleEvent(Vector3 _pos, int _gid, int _tid)
    {
        EHitObstacleEvent e = GetHitObstacleEvent(SolvonorEventType.EXPLOSION_OBSTACLE);
        e.pos = _pos;
        e.gid = _gid;
        e.tid = _tid;

        return e;
    }
    public static EHitObstacleEvent CrashObstacleEvent(Vector3 _pos, int _gid, int _tid, bool _fever)
    {
        EHitObstacleEvent e = GetHitObstacleEvent(SolvonorEventType.CRASH_OBSTACLE);
        e.pos = _pos;
        e.gid = _gid;
        e.tid = _tid;
        e.fever = _fever;

        return e;
    }
    /// <summary>
    /// The only obstacle event that writes soundType.
    /// </summary>
    public static EHitObstacleEvent PressObstacleEvent(Vector3 _pos, int _gid, int _tid, SoundType _soundType)
    {
        EHitObstacleEvent e = GetHitObstacleEvent(SolvonorEventType.PRESS_OBSTACLE);
        e.pos = _pos;
        e.gid = _gid;
        e.tid = _tid;
        e.soundType = _soundType;

        return e;
    }

    /// <summary>
    /// Carries only sceneType.
    /// </summary>
    public static ESceneEvent ChangeSceneEvent(TYPE_SCENE sceneType)
    {
        ESceneEvent e = GetSceneEvent(SolvonorEventType.SCENE_CHANGE);
        e.sceneType = sceneType;

        return e;
    }

    /// <summary>
    /// Carries the tutorial action kind in actionType.
    /// </summary>
    public static ETutorialEvent TutorialActionEvent(TYPE_GAME_TUTORIAL_ACTION actionType)
    {
        ETutorialEvent e = GetTutorialEvent(SolvonorEventType.TUTORIAL_ACTION);
        e.actionType = actionType;

        return e;
    }

    /// <summary>
    /// Stores the popup's transform in trans along with its type; the close event carries only the
    /// type.
    /// </summary>
    public static EUIEvent OpenPopup(TYPE_POPUP _type, Transform _popup)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.OPEN_POPUP);
        e.popupType = _type;
        e.trans = _popup;

        return e;
    }
    public static EUIEvent ClosePopup(TYPE_POPUP _type)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CLOSE_POPUP);
        e.popupType = _type;

        return e;
    }
    /// <summary>
    /// The end-opening, start-closing and start-tween popup events all carry only popupType.
    /// </summary>
    public static EUIEvent EndOpeningWholePopup(TYPE_POPUP _type)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.END_OPENING_WHOLE_POPUP);
        e.popupType = _type;

        return e;
    }
    public static EUIEvent StartClosingWholePopup(TYPE_POPUP _type)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.START_CLOSING_WHOLE_POPUP);
        e.popupType = _type;

        return e;
    }
    public static EUIEvent StartPopupOpeningTween(TYPE_POPUP _type)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.START_POPUP_OPENING_TWEEN);
        e.popupType = _type;

        return e;
    }
    /// <summary>
    /// Unlike the start-opening tween event, this one writes no popupType; any value present is
    /// left over from an earlier use.
    /// </summary>
    public static EUIEvent EndPopupOpeningTween()
    {
        return GetUIEvent(SolvonorEventType.END_POPUP_OPENING_TWEEN);
    }
    public static EUIEvent StartPopupClosingTween(TYPE_POPUP _type)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.START_POPUP_CLOSING_TWEEN);
        e.popupType = _type;

        return e;
    }
    public static EUIEvent ItemInfoOpen()
    {
        return GetUIEvent(SolvonorEventType.ITEM_INFO_OPEN);
    }
    public static EUIEvent ItemInfoClose()
    {
        return GetUIEvent(SolvonorEventType.ITEM_INFO_CLOSE);
    }

    public static EUIEvent ChangeBgmVolume(float _volume)
    {
        return GetUIEvent(SolvonorEventType.CHANGE_BGM_VOLUME);
    }
    /// <summary>
    /// quality is the value DecoControl and HeavyDeco compare with the high-quality constant to
    /// show shadows and effects.
    /// </summary>
    public static EUIEvent ChangeGameQuality(float _quality)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CHANGE_GAME_QUALITY);
        e.quality = _quality;

        return e;
    }
    /// <summary>
    /// Same payload as ChangeGameQuality under a separate type, so quality-bar listeners and
    /// quality listeners do not receive each other's events.
    /// </summary>
    public static EUIEvent ChangeGameQualityBar(float _quality)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CHANGE_GAME_QUALITY_BAR);
        e.quality = _quality;

        return e;
    }
    public static EUIEvent ChangeSfxVolume(float _volume)
    {
        return GetUIEvent(SolvonorEventType.CHANGE_SFX_VOLUME);
    }
    /// <summary>
    /// Carries the name in languageName.
    /// </summary>
    public static EUIEvent ChangeLanguage(string _languageName)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CHANGE_LANGUAGE);
        e.languageName = _languageName;

        return e;
    }
    public static EUIEvent StartMoveToWorld()
    {
        return GetUIEvent(SolvonorEventType.START_MOVE_TO_WORLD);
    }

    public static EUIEvent ChangeMySolvonorOnUI()
    {
        return GetUIEvent(SolvonorEventType.CHANGE_MY_SOLVONOR_ON_UI);
    }
    /// <summary>
    /// Carries the new stage-map character in characterOnStageMap.
    /// </summary>
    public static EUIEvent ChangeMySolvonorOnStageMap(CharacterOnStageMap _character)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CHANGE_MY_SOLVONOR_ON_STAGE_MAP);
        e.characterOnStageMap = _character;

        return e;
    }
    public static EUIEvent ChangeMyPetOnUI()
    {
        return GetUIEvent(SolvonorEventType.CHANGE_MY_PET_ON_UI);
    }
    /// <summary>
    /// cpeType has its own field instead of using num.
    /// </summary>
    public static EUIEvent ChangedCPE(int _cpeType)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CHANGED_CPE);
        e.cpeType = _cpeType;

        return e;
    }
    /// <summary>
    /// Stores the result dictionary by reference; the pet variant writes the same gatchatResultJson
    /// field.
    /// </summary>
    public static EUIEvent CompleteGatcha_Solvonor(Dictionary<string, object> _resultJson)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.COMPLETE_GATCHA_SOLVONOR);
        e.gatchatResultJson = _resultJson;

        return e;
    }
    public static EUIEvent CompleteGatcha_Pet(Dictionary<string, object> _resultJson)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.COMPLETE_GATCHA_PET);
        e.gatchatResultJson = _resultJson;

        return e;
    }
    /// <summary>
    /// Writes five fields, including onMoveEnd, which Clear replaces with a no-op; passing null
    /// here stores null.
    /// </summary>
    public static EUIEvent MoveCharacterOnStageMap(int _pathOrder, int _stageID, bool _usable, bool _immediately, System.Action<int> _onMoveEnd)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.MOVE_CHARACTER_ON_STAGE_MAP);
        e.pathOrder = _pathOrder;
        e.stageID = _stageID;
        e.usable = _usable;
        e.immediately = _immediately;
        e.onMoveEnd = _onMoveEnd;

        return e;
    }
    /// <summary>
    /// The stage order goes into the generic num field, not into stageID.
    /// </summary>
    public static EUIEvent MoveCharacterOnStageMapTo(int _stageOrder)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.MOVE_CHARACTER_ON_STAGE_MAP_TO);
        e.num = _stageOrder;

        return e;
    }
    /// <summary>
    /// Unlike the move-to event, this one writes stageID.
    /// </summary>
    public static EUIEvent MoveEndCharacterOnStageMap(int _stageID)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.MOVE_END_CHARACTER_ON_STAGE_MAP);
        e.stageID = _stageID;

        return e;
    }
    public static EUIEvent MoveEndPetOnStageMap()
    {
        return GetUIEvent(SolvonorEventType.MOVE_END_PET_ON_STAGE_MAP);
    }
    public static EUIEvent CompleteStageMapCreation()
    {
        return GetUIEvent(SolvonorEventType.COMPLETE_STAGE_MAP_CREATION);
    }
    /// <summary>
    /// ClickLobbyNavigation and ChangeLobbyScene both carry lobbySceneType; the previous and next
    /// click events carry nothing.
    /// </summary>
    public static EUIEvent ClickLobbyNavigation(LobbySceneType _lobbySceneType)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CLICK_LOBBY_NAVIGATION);
        e.lobbySceneType = _lobbySceneType;

        return e;
    }
    public static EUIEvent ClickPrevLobbyScene()
    {
        return GetUIEvent(SolvonorEventType.CLICK_PREV_LOBBY_SCENE);
    }
    public static EUIEvent ClickNextLobbyScene()
    {
        return GetUIEvent(SolvonorEventType.CLICK_NEXT_LOBBY_SCENE);
    }
    public static EUIEvent ChangeLobbyScene(LobbySceneType _lobbySceneType)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CHANGE_LOBBY_SCENE);
        e.lobbySceneType = _lobbySceneType;

        return e;
    }
    public static EUIEvent CompleteLobbyInit()
    {
        return GetUIEvent(SolvonorEventType.COMPLETE_LOBBY_INIT);
    }
    public static EUIEvent CompleteLobbyInitAll()
    {
        return GetUIEvent(SolvonorEventType.COMPLETE_LOBBY_INIT_ALL);
    }
    /// <summary>
    /// Carries the sound in soundType.
    /// </summary>
    public static EUIEvent PlaySfxUI(SoundType _soundType)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.PLAY_SFX_UI);
        e.soundType = _soundType;

        return e;
    }
    public static EUIEvent ClickLobbyAdvStage()
    {
        return GetUIEvent(SolvonorEventType.CLICK_LOBBY_ADV_STAGE);
    }
    public static EUIEvent HitSpinArrow()
    {
        return GetUIEvent(SolvonorEventType.HIT_SPIN_ARROW);
    }
    /// <summary>
    /// Stage chapter clicks and crazy chapter clicks both use chapterID.
    /// </summary>
    public static EUIEvent ClickStageChapter(int _chapterID)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CLICK_STAGE_CHAPTER);
        e.chapterID = _chapterID;

        return e;
    }
    public static EUIEvent ClickCrazyChapter(int _chapterID)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CLICK_CRAZY_CHAPTER);
        e.chapterID = _chapterID;

        return e;
    }
    public static EUIEvent RemoveAllCollectionObj()
    {
        return GetUIEvent(SolvonorEventType.REMOVE_ALL_COLLECTION_OBJ);
    }
    /// <summary>
    /// Fills six fields; the pivot index goes into id rather than a field of its own.
    /// </summary>
    public static EUIEvent CreateObjOnCollectionStage(Transform _obj, string _objName, bool _usable, bool _reward, int _pivotIndex, int _grade)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CREATE_OBJ_ON_COLLECTION_STAGE);
        e.objTF = _obj;
        e.objName = _objName;
        e.usable = _usable;
        e.reward = _reward;
        e.id = _pivotIndex;
        e.grade = _grade;

        return e;
    }
    public static EUIEvent ReceiveCollectionReward()
    {
        return GetUIEvent(SolvonorEventType.RECEIVE_COLLECTION_REWARD);
    }

    /// <summary>
    /// The key-send, invitation and key-ask item clicks each write userInfo and selected; their
    /// select-all and can or cannot events carry nothing.
    /// </summary>
    public static EUIEvent ToggleKeySendTarget(DUser _userInfo, bool _selected)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.TOGGLE_KEY_SEND_TARGET);
        e.userInfo = _userInfo;
        e.selected = _selected;

        return e;
    }
    public static EUIEvent ToggleKeySendAll()
    {
        return GetUIEvent(SolvonorEventType.TOGGLE_KEY_SEND_ALL);
    }
    public static EUIEvent CanKeySendTargetAdd()
    {
        return GetUIEvent(SolvonorEventType.CAN_KEY_SEND_TARGET_ADD);
    }
    public static EUIEvent CannotKeySendTargetAdd()
    {
        return GetUIEvent(SolvonorEventType.CAN_NOT_KEY_SEND_TARGET_ADD);
    }
    public static EUIEvent ClickItem_InvitationView(DUser _userInfo, bool _selected)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CLICK_ITEM_INVITATION_VIEW);
        e.userInfo = _userInfo;
        e.selected = _selected;

        return e;
    }
    public static EUIEvent ClickSelectAllItemInvitationView()
    {
        return GetUIEvent(SolvonorEventType.CLICK_SELECT_ALL_ITEM_INVITATION_VIEW);
    }
    public static EUIEvent CanInvitationTargetAdd()
    {
        return GetUIEvent(SolvonorEventType.CAN_INVITATION_TARGET_ADD);
    }
    public static EUIEvent CannotInvitationTargetAdd()
    {
        return GetUIEvent(SolvonorEventType.CAN_NOT_INVITATION_TARGET_ADD);
    }
    public static EUIEvent ClickItemKeyAskList(DUser _userInfo, bool _selected)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CLICK_ITEM_KEY_ASK_LIST);
        e.userInfo = _userInfo;
        e.selected = _selected;

        return e;
    }
    public static EUIEvent ClickSelectAllItemKeyAsk()
    {
        return GetUIEvent(SolvonorEventType.CLICK_SELECT_ALL_ITEM_KEY_ASK);
    }
    public static EUIEvent CanKeyAskTargetAdd()
    {
        return GetUIEvent(SolvonorEventType.CAN_KEY_ASK_TARGET_ADD);
    }
    public static EUIEvent CannotKeyAskTargetAdd()
    {
        return GetUIEvent(SolvonorEventType.CAN_NOT_KEY_ASK_TARGET_ADD);
    }
    public static EUIEvent ErrorAchievementReward()
    {
        return GetUIEvent(SolvonorEventType.ERROR_ACHIEVEMENT_REWARD);
    }
    /// <summary>
    /// achievementID is written only on success; the error event carries no payload.
    /// </summary>
    public static EUIEvent SuccessAchievementReward(int _achievementID)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.SUCCESS_ACHIEVEMENT_REWARD);
        e.achievementID = _achievementID;

        return e;
    }
    public static EUIEvent ErrorMsgRead()
    {
        return GetUIEvent(SolvonorEventType.ERROR_MSG_READ);
    }
    /// <summary>
    /// msgID is a string here, unlike the int ids used elsewhere.
    /// </summary>
    public static EUIEvent SuccessMsgRead(string _msgID)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.SUCCESS_MSG_READ);
        e.msgID = _msgID;

        return e;
    }
    public static EUIEvent ClickMsgConfirm()
    {
        return GetUIEvent(SolvonorEventType.CLICK_MSG_CONFIRM);
    }
    public static EUIEvent ClickRetryInPausePanel()
    {
        return GetUIEvent(SolvonorEventType.CLICK_RETRY_IN_PAUSE_PANEL);
    }
    public static EUIEvent ClickExitInGame()
    {
        return GetUIEvent(SolvonorEventType.CLICK_EXIT_INGAME);
    }
    public static EUIEvent ClickCharacterOnCrazyMap()
    {
        return GetUIEvent(SolvonorEventType.CLICK_CHARACTER_ON_CRAZY_MAP);
    }
    /// <summary>
    /// Carries the requested chapter in chapterID.
    /// </summary>
    public static EUIEvent RequestCreatingCrazyMap(int _chapterID)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.REQUEST_CREATING_CRAZY_MAP);
        e.chapterID = _chapterID;

        return e;
    }
    public static EUIEvent CreateCrazyMap()
    {
        return GetUIEvent(SolvonorEventType.CREATE_CRAZY_MAP);
    }
    public static EUIEvent SuccessEventShopPurchase()
    {
        return GetUIEvent(SolvonorEventType.SUCCESS_EVENT_SHOP_PURCHASE);
    }
    public static EUIEvent EventShopItemEnabled()
    {
        return GetUIEvent(SolvonorEventType.EVENT_SHOP_ITEM_ENABLED);
    }
    public static EUIEvent CubeShopAdItemEnabled()
    {
        return GetUIEvent(SolvonorEventType.CUBE_SHOP_AD_ITEM_ENABLED);
    }
    /// <summary>
    /// The counter factories from here on write their count into num, so listeners tell them apart
    /// only by type.
    /// </summary>
    public static EUIEvent ChangeNewAchievementNum(int _num)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CHANGE_NEW_ACHIEVEMENT_NUM);
        e.num = _num;

        return e;
    }
    public static EUIEvent ChangeNewCompleteCollectionNum(int _num)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CHANGE_NEW_COMPLETED_COLLECTION_NUM);
        e.num = _num;

        return e;
    }
    public static EUIEvent ChangeNewCompleteCollectionNumSolvonor(int _num)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CHANGE_NEW_COMPLETED_COLLECTION_NUM_SOLVONOR);
        e.num = _num;

        return e;
    }
    public static EUIEvent ChangeNewCompleteCollectionNumPet(int _num)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CHANGE_NEW_COMPLETED_COLLECTION_NUM_PET);
        e.num = _num;

        return e;
    }
    public static EUIEvent ChangeLuckySpinNum(int _num)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CHANGE_LUCKY_SPIN_NUM);
        e.num = _num;

        return e;
    }
    public static EUIEvent ChangeRaceChallengeNum(int _num)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CHANGE_RACE_CHALLENGE_NUM);
        e.num = _num;

        return e;
    }
    public static EUIEvent NoticeAdCubistalNum(int _num)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.NOTICE_AD_CUBISTAL_NUM);
        e.num = _num;

        return e;
    }
    public static EUIEvent CompleteNetworkRequest()
    {
        return GetUIEvent(SolvonorEventType.COMPLETE_NETWORK_REQUEST);
    }
    public static EUIEvent ChangeNewFreeEventShopItemNum(int _num)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CHANGE_NEW_FREE_EVENT_SHOP_ITEM_NUM);
        e.num = _num;

        return e;
    }
    public static EUIEvent OpenRaceReadyPopup()
    {
        return GetUIEvent(SolvonorEventType.OPEN_RACE_READY_POPUP);
    }
    /// <summary>
    /// Reads _solvonor.transform, so a null GameObject throws here, before any field is set.
    /// </summary>
    public static EUIEvent CreateLobbySolvonor(LobbySceneType _lobbySceneType, GameObject _solvonor)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CREATE_LOBBY_SOLVONOR);
        e.lobbySceneType = _lobbySceneType;
        e.objTF = _solvonor.transform;

        return e;
    }
    /// <summary>
    /// Stores the pet's transform in objTF, the same field CreateLobbySolvonor uses; type and
    /// lobbySceneType are already written when _pet.transform is read.
    /// </summary>
    public static EUIEvent CreateLobbyPet(LobbySceneType _lobbySceneType, GameObject _pet)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CREATE_LOBBY_PET);
        e.lobbySceneType = _lobbySceneType;
        e.objTF = _pet.transform;

        return e;
    }
    /// <summary>
    /// The reward kind goes into rewardType and the added count into num.
    /// </summary>
    public static EUIEvent MoveEndNewClearedMissionIcon(TYPE_REWARD _rewardType, int _plusNum)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.MOVE_END_NEW_CLEARED_MISSION_ICON);
        e.rewardType = _rewardType;
        e.num = _plusNum;

        return e;
    }
    /// <summary>
    /// Data ids and pids both go into id, shared by the click and focus events of the solvonor and
    /// pet shops.
    /// </summary>
    public static EUIEvent ClickSolvonorShopItem(int _dataID)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CLICK_SOLVONOR_SHOP_ITEM);
        e.id = _dataID;

        return e;
    }
    public static EUIEvent FocusSolvonorShopItem(int _pid)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.FOCUS_SOLVONOR_SHOP_ITEM);
        e.id = _pid;

        return e;
    }
    public static EUIEvent ClickPetShopItem(int _dataID)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CLICK_PET_SHOP_ITEM);
        e.id = _dataID;

        return e;
    }
    public static EUIEvent FocusPetShopItem(int _pid)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.FOCUS_PET_SHOP_ITEM);
        e.id = _pid;

        return e;
    }
    /// <summary>
    /// The thumbnail id also goes into id.
    /// </summary>
    public static EUIEvent ClickCollectionThumbnail(int _thumbnailID)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CLICK_COLLECTION_THUMBNAIL);
        e.id = _thumbnailID;

        return e;
    }
    public static EUIEvent ClickCollectionPrev()
    {
        return GetUIEvent(SolvonorEventType.CLICK_COLLECTION_PREV);
    }
    public static EUIEvent ClickCollectionNext()
    {
        return GetUIEvent(SolvonorEventType.CLICK_COLLECTION_NEXT);
    }
    public static EUIEvent CompleteAgreement()
    {
        return GetUIEvent(SolvonorEventType.COMPLETE_AGREEMENT);
    }
    /// <summary>
    /// Coin and cube additions both use num.
    /// </summary>
    public static EUIEvent AddCoin(int _num)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.ADD_COIN);
        e.num = _num;

        return e;
    }
    public static EUIEvent AddCube(int _num)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.ADD_CUBE);
        e.num = _num;

        return e;
    }
    /// <summary>
    /// Carries the chapter in chapterID.
    /// </summary>
    public static EUIEvent ClosePanelCrazyWorld(int _chapterID)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CLOSE_PANEL_CRAZY_WORLD);
        e.chapterID = _chapterID;

        return e;
    }
    public static EUIEvent StartCrazyTutorial()
    {
        return GetUIEvent(SolvonorEventType.START_CRAZY_TUTORIAL);
    }
    public static EUIEvent MoveEndCharacterOnCrazyMap()
    {
        return GetUIEvent(SolvonorEventType.MOVE_END_CHARACTER_ON_CRAZY_MAP);
    }
    public static EUIEvent CompleteStageWorldInit()
    {
        return GetUIEvent(SolvonorEventType.COMPLETE_STAGE_WORLD_INIT);
    }
    /// <summary>
    /// The stone-send and pumpkin-hide events carry no payload.
    /// </summary>
    public static EUIEvent CompleteSolvonorStoneSendToBoss()
    {
        return GetUIEvent(SolvonorEventType.COMPLETE_SOLVONOR_STONE_SEND_TO_BOSS);
    }
    public static EUIEvent HidePumpkinAfterSendSolvonorStone()
    {
        return GetUIEvent(SolvonorEventType.HIDE_PUMPKIN_AFTER_SEND_SOLVONOR_STONE);
    }
    /// <summary>
    /// The _gid and _pid values share the id field across the group click and focus events.
    /// </summary>
    public static EUIEvent ClickGroupBtn(int _gid)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CLICK_GROUP_BTN);
        e.id = _gid;

        return e;
    }

    public static EUIEvent ClickGroupListItem(int _gid)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CLICK_GROUP_LIST_ITEM);
        e.id = _gid;

        return e;
    }
    public static EUIEvent ClickGroupDetailListItem(int _pid)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CLICK_GROUP_DETAIL_LIST_ITEM);
        e.id = _pid;

        return e;
    }
    public static EUIEvent FocusGroupDetailListItem(int _pid)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.FOCUS_GROUP_DETAIL_LIST_ITEM);
        e.id = _pid;

        return e;
    }
    /// <summary>
    /// The reward pid also goes into id.
    /// </summary>
    public static EUIEvent CompleteInvenReward(int _pid)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.COMPLETE_INVEN_REWARD);
        e.id = _pid;

        return e;
    }
    public static EUIEvent ClickInvenCloseByTutorial()
    {
        return GetUIEvent(SolvonorEventType.CLICK_INVEN_CLOSE_BY_TUTORIAL);
    }
    public static EUIEvent ClickGatchaResultCloseByTutorial()
    {
        return GetUIEvent(SolvonorEventType.CLICK_GATCHA_RESULT_CLOSE_BY_TUTORIAL);
    }
    public static EUIEvent ClickCollectionRewardBtn()
    {
        return GetUIEvent(SolvonorEventType.CLICK_COLLECTION_REWARD_BTN);
    }
    public static EUIEvent CloseTutorialPopup()
    {
        return GetUIEvent(SolvonorEventType.CLOSE_TUTORIAL_POPUP);
    }
    /// <summary>
    /// Three star events, one type per star count, none with payload.
    /// </summary>
    public static EUIEvent GetSuccessStar_1()
    {
        return GetUIEvent(SolvonorEventType.GET_SUCCESS_STAR_1);
    }
    public static EUIEvent GetSuccessStar_2()
    {
        return GetUIEvent(SolvonorEventType.GET_SUCCESS_STAR_2);
    }
    public static EUIEvent GetSuccessStar_3()
    {
        return GetUIEvent(SolvonorEventType.GET_SUCCESS_STAR_3);
    }
    /// <summary>
    /// The score goes into num.
    /// </summary>
    public static EUIEvent UpdateAdvClearScore(int _score)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.UPDATE_ADV_CLEAR_SCORE);
        e.num = _score;

        return e;
    }
    public static EUIEvent ClickObjectButton()
    {
        return GetUIEvent(SolvonorEventType.CLICK_OBJECT_BUTTON);
    }
    /// <summary>
    /// Item data ids for stage and crazy world clicks, locked or not, all go into id.
    /// </summary>
    public static EUIEvent ClickStageWorldItem(int _itemDataID)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CLICK_STAGE_WORLD_ITEM);
        e.id = _itemDataID;

        return e;
    }
    public static EUIEvent ClickStageWorldItemLock(int _itemDataID)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CLICK_STAGE_WORLD_ITEM_LOCK);
        e.id = _itemDataID;

        return e;
    }
    public static EUIEvent ChangeChapterFocus()
    {
        return GetUIEvent(SolvonorEventType.CHANGE_CHAPTER_FOCUS);
    }
    public static EUIEvent ClickCrazyWorldItem(int _itemDataID)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CLICK_CRAZY_WORLD_ITEM);
        e.id = _itemDataID;

        return e;
    }
    public static EUIEvent ClickCrazyWorldItemLock(int _itemDataID)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.CLICK_CRAZY_WORLD_ITEM_LOCK);
        e.id = _itemDataID;

        return e;
    }
    /// <summary>
    /// Writes the focus mark to trans and its kind to tutorialFocusType.
    /// </summary>
    public static EUIEvent EnableTutorialFocus(Transform _focusMark, TutorialFocusType _focusType)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.ENABLE_TUTORIAL_FOCUS);
        e.trans = _focusMark;
        e.tutorialFocusType = _focusType;

        return e;
    }
    /// <summary>
    /// Writes trans but not tutorialFocusType, which keeps its last value.
    /// </summary>
    public static EUIEvent DisableTutorialFocus(Transform _focusMark)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.DISABLE_TUTORIAL_FOCUS);
        e.trans = _focusMark;

        return e;
    }
    public static EUIEvent ClickAndroidBackButton()
    {
        return GetUIEvent(SolvonorEventType.CLICK_ANDROID_BACK_BUTTON);
    }
    public static EUIEvent ClickCloseGatchaResult_Solvonor()
    {
        return GetUIEvent(SolvonorEventType.CLICK_CLOSE_GATCHA_RESULT_SOLVONOR);
    }
    public static EUIEvent ClickCloseGatchaResult_Pet()
    {
        return GetUIEvent(SolvonorEventType.CLICK_CLOSE_GATCHA_RESULT_PET);
    }
    /// <summary>
    /// The race user count goes into num.
    /// </summary>
    public static EUIEvent ReceiveTotalRaceUserCountFromServer(int _totalRaceUserCount)
    {
        EUIEvent e = GetUIEvent(SolvonorEventType.RECEIVE_TOTAL_RACE_USER_COUNT_FROM_SERVER);
        e.num = _totalRaceUserCount;

        return e;
    }
    public static EUIEvent ClickTutorial()
    {
        return GetUIEvent(SolvonorEventType.CLICK_TUTORIAL);
    }
    /// <summary>
    /// From here on, each factory sets only a type.
    /// </summary>
    public static EUIEvent ClickGameStartBtn()
    {
        return GetUIEvent(SolvonorEventType.CLICK_GAME_START_BTN);
    }
    public static EUIEvent ClickGameReadyBtnClose()
    {
        return GetUIEvent(SolvonorEventType.CLICK_GAME_READY_BTN_CLOSE);
    }
    /// <summary>
    /// The booster buttons have one type per slot, 1 to 3.
    /// </summary>
    public static EUIEvent ClickGameReadyBtnBooster_1()
    {
        return GetUIEvent(SolvonorEventType.CLICK_GAME_READY_BTN_BOOSTER_1);
    }
    public static EUIEvent ClickGameReadyBtnBooster_2()
    {
        return GetUIEvent(SolvonorEventType.CLICK_GAME_READY_BTN_BOOSTER_2);
    }
    public static EUIEvent ClickGameReadyBtnBooster_3()
    {
        return GetUIEvent(SolvonorEventType.CLICK_GAME_READY_BTN_BOOSTER_3);
    }
    public static EUIEvent ClickGameReadyBtnRaceBronze()
    {
        return GetUIEvent(SolvonorEventType.CLICK_GAME_READY_BTN_RACE_BRONZE);
    }
    public static EUIEvent ClickGatchaBtn()
    {
        return GetUIEvent(SolvonorEventType.CLICK_GATCHA_BTN);
    }
    public static EUIEvent ClickGatchaBtnSolvonor()
    {
        return GetUIEvent(SolvonorEventType.CLICK_GATCHA_BTN_SOLVONOR);
    }
    public static EUIEvent ClickGatchaBtnPet()
    {
        return GetUIEvent(SolvonorEventType.CLICK_GATCHA_BTN_PET);
    }
    public static EUIEvent ClickGatchaTutorialResultSolvonor()
    {
        return GetUIEvent(SolvonorEventType.CLICK_GATCHA_TUTORIAL_RESULT_SOLVONOR);
    }
    public static EUIEvent ClickGatchaTutorialResultPet()
    {
        return GetUIEvent(SolvonorEventType.CLICK_GATCHA_TUTORIAL_RESULT_PET);
    }
    public static EUIEvent ClickInvenTutorialBtnSelectSolvonor()
    {
        return GetUIEvent(SolvonorEventType.CLICK_INVEN_TUTORIAL_BTN_SELECT_SOLVONOR);
    }
    public static EUIEvent ClickInvenTutorialBtnSelectPet()
    {
        return GetUIEvent(SolvonorEventType.CLICK_INVEN_TUTORIAL_BTN_SELECT_PET);
    }
    public static EUIEvent StartSkillRewardAct()
    {
        return GetUIEvent(SolvonorEventType.START_SKILL_REWARD_ACT);
    }
    public static EUIEvent EndSkillRewardActGem()
    {
        return GetUIEvent(SolvonorEventType.END_SKILL_REWARD_ACT_GEM);
    }
    public static EUIEvent EndSkillRewardActCoin()
    {
        return GetUIEvent(SolvonorEventType.END_SKILL_REWARD_ACT_COIN);
    }
    /// <summary>
    /// The cube and coin shops each have separate open and close types.
    /// </summary>
    public static EUIEvent OpenShop_Cube()
    {
        return GetUIEvent(SolvonorEventType.OPEN_SHOP_CUBE);
    }
    public static EUIEvent CloseShop_Cube()
    {
        return GetUIEvent(SolvonorEventType.CLOSE_SHOP_CUBE);
    }
    public static EUIEvent OpenShop_Coin()
    {
        return GetUIEvent(SolvonorEventType.OPEN_SHOP_COIN);
    }
    public static EUIEvent CloseShop_Coin()
    {
        return GetUIEvent(SolvonorEventType.CLOSE_SHOP_COIN);
    }
    public static EUIEvent TakeShareImage()
    {
        return GetUIEvent(SolvonorEventType.TAKE_SHARE_IMAGE);
    }
}
