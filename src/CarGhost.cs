/*
 * Replays a recorded run as a ghost car by stepping through a list of timed action records against
 * the lap clock. SetHistory turns each string into a GhostHistory, and Init registers one handler
 * per action type. OnParamInit rewinds to the first record, chooses Update_Game when a player car
 * exists and Update_Replay when it does not, and creates the pet. Each frame, due records are
 * applied in order through ProcHistoryAction and ParseHistory, and physics runs between them. In
 * game mode, a coroutine fades the ghost as the player car gets near it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class CarGhost : CarControl
{
    [NonSerialized]
    public int ghostIdx;

    /// <summary>
    /// Parsed copy of history, built one-to-one in SetHistory, so both lists share the same
    /// indices.
    /// </summary>
    private List<GhostHistory> historys;

    private List<string> history;

    /// <summary>
    /// Index of the record waiting to fire. Zero means none is pending: the run has not started or
    /// is exhausted. Record 0 goes to InitGhost and is never dispatched, because ParseHistory
    /// increments before reading.
    /// </summary>
    private int historyIdx;

    /// <summary>
    /// Stays false until the first actTurn record runs. Until then the X/Z tweens steer the car,
    /// and ProcHistoryAction does not snap it to recorded positions.
    /// </summary>
    private bool isPassedFirstAction;

    /// <summary>
    /// Position and lap time of the first actTurn record. OnParamInit builds the firstMoveX/Z
    /// tweens from them.
    /// </summary>
    private Vector3 firstActionPos = Vector3.zero;

    private float firstActionTime;

    private TweenVar firstMoveX;

    private TweenVar firstMoveZ;

    /// <summary>
    /// Type, lap time and snap position of the pending record at historyIdx, cached by
    /// ParseHistory.
    /// </summary>
    private TYPE_GHOST_ACTION ghostActionType;

    private float ghostActionTime;

    private Vector3 actionPos;

    /// <summary>
    /// Maps each action type to its handler. A type with no entry makes the indexer in
    /// ProcHistoryAction throw KeyNotFoundException.
    /// </summary>
    private Dictionary<TYPE_GHOST_ACTION, Action<GhostHistory>> ghostActions = new Dictionary<TYPE_GHOST_ACTION, Action<GhostHistory>>();

    /// <summary>
    /// Set only in game mode with a non-empty history. It releases the waiting loop in
    /// UpdateTransparent_Coroutine.
    /// </summary>
    private bool startUpdateTransparent;

    private float currentAlpha = 1f;

    private Projector projector;

    private ShadowRotationFix shadowRotationFix;

    private Sequence seq;

    private Sequence seqGiant;

    private Sequence seqRollback;

    private static Action us;

    private static Action ut;

    /// <summary>
    /// Starts as a no-op, so Update does nothing until OnParamInit picks a mode.
    /// </summary>
    private Action Update_Internal = delegate
    {
    };

    /// <summary>
    /// Must run before Init/OnParamInit, which read history. The first record configures the ghost
    /// parameters, and an empty list passes null instead.
    /// </summary>
    public void SetHistory(List<string> _history)
    {
        history = _history;
        historys = new List<GhostHistory>();
        for (int i = 0; i < history.Count; i++)
        {
            historys.Add(new GhostHistory(history[i]));
        }
        if (history.IsNullOrEmpty())
        {
            ctlParam.InitGhost(null);
        }
        else
        {
            ctlParam.InitGhost(history[0]);
        }
    }

    public override void Show()
    {
        // A ghost with no records stays hidden.
        if (history.IsNullOrEmpty())
        {
            return;
        }
        base.Show();
    }

    public void Destroy()
    {
        // The pet is a separate object created in OnParamInit, so it has to be destroyed
        // explicitly next to the car.
        UnityEngine.Object.Destroy(base.gameObject);
        UnityEngine.Object.Destroy(ctlPet.gameObject);
    }

    public PetControl GetPet()
    {
        return ctlPet;
    }

    public void SetAlpha(float _alpha)
    {
        SingletonMB<MaterialColorManager>.instance.SetAlpha(modelTransform.gameObject, _alpha);
        // The shadow shows only at full opacity. Any fade, even 0.99, hides it.
        SetShadowActive((1f <= _alpha));
        ctlPet.SetAlpha(_alpha);
    }

    public override void Init(GameModeBase _ctlGame, Transform _start, DUser _info)
    {
        base.Init(_ctlGame, _start, _info);
        InitActions();
        InitTween();
        shadowRotationFix = GetComponentInChildren<ShadowRotationFix>(true);
        // The shadow rotation fix runs only while the ghost is visible.
        new VisibleCheckControl(base.gameObject)
            .AddListener(OnVisible, OnInvisible);
        SingletonMB<MaterialColorManager>.instance.SetAlpha(modelTransform.gameObject, currentAlpha);
        if (startTransform)
        {
            compTransform.rotation = startTransform.rotation;
        }
        projector = GetComponentInChildren<Projector>(true);
        // Starts now, but the coroutine only polls until StartUpdateTransparent is called.
        StartCoroutine(UpdateTransparent_Coroutine());
    }

    protected override void OnChangeGameQuality(EUIEvent _e)
    {
        base.OnChangeGameQuality(_e);
        // At the lowest quality UpdateTransparent does nothing, so the ghost is forced back to
        // fully opaque here.
        if (UserStorage.QUALITY_VERY_LOW == _gameQuality)
        {
            SetAlpha(1f);
        }
    }

    private void OnDestroy()
    {
        // Undoes the material changes made by SetAlpha.
        SingletonMB<MaterialColorManager>.instance.RevertMaterial(modelTransform.gameObject);
    }

    public override void OnParamInit()
    {
        // Rewinds playback. ParseHistory below then moves to record 1 and may fire it at once if
        // its time has already passed.
        historyIdx = 0;
        compTransform.rotation = startTransform.rotation;
        ctlParam.move.SetDirIdx(compTransform.rotation.ToDirIndex(), pos, bodyBounds);
        isPassedFirstAction = false;
        if (!history.IsNullOrEmpty())
        {
            ParseHistory();
            // Only the first actTurn counts. If there is none, firstActionPos and firstActionTime
            // keep their previous values.
            for (int i = 0; i < historys.Count; i++)
            {
                if (historys[i].actionType == TYPE_GHOST_ACTION.actTurn)
                {
                    firstActionPos = historys[i].actionPos;
                    firstActionTime = historys[i].actionTime;
                    break;
                }
            }
            // An axis with no distance to cover gets no tween. UpdateMove then keeps the current
            // coordinate for it.
            firstMoveX = ((compTransform.position.x == firstActionPos.x) ? null : new TweenVar(compTransform.position.x, firstActionPos.x, firstActionTime, Ease.Linear));
            firstMoveZ = ((compTransform.position.z == firstActionPos.z) ? null : new TweenVar(compTransform.position.z, firstActionPos.z, firstActionTime, Ease.Linear));
        }
        GameObject gameObject = ResourceAssetService.CreateGameObject(null, PrefabUtil.GetPetModel(userInfo.petMid, TYPE_CP_MODEL.actor), AssetBundleSettings.instance.GetPetBundleName(userInfo.petMid));
        gameObject.transform.position = compTransform.position;
        gameObject.transform.rotation = compTransform.rotation;
        ctlPet = gameObject.GetComponent<PetControl>();
        ctlPet.Init(this, true);
        isLoaded = true;
        // With a player car present, the ghost races alongside it and stops when that car stops.
        // Without one, it replays alone.
        if (ctlGame.ctlCar != null)
        {
            if (history.IsNullOrEmpty())
            {
                Update_Internal = delegate
                {
                };
            }
            else
            {
                Update_Internal = Update_Game;
                StartCheckStatus();
                StartUpdateTransparent();
            }
        }
        else
        {
            Update_Internal = Update_Replay;
            StartCheckStatus();
        }
        G.DispatchEvent(EventCreator.GhostInitEvent(this));
    }

    private void Update()
    {
        Update_Internal();
    }

    private void Update_Game()
    {
        // The ghost freezes whenever it has finished or the player car is paused.
        if (isFinish || ctlGame.ctlCar.cancelUpdate)
        {
            return;
        }
        if (cancelUpdate)
        {
            // When the ghost is stopped and dead, only the record stream advances. That lets the
            // revive record fire and resume the ghost.
            if (isDead)
            {
                ForceNextAction();
            }
        }
        else
        {
            UpdateMove();
        }
    }

    private void Update_Replay()
    {
        // Same as Update_Game, but with no finish check and no player car to consult.
        if (cancelUpdate)
        {
            if (isDead)
            {
                ForceNextAction();
            }
        }
        else
        {
            UpdateMove();
        }
    }

    private void OnVisible()
    {
        shadowRotationFix.enabled = true;
    }

    private void OnInvisible()
    {
        shadowRotationFix.enabled = false;
    }

    private void InitActions()
    {
        ghostActions[TYPE_GHOST_ACTION.gameInit] = ProcAction_GameInit;
        ghostActions[TYPE_GHOST_ACTION.gameStart] = ProcAction_GameStart;
        ghostActions[TYPE_GHOST_ACTION.gameEnd] = ProcAction_GameEnd;
        ghostActions[TYPE_GHOST_ACTION.actJump1] = ProcAction_ActJump1;
        ghostActions[TYPE_GHOST_ACTION.actJumpX] = ProcAction_ActJumpX;
        ghostActions[TYPE_GHOST_ACTION.actJumpC] = ProcAction_ActJumpC;
        ghostActions[TYPE_GHOST_ACTION.actJumpP] = ProcAction_ActJumpP;
        ghostActions[TYPE_GHOST_ACTION.actPause] = ProcAction_ActPause;
        ghostActions[TYPE_GHOST_ACTION.actTurn] = ProcAction_ActTurn;
        ghostActions[TYPE_GHOST_ACTION.actTeleport] = ProcAction_ActTeleport;
        ghostActions[TYPE_GHOST_ACTION.actRevive] = ProcAction_ActRevive;
        ghostActions[TYPE_GHOST_ACTION.actAlign] = ProcAction_ActAlign;
        ghostActions[TYPE_GHOST_ACTION.paramSpeedEnergy] = ProcAction_ParamSpeedEnergy;
        ghostActions[TYPE_GHOST_ACTION.timeParamFever] = ProcAction_TimeParamFever;
        ghostActions[TYPE_GHOST_ACTION.timeParamGiant] = ProcAction_TimeParamGiant;
        ghostActions[TYPE_GHOST_ACTION.timeParamSpeedMax] = ProcAction_TimeParamSpeedMax;
        ghostActions[TYPE_GHOST_ACTION.timeParamAcc] = ProcAction_TimeParamAcc;
        ghostActions[TYPE_GHOST_ACTION.timeParamGravity] = ProcAction_TimeParamGravity;
        ghostActions[TYPE_GHOST_ACTION.timeParamJump] = ProcAction_TimeParamJump;
        ghostActions[TYPE_GHOST_ACTION.hitObsDeath] = ProcAction_HitObsDeath;
        ghostActions[TYPE_GHOST_ACTION.hitObsEnvOnceEnter] = ProcAction_HitObsEnvOnceEnter;
        ghostActions[TYPE_GHOST_ACTION.hitObsEnvOnceExit] = ProcAction_HitObsEnvOnceExit;
        ghostActions[TYPE_GHOST_ACTION.hitObsEnvStayEnter] = ProcAction_HitObsEnvStayEnter;
        ghostActions[TYPE_GHOST_ACTION.hitObsEnvStayExit] = ProcAction_HitObsEnvStayExit;
    }

    private void InitTween()
    {
        // Grows to 1.6 over 0.4 s, then settles to 1.5 over 0.1 s. With auto-kill off, the
        // sequence can be replayed on every giant toggle.
        seqGiant = DOTween.Sequence().SetLoops(1, LoopType.Yoyo);
        seqGiant.SetAutoKill(false);
        seqGiant.Insert(0f, compTransform.DOScale(new Vector3(1.6f, 1.6f, 1.6f), 0.4f).SetEase(Ease.OutSine));
        seqGiant.Insert(0.4f, compTransform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.1f).SetEase(Ease.InSine));
        // Shrinks from 1.5 to 0.85 over 0.4 s, then returns to 1.0 over 0.1 s.
        seqRollback = DOTween.Sequence().SetLoops(1, LoopType.Yoyo);
        seqRollback.SetAutoKill(false);
        seqRollback.Insert(0f, compTransform.DOScale(new Vector3(0.85f, 0.85f, 0.85f), 0.4f).SetEase(Ease.OutSine));
        seqRollback.Insert(0.4f, compTransform.DOScale(Vector3.one, 0.1f).SetEase(Ease.InSine));
    }

    private void StartUpdateTransparent()
    {
        startUpdateTransparent = true;
    }

    private System.Collections.IEnumerator UpdateTransparent_Coroutine()
    {
        WaitForSeconds wait100ms = new WaitForSeconds(0.1f);
        // Polls every 0.1 s until game mode enables fading, then updates opacity every 0.1 s for
        // the object's lifetime.
        while (true)
        {
            if (startUpdateTransparent)
            {
                break;
            }
            yield return wait100ms;
        }
        while (true)
        {
            // Opacity updates when the ghost has finished, or when both the ghost and the player
            // car are running.
            if (isFinish || (!cancelUpdate && !ctlGame.ctlCar.cancelUpdate))
            {
                UpdateTransparent();
            }
            yield return wait100ms;
        }
    }

    private void UpdateTransparent()
    {
        if (UserStorage.QUALITY_VERY_LOW == _gameQuality)
        {
            return;
        }
        float num = Vector3.Distance(ctlGame.ctlCar.pos, pos);
        // At 1.3 units or more the ghost is opaque. Closer in, alpha scales from 0 up to just
        // under 0.5. For example, a distance of 0.65 gives 0.5*0.65/1.3 = 0.25, so crossing 1.3
        // jumps alpha from about 0.5 to 1.
        float num2 = ((num >= 1.3f) ? 1f : (0.5f * num / 1.3f));
        if (currentAlpha != num2)
        {
            currentAlpha = num2;
            SetAlpha(currentAlpha);
        }
        // The projector shadow follows the same full-opacity rule as SetShadowActive.
        projector.enabled = !(currentAlpha < 1f);
    }

    private void UpdateMove()
    {
        // Frames in which a record fires skip physics. Those handlers set position and state
        // directly.
        if (historyIdx == 0 || ForceNextAction())
        {
            return;
        }
        UpdateParams();
        if (!ctlParam.teleport.active)
        {
            UpdateMovement();
            // Before the first turn, X and Z are overwritten with the tween values at the current
            // lap time. Only Y comes from physics.
            if (!isPassedFirstAction)
            {
                float x = ((firstMoveX != null) ? firstMoveX.Update(ctlGame.mgrLap.time) : compTransform.position.x);
                float z = ((firstMoveZ != null) ? firstMoveZ.Update(ctlGame.mgrLap.time) : compTransform.position.z);
                compTransform.position = new Vector3(x, compTransform.position.y, z);
            }
        }
    }

    private bool ForceNextAction()
    {
        float num = Game.deltaTime;
        // The tolerance is 5% of a frame. At deltaTime 0.02 a record timed 5.000 fires once lap
        // time reaches 4.999.
        if (historyIdx != 0 && ctlGame.mgrLap.time >= ghostActionTime - num * 0.05f)
        {
            ProcHistoryAction();
            return true;
        }
        return false;
    }

    private void ParseHistory()
    {
        historyIdx++;
        // Passing the last record sets the index to 0, which ends playback. For example, with 3
        // records the index runs 1, 2, then 3 == Count, which becomes 0.
        if (historyIdx == history.Count)
        {
            historyIdx = 0;
            return;
        }
        ghostActionType = historys[historyIdx].actionType;
        ghostActionTime = historys[historyIdx].actionTime;
        actionPos = historys[historyIdx].actionPos;
        float num = Game.deltaTime;
        // Firing here recurses through ProcHistoryAction back into ParseHistory. That drains every
        // record already due within a single call.
        if (ctlGame.mgrLap.time >= ghostActionTime - num * 0.05f)
        {
            ProcHistoryAction();
        }
    }

    private void ProcHistoryAction()
    {
        // After the first turn, each record snaps the car to its recorded position, so physics
        // drift does not build up. Before that, ActTurn does the snap itself.
        if (isPassedFirstAction)
        {
            compTransform.position = actionPos;
        }
        ghostActions[ghostActionType](historys[historyIdx]);
        ParseHistory();
    }

    /// <summary>
    /// Each action has a string[] overload that reads positional fields and a GhostHistory overload
    /// that reads parsed fields. The Action&lt;GhostHistory&gt; dictionary binds the GhostHistory
    /// overloads.
    /// </summary>
    private void ProcAction_GameInit(string[] _ds)
    {
    }

    private void ProcAction_GameInit(GhostHistory _info)
    {
    }

    private void ProcAction_GameStart(string[] _ds)
    {
    }

    private void ProcAction_GameStart(GhostHistory _info)
    {
    }

    private void ProcAction_GameEnd(string[] _ds)
    {
        ((DUserGhost)userInfo).SetFinish(ctlGame.mgrLap.time);
        isFinish = true;
        lapTime = ctlGame.mgrLap.time;
        isReady = false;
    }

    private void ProcAction_GameEnd(GhostHistory _info)
    {
        ((DUserGhost)userInfo).SetFinish(ctlGame.mgrLap.time);
        isFinish = true;
        lapTime = ctlGame.mgrLap.time;
        isReady = false;
    }

    private void ProcAction_ActJump1(string[] _ds)
    {
        ctlParam.ProcJump(false);
    }

    private void ProcAction_ActJump1(GhostHistory _info)
    {
        ctlParam.ProcJump(false);
    }

    private void ProcAction_ActJumpX(string[] _ds)
    {
        ctlParam.ProcJump(true);
    }

    private void ProcAction_ActJumpX(GhostHistory _info)
    {
        ctlParam.ProcJump(true);
    }

    private void ProcAction_ActJumpC(string[] _ds)
    {
        ctlParam.ProcJumpCustom(float.Parse(_ds[2]), float.Parse(_ds[3]));
    }

    private void ProcAction_ActJumpC(GhostHistory _info)
    {
        ctlParam.ProcJumpCustom(_info.jumpParamC.downSpeed, _info.jumpParamC.forwardSpeed);
    }

    private void ProcAction_ActJumpP(string[] _ds)
    {
        ctlParam.move.Sync(_ds[2]);
        ctlParam.jump.Sync(_ds[3]);
        ctlParam.jump.count = 1;
        ctlParam.ProcJump(true);
        ctlParam.jump.count = 0;
    }

    private void ProcAction_ActJumpP(GhostHistory _info)
    {
        ctlParam.move.Sync(_info.moveParam);
        ctlParam.jump.Sync(_info.jumpParamP);
        // The jump counter is 1 only for the duration of ProcJump(true), and it is 0 after the
        // call.
        ctlParam.jump.count = 1;
        ctlParam.ProcJump(true);
        ctlParam.jump.count = 0;
    }

    private void ProcAction_ActPause(string[] _ds)
    {
        // The pause flag sits in field 2. Unpausing first restores the movement state from field
        // 4.
        if (_ds[2] == "1")
        {
            ctlParam.ProcPause(true);
            return;
        }
        ctlParam.move.Sync(_ds[4]);
        ctlParam.ProcPause(false);
    }

    private void ProcAction_ActPause(GhostHistory _info)
    {
        // Pausing keeps the current state. Unpausing syncs the recorded movement first so motion
        // resumes from it.
        if (_info.pauseParam.pause)
        {
            ctlParam.ProcPause(true);
            return;
        }
        ctlParam.move.Sync(_info.moveParam);
        ctlParam.ProcPause(false);
    }

    private void ProcAction_ActTurn(string[] _ds)
    {
        if (!isPassedFirstAction)
        {
            compTransform.position = actionPos;
        }
        ctlParam.move.speed = float.Parse(_ds[2]);
        ctlParam.move.SetDirIdx(int.Parse(_ds[3]), pos, bodyBounds);
        ctlParam.turn.InitAction(compTransform.eulerAngles, ctlParam.move.dirY, ctlParam.move.speedPercent, Mathf.Abs(int.Parse(_ds[4])));
        ctlParam.combo.count = int.Parse(_ds[5]);
        if (!isPassedFirstAction)
        {
            isPassedFirstAction = true;
            ctlParam.move.Sync(_ds[6]);
            ctlParam.jump.Sync(_ds[7]);
        }
    }

    private void ProcAction_ActTurn(GhostHistory _info)
    {
        // The first turn is reached by tween, not by ProcHistoryAction's snap, so it places the
        // car here.
        if (!isPassedFirstAction)
        {
            compTransform.position = actionPos;
        }
        ctlParam.move.speed = _info.turnParam.speed;
        ctlParam.move.SetDirIdx(_info.turnParam.dirIdx, pos, bodyBounds);
        ctlParam.turn.InitAction(compTransform.eulerAngles, ctlParam.move.dirY, ctlParam.move.speedPercent, _info.turnParam.amount);
        ctlParam.combo.count = _info.turnParam.comboCount;
        // The first turn also loads the full movement and jump state and ends the tween phase in
        // UpdateMove.
        if (!isPassedFirstAction)
        {
            isPassedFirstAction = true;
            ctlParam.move.Sync(_info.moveParam);
            ctlParam.jump.Sync(_info.jumpParamP);
        }
    }

    private void ProcAction_ActTeleport(string[] _ds)
    {
        ctlParam.move.Sync(_ds[5]);
        ctlParam.ProcTeleport(compTransform, modelTransform, _ds[2].ToVector3(), _ds[3].ToVector3(), _ds[4].ToVector3());
    }

    private void ProcAction_ActTeleport(GhostHistory _info)
    {
        // UpdateMove skips movement while ctlParam.teleport is active.
        ctlParam.move.Sync(_info.moveParam);
        ctlParam.ProcTeleport(compTransform, modelTransform, _info.teleportParam.from, _info.teleportParam.to, _info.teleportParam.toRot);
    }

    private void ProcAction_ActRevive(string[] _ds)
    {
        modelTransform.localRotation = Quaternion.identity;
        modelTransform.SetLocalPositionY(0f);
        isDead = false;
        ctlParam.Revive(compTransform, TYPE_REVIVE.none, _ds[2].ToVector3(), _ds[3].ToQuaternion(), float.Parse(_ds[4]), int.Parse(_ds[5]));
        G.ED.DispatchEvent(EventCreator.ReviveGhostEvent(_ds[2].ToVector3()));
    }

    private void ProcAction_ActRevive(GhostHistory _info)
    {
        // Clears the model's local tilt and height, and clears isDead so Update_Game/Update_Replay
        // stop force-advancing records.
        modelTransform.localRotation = Quaternion.identity;
        modelTransform.SetLocalPositionY(0f);
        isDead = false;
        ctlParam.Revive(compTransform, TYPE_REVIVE.none, _info.reviveParam.pos, _info.reviveParam.rot, _info.reviveParam.spd, _info.reviveParam.pathIdx);
        G.ED.DispatchEvent(EventCreator.ReviveGhostEvent(_info.reviveParam.pos));
    }

    private void ProcAction_ActAlign(string[] _ds)
    {
        ctlParam.ProcAlign(_ds[1].ToVector3(), _ds[2].ToVector3(), int.Parse(_ds[3]), float.Parse(_ds[4]));
    }

    private void ProcAction_ActAlign(GhostHistory _info)
    {
        ctlParam.ProcAlign(_info.alignParam.car, _info.alignParam.sign, _info.alignParam.to, _info.alignParam.signHalf);
    }

    private void ProcAction_ParamSpeedEnergy(string[] _ds)
    {
        ctlParam.move.speed = float.Parse(_ds[2]);
    }

    private void ProcAction_ParamSpeedEnergy(GhostHistory _info)
    {
        ctlParam.move.speed = _info.speedEnergyParam.speed;
    }

    private void ProcAction_TimeParamFever(string[] _ds)
    {
        bool flag = _ds[2] == "1";
        ctlParam.fever.Toggle(flag);
        if (flag)
        {
            AddGfxTrail_FeverGhost(10f);
            bodyAnim.PlaySkill();
        }
        else
        {
            RemoveGfxTrail_FeverGhost();
            bodyAnim.StopSkill();
        }
    }

    private void ProcAction_TimeParamFever(GhostHistory _info)
    {
        bool isActiveFever = _info.timeFeverParam.isActiveFever;
        ctlParam.fever.Toggle(isActiveFever);
        if (isActiveFever)
        {
            AddGfxTrail_FeverGhost(10f);
            bodyAnim.PlaySkill();
        }
        else
        {
            RemoveGfxTrail_FeverGhost();
            bodyAnim.StopSkill();
        }
    }

    private void ProcAction_TimeParamGiant(string[] _ds)
    {
        ProcGiant(_ds[2] == "1");
    }

    private void ProcAction_TimeParamGiant(GhostHistory _info)
    {
        ProcGiant(_info.timeGiantParam.on);
    }

    private void ProcAction_TimeParamSpeedMax(string[] _ds)
    {
        ctlParam.setting.speedMax = float.Parse(_ds[3]);
    }

    private void ProcAction_TimeParamSpeedMax(GhostHistory _info)
    {
        ctlParam.setting.speedMax = _info.timeSpeedMax.speedMax;
    }

    private void ProcAction_TimeParamAcc(string[] _ds)
    {
        ctlParam.setting.acc = float.Parse(_ds[3]);
    }

    private void ProcAction_TimeParamAcc(GhostHistory _info)
    {
        ctlParam.setting.acc = _info.timeAccParam.acc;
    }

    private void ProcAction_TimeParamGravity(string[] _ds)
    {
        ctlParam.setting.gravityBase = float.Parse(_ds[3]);
    }

    private void ProcAction_TimeParamGravity(GhostHistory _info)
    {
        ctlParam.setting.gravityBase = _info.timeGravityParam.gravityBase;
    }

    private void ProcAction_TimeParamJump(string[] _ds)
    {
        ctlParam.setting.jumpCountMax = int.Parse(_ds[3]);
    }

    private void ProcAction_TimeParamJump(GhostHistory _info)
    {
        ctlParam.setting.jumpCountMax = _info.timeJumpParam.jumpCountMax;
    }

    private void ProcAction_HitObsDeath(string[] _ds)
    {
        isDead = true;
    }

    private void ProcAction_HitObsDeath(GhostHistory _info)
    {
        // Together with cancelUpdate, this makes the update loops only advance records until a
        // revive arrives.
        isDead = true;
    }

    private void ProcAction_HitObsEnvOnceEnter(string[] _ds)
    {
        ctlParam.move.speed = float.Parse(_ds[2]);
    }

    private void ProcAction_HitObsEnvOnceEnter(GhostHistory _info)
    {
        ctlParam.move.speed = _info.hitObsEnvOnceEnter.speed;
    }

    private void ProcAction_HitObsEnvOnceExit(string[] _ds)
    {
    }

    private void ProcAction_HitObsEnvOnceExit(GhostHistory _info)
    {
    }

    private void ProcAction_HitObsEnvStayEnter(string[] _ds)
    {
        ctlParam.effect.pushClampOffset = _ds[2].ToVector3();
        ctlParam.effect.pushOffset = _ds[3].ToVector3();
    }

    private void ProcAction_HitObsEnvStayEnter(GhostHistory _info)
    {
        ctlParam.effect.pushClampOffset = _info.hitObsEnvStayEnter.pushClampOffset;
        ctlParam.effect.pushOffset = _info.hitObsEnvStayEnter.pushOffset;
    }

    private void ProcAction_HitObsEnvStayExit(string[] _ds)
    {
        ctlParam.effect.pushClampOffset = Vector3.zero;
        ctlParam.effect.pushOffset = Vector3.zero;
    }

    private void ProcAction_HitObsEnvStayExit(GhostHistory _info)
    {
        // Leaving a stay zone clears both push offsets.
        ctlParam.effect.pushClampOffset = Vector3.zero;
        ctlParam.effect.pushOffset = Vector3.zero;
    }

    private void ProcGiant(bool _on)
    {
        // The running scale sequence is stopped before the other one starts. Each branch first
        // sets the scale its sequence expects to start from: 1.0 before growing, 1.5 before
        // shrinking.
        ctlParam.isGiantMode = _on;
        KillGiantTween();
        if (_on)
        {
            compTransform.localScale = Vector3.one;
            seq = seqGiant;
            WELVANIXTween.Add(seq, OnGiantTweenEnd);
            SetShadowSize_Giant();
        }
        else
        {
            compTransform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            seq = seqRollback;
            WELVANIXTween.Add(seq, OnGiantTweenEnd);
            SetShadowSize_Origin();
        }
    }

    private void OnGiantTweenEnd(Sequence _tween)
    {
        KillGiantTween();
    }

    private void KillGiantTween()
    {
        if (seq != null)
        {
            // Pausing rather than killing keeps the reusable sequences alive for the next toggle.
            seq.Pause();
        }
        seq = null;
    }

    protected override bool CanUpdatingMove()
    {
        // The null check covers replay mode, where there is no player car.
        if (isFinish || cancelUpdate || (null != ctlGame.ctlCar && ctlGame.ctlCar.cancelUpdate))
        {
            return false;
        }
        return true;
    }
}
