/*
 * Runs one obstacle on the track. It reacts to the player's car and to bullets through Unity
 * trigger callbacks, runs its behaviour effects, takes damage and plays a crash routine before it
 * is deactivated or returned to a pool. Crash and movement handling are picked once as delegates:
 * RegistCrashMethods binds them from crashType and RegistMovingMethods binds them from movingType.
 * Awake caches components and registers the delegates. LazyStart, reached from a start sign,
 * begins movement, and Update then advances movement, any running crash and the auto-destroy timer
 * each frame. UsePool snapshots the configured state on first use and restores health, blink count
 * and scale from that snapshot on every reuse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Vexe.Runtime.Types;

public partial class Obstacle : BetterBehaviour, IStartTriggerTarget, IToggleTriggerTarget
{
    /// <summary>
    /// Static counter shared by every instance. Each Awake that gets past the init guard takes the
    /// next value as its uid, so the first obstacle gets 0.
    /// </summary>
    static int OBS_COUNT = 0;
    public int tid;
    public bool isMoveable;
    /// <summary>
    /// Picks which Prepare/Restore/Proc crash delegates RegistCrashMethods binds. A value of none
    /// also makes ProcHit skip health handling.
    /// </summary>
    public TYPE_OBSTACLE_CRASH crashType;
    public bool pressable;
    /// <summary>
    /// When positive, every hit starts StartActiveAfterSecond, which turns the collider off for
    /// this many seconds and then back on.
    /// </summary>
    public float autoActiveTime;
    /// <summary>
    /// When positive, Update runs CheckAutoDestroy, which removes the obstacle after this much
    /// unpaused game time.
    /// </summary>
    public float autoDestroyAfterSecond;
    public bool isNitroTarget;

    /// <summary>
    /// Effect components. Only entries whose active flag is set take part in the enter, stay, exit
    /// and ignore handling and in pooled resets.
    /// </summary>
    public ObstacleBehaviour[] behaviours;

    /// <summary>
    /// Read only when isMoveable is set. It selects the movement delegates in RegistMovingMethods
    /// and the stop action in ProcHit.
    /// </summary>
    public TYPE_OBSTACLE_MOVING movingType = TYPE_OBSTACLE_MOVING.sign;
    public bool destroyAfterCrash = true;
    /// <summary>
    /// Used as the fall acceleration of the fly-away crash and passed as gravity to the curved
    /// movement parameters.
    /// </summary>
    [Range(0f, 20f)]
    public float gravity = 9.8f;
    /// <summary>
    /// ProcHit subtracts damage from this value, and reaching zero starts the crash. Pooled reuse
    /// restores it from the snapshot, while a fly-away landing without destruction sets it to 1.
    /// </summary>
    public int health = 1;

    public bool isBulletTarget = true;
    public bool useCameraShake = true;

    public bool isFeverTarget = true;
    public bool isGiantTarget = true;
    public bool isShieldTarget = true;

    public SoundType sfxEffectStart = SoundType.None;
    public SoundType sfxEffectHit = SoundType.None;
    public SoundType sfxEffectPress = SoundType.None;

    /// <summary>
    /// Shared by Awake and InitMinion. Whichever runs first sets it and the other returns at once,
    /// so the init event is sent only once per object.
    /// </summary>
    private bool init;

    [NonSerialized]
    public int uid;
    /// <summary>
    /// Together with tid, identifies the obstacle to the mission manager, the crashable and ignore
    /// settings, and the hit events.
    /// </summary>
    public int gid;
    [NonSerialized]
    public bool crashed;
    [NonSerialized]
    public Transform compTransform;

    [NonSerialized]
    public GameModeBase ctlGame;

    private Collider compCollider;
    /// <summary>
    /// Gates OnTriggerStay and OnTriggerExit. It is set just before ProcTriggerEnter, which clears
    /// it again when no active behaviour uses a stay trigger.
    /// </summary>
    private bool triggerEntered;

    /// <summary>
    /// Direct children whose names contain "PF_Shadow", collected by InitShadow. They are hidden by
    /// DestroyShadows and shown again by RestoreCrash_FlyAway.
    /// </summary>
    List<GameObject> shadows = new List<GameObject>();
    /// <summary>
    /// Objects that carry Projector components, toggled by SetShadowActive according to game
    /// quality.
    /// </summary>
    List<GameObject> projectors = new List<GameObject>();

    /// <summary>
    /// Bound by RegistCrashMethods. OnTriggerEnter swaps all three to the press variants when the
    /// car lands on a pressable obstacle.
    /// </summary>
    private System.Action<CarActor> PrepareCrash;
    private System.Action RestoreCrash;
    private System.Action ProcCrash;

    /// <summary>
    /// Starts as a no-op so sign events do nothing for movers that are not in sign mode. Only
    /// RegistMovingMethods' sign case rebinds it.
    /// </summary>
    Action<TYPE_OBSTACLE_SIGN, NpcSignBase> OnSignTriggerEnter_Internal = delegate (TYPE_OBSTACLE_SIGN _signType, NpcSignBase _sign) { };

    private System.Action InitMoving_Internal;
    private System.Action LazyStartMoving_Internal;
    private System.Action UpdateMoving_Internal;

    private Animation aniComponent;

    public Vector3 pos
    {
        get
        {
            return compTransform.position;
        }
    }

    /// <summary>
    /// Direction index of the current rotation. The sign mover uses the same indices, and
    /// SetDirection turns index i into a yaw of i × 90 degrees.
    /// </summary>
    public int dirIdx
    {
        get
        {
            return compTransform.rotation.ToDirIndex();
        }
    }

    public Animation anim
    {
        get
        {
            return aniComponent;
        }
    }

    public bool isColliderEnabled
    {
        get
        {
            return compCollider.enabled;
        }
    }

    public Collider coll
    {
        get
        {
            return compCollider;
        }
    }

    /// <summary>
    /// Returns true as soon as one active behaviour has a damage or death effect. It returns false
    /// for a null or empty array or when no active behaviour matches.
    /// </summary>
    bool hasDamageBehaviour
    {
        get
        {
            if (behaviours.IsNullOrEmpty())
            {
                return false;
            }
            for (int i = 0; i < behaviours.Length; i++)
            {
                if (behaviours[i].active)
                {
                    if (behaviours[i].effectType == TYPE_OBSTACLE_EFFECT.damage ||
                        behaviours[i].effectType == TYPE_OBSTACLE_EFFECT.death)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Order matters here. RegistMovingMethods must bind InitMoving_Internal before InitMoving
    /// calls it, and FindGameControl must run before AddObsTarget, which reads ctlGame.mgrTrack
    /// without a null check on ctlGame.
    /// </summary>
    private void Awake()
    {
        if (init)
        {
            return;
        }

        aniComponent = GetComponentInChildren<Animation>();
        compTransform = transform;
        uid = OBS_COUNT++;
        FindGameControl();
        compCollider = gameObject.GetComponent<Collider>();

        // Crash delegates are bound before anything can hit the obstacle, so ProcHit and
        // UpdateCrash can call them without null checks.
        RegistCrashMethods();

        if (isMoveable)
        {
            RegistMovingMethods();
            // InitMoving leaves the collider disabled, so a moving obstacle cannot be hit until
            // LazyStartMoving turns it back on.
            InitMoving();
            AddObsTarget();
        }

        init = true;

        // All three sound slots are sent with the init event, including any that are None.
        List<SoundType> sfxs = new List<SoundType>()
        {
            sfxEffectStart,
            sfxEffectHit,
            sfxEffectPress,
        };

        if (!behaviours.IsNullOrEmpty())
        {
            for (int i = 0; i < behaviours.Length; i++)
            {
                // Init is called on every behaviour, including inactive ones.
                behaviours[i].Init();
            }
        }

        G.DispatchEvent<EGameEvent>(EventCreator.InitObstacle(this, sfxs));
    }

    /// <summary>
    /// A lighter init path: it only marks the object as initialized and sends the same init event.
    /// It caches no components and binds no crash or movement delegates, and if it runs first,
    /// Awake later returns early without doing those steps.
    /// </summary>
    public void InitMinion()
    {
        if (init)
        {
            return;
        }

        init = true;

        List<SoundType> sfxs = new List<SoundType>()
        {
            sfxEffectStart,
            sfxEffectHit,
            sfxEffectPress,
        };

        G.DispatchEvent<EGameEvent>(EventCreator.InitObstacle(this, sfxs));
    }

    public bool IsMovable()
    {
        return isMoveable;
    }

    /// <summary>
    /// Reverts the materials of the blink model and, for moving obstacles, detaches follow-mode
    /// event listeners.
    /// </summary>
    void OnDestroy()
    {
        SingletonMB<MaterialColorManager>.instance.RevertMaterial(model);
        if (isMoveable)
        {
            RemoveFollowListeners();
        }
    }

    /// <summary>
    /// Only follow movers add these listeners (in LazyStartMoving_Follow), so other modes return at
    /// once. It also returns when G.ED is null. Both OnDestroy and DestroyAll call it.
    /// </summary>
    private void RemoveFollowListeners()
    {
        if (!isMoveable || movingType != TYPE_OBSTACLE_MOVING.follow || G.ED == null)
        {
            return;
        }

        G.ED.RemoveEventListener<EActionEvent>(SolvonorEventType.TURN, OnEvent_ActionTurn);
        G.ED.RemoveEventListener<EActionEvent>(SolvonorEventType.CHECK_POINT, OnEvent_ActionCheckPoint);
        G.ED.RemoveEventListener<EGameEvent>(SolvonorEventType.BATTERY_REVIVE, OnEvent_Revive);
        G.ED.RemoveEventListener<EGameEvent>(SolvonorEventType.REVIVE, OnEvent_Revive);
        G.ED.RemoveEventListener<EHitObstacleEvent>(SolvonorEventType.HIT_OBSTACLE, OnEvent_HitObstacle);
    }

    /// <summary>
    /// Collects projector objects, applies the current quality to them, and then collects direct
    /// children (not deeper descendants) whose names contain "PF_Shadow".
    /// </summary>
    void InitShadow()
    {
        Projector[] ps = GetComponentsInChildren<Projector>();
        if (ps == null)
        {
            return;
        }

        for (int i = 0; i < ps.Length; i++)
        {
            projectors.Add(ps[i].gameObject);
        }

        SetShadowActive(G.gameQuality);

        int count = compTransform.childCount;
        Transform t = null;
        for (int i = 0; i < count; i++)
        {
            t = compTransform.GetChild(i);
            if (t.name.Contains("PF_Shadow"))
            {
                shadows.Add(t.gameObject);
            }
        }
    }

    /// <summary>
    /// Moving obstacles show projector shadows only when the quality equals QUALITY_HIGH by
    /// MathUtil.IsSame, while static ones show them at QUALITY_NORMAL or above. Only the projectors
    /// are toggled, not the PF_Shadow children.
    /// </summary>
    private void SetShadowActive(float _gameQuality)
    {
        bool isActive = true;
        if (IsMovable())
        {
            isActive = MathUtil.IsSame(UserStorage.QUALITY_HIGH, _gameQuality);
        }
        else
        {
            isActive = _gameQuality >= UserStorage.QUALITY_NORMAL;
        }

        for (int i = 0; i < projectors.Count; i++)
        {
            projectors[i].SetActive(isActive);
        }
    }

    /// <summary>
    /// Any crash type without its own case, none included, gets empty delegates so callers need no
    /// null checks. The press variants are never bound here; UsePool calls this again after
    /// RestoreCrash to undo a press swap.
    /// </summary>
    private void RegistCrashMethods()
    {
        switch (crashType)
        {
            case TYPE_OBSTACLE_CRASH.flyAway:
                this.PrepareCrash = PrepareCrash_FlyAway;
                this.RestoreCrash = RestoreCrash_FlyAway;
                this.ProcCrash = ProcCrash_FlyAway;
                break;
            case TYPE_OBSTACLE_CRASH.blink:
                this.PrepareCrash = PrepareCrash_Blink;
                this.RestoreCrash = RestoreCrash_Blink;
                this.ProcCrash = ProcCrash_Blink;
                break;
            case TYPE_OBSTACLE_CRASH.animation:
                this.PrepareCrash = PrepareCrash_Animation;
                this.RestoreCrash = RestoreCrash_Animation;
                this.ProcCrash = ProcCrash_Animation;
                break;
            default:
                this.PrepareCrash = delegate (CarActor _ctlCar) { };
                this.RestoreCrash = delegate () { };
                this.ProcCrash = delegate () { };
                break;
        }
    }

    /// <summary>
    /// Only the sign case binds OnSignTriggerEnter_Internal; the other modes keep the field's
    /// initial no-op.
    /// </summary>
    private void RegistMovingMethods()
    {
        switch (movingType)
        {
            case TYPE_OBSTACLE_MOVING.sign:
                this.InitMoving_Internal = InitMoving_Sign;
                this.LazyStartMoving_Internal = LazyStartMoving_Sign;
                this.UpdateMoving_Internal = UpdateMoving_Sign;
                this.OnSignTriggerEnter_Internal = OnSignTriggerEnter_Sign;
                break;
            case TYPE_OBSTACLE_MOVING.path:
                this.InitMoving_Internal = InitMoving_Path;
                this.LazyStartMoving_Internal = LazyStartMoving_Path;
                this.UpdateMoving_Internal = UpdateMoving_Path;
                break;
            case TYPE_OBSTACLE_MOVING.target:
                this.InitMoving_Internal = InitMoving_Target;
                this.LazyStartMoving_Internal = LazyStartMoving_Target;
                this.UpdateMoving_Internal = UpdateMoving_Target;
                break;
            case TYPE_OBSTACLE_MOVING.curved:
                this.InitMoving_Internal = InitMoving_Curved;
                this.LazyStartMoving_Internal = LazyStartMoving_Curved;
                this.UpdateMoving_Internal = UpdateMoving_Curved;
                break;
            case TYPE_OBSTACLE_MOVING.straight:
                this.InitMoving_Internal = InitMoving_Straight;
                this.LazyStartMoving_Internal = LazyStartMoving_Straight;
                this.UpdateMoving_Internal = UpdateMoving_Straight;
                break;
            case TYPE_OBSTACLE_MOVING.follow:
                this.InitMoving_Internal = InitMoving_Follow;
                this.LazyStartMoving_Internal = LazyStartMoving_Follow;
                this.UpdateMoving_Internal = UpdateMoving_Follow;
                break;
            default:
                this.InitMoving_Internal = delegate () { };
                this.LazyStartMoving_Internal = delegate () { };
                this.UpdateMoving_Internal = delegate () { };
                this.OnSignTriggerEnter_Internal = delegate (TYPE_OBSTACLE_SIGN _signType, NpcSignBase _sign) { };
                break;
        }
    }

    /// <summary>
    /// Entry point for starting movement, called from OnSignTriggerStart. Static obstacles ignore
    /// it.
    /// </summary>
    public void LazyStart()
    {
        if (isMoveable)
        {
            LazyStartMoving();
        }
    }

    /// <summary>
    /// Lazy lookup: until the object named "_GamePlayCore" is found, every call searches again.
    /// After that the cached GameModeBase is returned.
    /// </summary>
    private GameModeBase FindGameControl()
    {
        if (ctlGame == null)
        {
            GameObject proc = GameObject.Find("_GamePlayCore");
            if (proc != null)
            {
                ctlGame = proc.GetComponentInChildren<GameModeBase>();
            }
        }

        return ctlGame;
    }

    /// <summary>
    /// Reports both tid and gid to the mission manager on each car contact, bullet hit or press. It
    /// does nothing when no game control exists.
    /// </summary>
    void SetObjectId()
    {
        if (FindGameControl() == null)
        {
            return;
        }

        ctlGame.mgrMission.TrackObject(tid);
        ctlGame.mgrMission.TrackObject(gid);
    }

    /// <summary>
    /// Three independent per-frame tasks. Each one does its own pause and readiness checks.
    /// </summary>
    void Update()
    {
        if (isMoveable)
        {
            UpdateMoving();
        }

        if (crashed)
        {
            UpdateCrash();
        }

        if (autoDestroyAfterSecond > 0f)
        {
            CheckAutoDestroy();
        }
    }

    /// <summary>
    /// Applies one hit from the car, or from a bullet on the car's behalf: hit animation, health
    /// loss, crash start and, for moving obstacles, stopping or removal.
    /// </summary>
    public void ProcHit(CarActor _ctlCar, int _damage)
    {
        if (sfxEffectHit != SoundType.None)
        {
        }

        // Every hit, even one that does not destroy, starts the reactivation timer, which disables
        // the collider immediately. This gives a window of autoActiveTime seconds in which the
        // obstacle cannot be hit again.
        if (autoActiveTime > 0f)
        {
            StartActiveAfterSecond();
        }

        // The hit animation plays whether or not damage lands. An empty hitAnimationName plays the
        // default clip.
        if (hitAnimation != null)
        {
            if (string.IsNullOrEmpty(hitAnimationName))
            {
                hitAnimation.Play();
            }
            else
            {
                hitAnimation.Play(hitAnimationName);
            }
        }

        // Example: health 2 and damage 1 leaves 1 and no crash, and the next hit reaches 0 and
        // crashes. Mathf.Max clamps overshoot, so health 1 with damage 3 gives 0. At health 0 this
        // block is skipped, so a crash is never started twice.
        if (crashType != TYPE_OBSTACLE_CRASH.none && health > 0)
        {
            health = Mathf.Max(0, health - _damage);
            if (health == 0)
            {
                // Cancels any pending reactivation so the collider switched off on the next line
                // stays off during the crash.
                StopActiveAfterSecond();
                compCollider.enabled = false;
                crashed = true;
                InitCrash(_ctlCar);
            }
        }

        if (isMoveable)
        {
            // Any hit on a moving obstacle sets crashed, even with health left.
            crashed = true;

            switch (movingType)
            {
                case TYPE_OBSTACLE_MOVING.sign:
                    // Resets the sign mover's speed to zero; CalcSpeed then accelerates it again
                    // from there.
                    movingSignParam.speed = 0f;
                    break;
                case TYPE_OBSTACLE_MOVING.path:
                    // Pauses the path tween for the fixed 1.5 seconds set in SetPause.
                    movingPathParam.SetPause();
                    break;
                case TYPE_OBSTACLE_MOVING.target:
                    break;
            }

            // Removes the obstacle straight away, without waiting for a crash routine.
            if (movingDestroyAfterHit)
            {
                DestroyAll();
            }
        }
    }

    /// <summary>
    /// Handles the car landing on top: the collider goes off, the crash starts, an NPC entry is
    /// logged and the press event is sent. It stamps the press time that OnTriggerEnter's
    /// 0.2-second window reads and makes the car bounce. The caller has already swapped in the
    /// press crash delegates.
    /// </summary>
    private void ProcHitPress(CarActor _ctlCar)
    {
        if (sfxEffectPress != SoundType.None)
        {
        }

        compCollider.enabled = false;
        crashed = true;
        _ctlCar.ctlLogger.AddNpc(_ctlCar.pos, false, true);
        G.ED.DispatchEvent<EHitObstacleEvent>(EventCreator.PressObstacleEvent(this.pos, this.gid, this.tid, this.sfxEffectPress));

        _ctlCar.ctlParam.jump.pressTime = Time.realtimeSinceStartup;
        _ctlCar.JumpPress();

        InitCrash(_ctlCar);
    }

    /// <summary>
    /// Decides whether the car passes through without collision effects. The checks run in order:
    /// giant mode, fever, the crashable list in the settings, then shield, and the first match
    /// wins. Only giant and fever send a crash event, and only the shield is used up. Example: a
    /// car with both fever and a shield matches on fever and keeps the shield.
    /// </summary>
    bool CheckCrashable(CarActor _ctlCar)
    {
        ParamControl ctlParam = _ctlCar.ctlParam;
        if (isGiantTarget && ctlParam.isGiantMode)
        {
            // Logged with false here, whereas a real collision in ProcTriggerEnter logs true.
            _ctlCar.ctlLogger.AddObstacle(_ctlCar.pos, false, tid);
            G.ED.DispatchEvent<EHitObstacleEvent>(EventCreator.CrashObstacleEvent(this.pos, this.gid, this.tid, true));
            return true;
        }

        if (isFeverTarget && ctlParam.fever.active)
        {
            _ctlCar.ctlLogger.AddObstacle(_ctlCar.pos, false, tid);
            G.ED.DispatchEvent<EHitObstacleEvent>(EventCreator.CrashObstacleEvent(this.pos, this.gid, this.tid, true));
            return true;
        }

        if (ctlParam.setting.IsCrashableObstacle(gid, tid))
        {
            _ctlCar.ctlLogger.AddObstacle(_ctlCar.pos, false, tid);
            return true;
        }

        if (isShieldTarget && ctlParam.shield.active)
        {
            _ctlCar.ctlLogger.AddObstacle(_ctlCar.pos, false, tid);
            _ctlCar.DestroyShield();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs DoIgnore on the active behaviours when the settings allow ignoring this obstacle. No
    /// damage or ProcHit follows.
    /// </summary>
    private void ProcTriggerIgnore(CarActor _ctlCar)
    {
        SetObjectId();
        // effects is a single map per obstacle, rebuilt on each contact, so it only ever holds the
        // latest contact's effect types.
        effects.Clear();
        if (!behaviours.IsNullOrEmpty())
        {
            for (int i = 0; i < behaviours.Length; i++)
            {
                if (behaviours[i].active)
                {
                    effects[(int)behaviours[i].effectType] = true;
                    behaviours[i].DoIgnore(this, _ctlCar, _ctlCar.ctlParam, ctlGame.mgrMission, _ctlCar.ctlLogger, _ctlCar.ghostRec);
                }
            }
        }
    }

    /// <summary>
    /// Handles a collision that is not a press: either the car passes as crashable, or the
    /// behaviours run and camera, ghost and hit-event side effects follow.
    /// </summary>
    private void ProcTriggerEnter(CarActor _ctlCar)
    {
        SetObjectId();
        // An early return here skips the behaviours and the hit event, but OnTriggerEnter still
        // calls ProcHit afterwards, so the obstacle still takes damage.
        if (CheckCrashable(_ctlCar))
        {
            OnHitActor();
            return;
        }
        else
        {
            _ctlCar.ctlLogger.AddObstacle(pos, true, tid);
        }

        // Keys are (int) effect types and values are only ever set to true, so ContainsKey alone
        // shows whether an effect type fired.
        effects.Clear();
        bool hasStayTrigger = false;
        if (!behaviours.IsNullOrEmpty())
        {
            for (int i = 0; i < behaviours.Length; i++)
            {
                if (behaviours[i].active)
                {
                    effects[(int)behaviours[i].effectType] = true;
                    // One stay-type behaviour is enough to keep triggerEntered set, so
                    // OnTriggerStay and OnTriggerExit keep reaching the behaviours.
                    if (behaviours[i].triggerType == TYPE_TRIGGER.stay)
                    {
                        hasStayTrigger = true;
                    }
                    behaviours[i].DoEnter(this, _ctlCar, _ctlCar.ctlParam, ctlGame.mgrMission, _ctlCar.ctlLogger, _ctlCar.ghostRec);
                }
            }
        }

        bool hasDamageEffect = false;
        if (effects.ContainsKey((int)TYPE_OBSTACLE_EFFECT.damage) && effects[(int)TYPE_OBSTACLE_EFFECT.damage])
        {
            hasDamageEffect = true;
        }

        bool hasDeathEffect = false;
        if (effects.ContainsKey((int)TYPE_OBSTACLE_EFFECT.death) && effects[(int)TYPE_OBSTACLE_EFFECT.death])
        {
            hasDeathEffect = true;
        }

        // This flag is set by the speed effect type and is only used for the ghost recording
        // below.
        bool hasRandomEffect = false;
        if (effects.ContainsKey((int)TYPE_OBSTACLE_EFFECT.speed) && effects[(int)TYPE_OBSTACLE_EFFECT.speed])
        {
            hasRandomEffect = true;
        }

        if (useCameraShake)
        {
            if (hasDamageEffect || hasDeathEffect)
            {
                // A fixed 0.3 camera shake is triggered only by damage or death effects.
                ctlGame.ShakeCamera(0.3f, true);
            }
        }

        if (_ctlCar.canRecordGhost)
        {
            if (hasDamageEffect || hasRandomEffect || hasDeathEffect)
            {
                // Records speed and remaining energy as a "speed|energy" string, so a replayed
                // ghost can take on the changed values.
                _ctlCar.ghostRec.AddAction(TYPE_GHOST_ACTION.paramSpeedEnergy, _ctlCar.pos, $"{_ctlCar.ctlParam.move.speed}|{_ctlCar.ctlParam.energy.remains}");
            }

            if (hasDeathEffect)
            {
                _ctlCar.ghostRec.AddAction(TYPE_GHOST_ACTION.hitObsDeath, _ctlCar.pos);
            }
        }

        if (!hasStayTrigger)
        {
            // With no stay behaviour, later stay and exit callbacks for this contact are ignored.
            triggerEntered = false;
        }

        // The damage flag passed here is the presence of the damage key in effects.
        G.ED.DispatchEvent<EHitObstacleEvent>(EventCreator.HitObstacleEvent(this.pos, this.gid, this.tid, effects.ContainsKey((int)TYPE_OBSTACLE_EFFECT.damage), this.gfxHit));
    }

    /// <summary>
    /// Forwarded to the active behaviours on every physics step while triggerEntered is still set.
    /// </summary>
    private void ProcTriggerStay(CarActor _ctlCar)
    {
        if (!behaviours.IsNullOrEmpty())
        {
            for (int i = 0; i < behaviours.Length; i++)
            {
                if (behaviours[i].active)
                {
                    behaviours[i].DoStay(this, _ctlCar, _ctlCar.ctlParam, ctlGame.mgrMission, _ctlCar.ctlLogger, _ctlCar.ghostRec);
                }
            }
        }
    }

    /// <summary>
    /// Lets the active behaviours end their effects. OnTriggerExit clears triggerEntered before
    /// calling this.
    /// </summary>
    private void ProcTriggerExit(CarActor _ctlCar)
    {
        if (!behaviours.IsNullOrEmpty())
        {
            for (int i = 0; i < behaviours.Length; i++)
            {
                if (behaviours[i].active)
                {
                    behaviours[i].DoExit(this, _ctlCar, _ctlCar.ctlParam, ctlGame.mgrMission, _ctlCar.ctlLogger, _ctlCar.ghostRec);
                }
            }
        }
    }

    /// <summary>
    /// Needs the game control because the fly-away preparation reads ctlGame.mgrTrack. Without it,
    /// preparation is skipped even though the caller has already set crashed.
    /// </summary>
    void InitCrash(CarActor _ctlCar)
    {
        if (FindGameControl() == null)
        {
            return;
        }

        PrepareCrash(_ctlCar);
    }

    /// <summary>
    /// Freezes crash progress while the game is paused or not ready, and when the car is missing,
    /// finished or dead.
    /// </summary>
    void UpdateCrash()
    {
        if (ctlGame == null)
        {
            return;
        }

        if (Game.isPaused)
        {
            return;
        }

        if (!ctlGame.ready || !ctlGame.isActorReady)
        {
            return;
        }

        if (ctlGame.ctlCar == null || ctlGame.ctlCar.isFinish || ctlGame.ctlCar.isDead)
        {
            return;
        }

        ProcCrash();
    }

    #region Crash
    /// <summary>
    /// Hit graphic type sent with the hit event in ProcTriggerEnter.
    /// </summary>
    public TYPE_OBSTACLE_GFX gfxHit = TYPE_OBSTACLE_GFX.commonHit;
    Dictionary<int, bool> effects = new Dictionary<int, bool>();

    public WELVANIXAnimation crashAnimation;

    /// <summary>
    /// Detaching from the parent means later crash motion is not carried along by a moving parent.
    /// </summary>
    void PrepareCrash_Animation(CarActor _ctlCar)
    {
        compTransform.parent = null;

        if (crashAnimation != null)
        {
            crashAnimation.Play();
        }
    }

    /// <summary>
    /// Used on pooled reuse to stop a crash animation that may still be playing.
    /// </summary>
    void RestoreCrash_Animation()
    {
        if (crashAnimation != null)
        {
            crashAnimation.Stop(false);
        }
    }

    /// <summary>
    /// Polled every frame: once the crash animation stops, the obstacle is removed. Without a crash
    /// animation it waits for the hit animation to end instead. When destroyAfterCrash is false
    /// nothing is removed.
    /// </summary>
    void ProcCrash_Animation()
    {
        if (!destroyAfterCrash)
        {
            return;
        }

        if (crashAnimation == null)
        {
            if (hitAnimation != null && !hitAnimation.isPlaying)
            {
                DestroyAll();
            }
        }
        else if (!crashAnimation.isPlaying)
        {
            DestroyAll();
        }
    }

    /// <summary>
    /// Number of blink half-cycles before removal. ProcCrash_Blink counts it down and
    /// RestoreCrash_Blink resets it from the snapshot.
    /// </summary>
    [Range(1, 10)]
    public int blinkCount = 7;
    [Range(0f, 1f)]
    public float blinkDuration = 0.12f;
    /// <summary>
    /// Alpha is computed into this colour each frame of the blink crash.
    /// </summary>
    private Color blinkColor;
    private float blinkTime;
    /// <summary>
    /// True during a fade-out half-cycle and false during a fade-in one.
    /// </summary>
    private bool blinkOut;

    /// <summary>
    /// Child named "model", found when the blink crash starts. Its materials are reverted on
    /// OnDestroy, on pooled recycle and in RestoreCrash_Blink.
    /// </summary>
    private GameObject model;

    /// <summary>
    /// Requires a child named "model" under this transform. It starts with a fade-out half-cycle
    /// and zero elapsed time.
    /// </summary>
    void PrepareCrash_Blink(CarActor _ctlCar)
    {
        compTransform.parent = null;

        blinkColor = Color.black;

        model = compTransform.Find("model").gameObject;
        blinkTime = 0f;
        blinkOut = true;
    }

    /// <summary>
    /// Restores the blink count from the snapshot. This is only reached from UsePool's reuse
    /// branch, where that snapshot exists.
    /// </summary>
    void RestoreCrash_Blink()
    {
        if (model != null)
        {
            SingletonMB<MaterialColorManager>.instance.RevertMaterial(model);
        }

        blinkCount = so.blinkCount;
    }

    /// <summary>
    /// Each time blinkDuration passes, the leftover time is carried over, the count drops by one
    /// and the phase flips. Example: count 7 and duration 0.12 removes the obstacle after about
    /// 0.84 seconds of game time.
    /// </summary>
    void ProcCrash_Blink()
    {
        blinkTime += Game.deltaTime;
        if (blinkTime >= blinkDuration)
        {
            blinkTime -= blinkDuration;
            blinkCount--;

            blinkOut = !blinkOut;
        }

        if (blinkCount == 0)
        {
            DestroyAll();
        }
        else
        {
            if (blinkOut)
            {
                // Within each half-cycle, alpha eases from 1 to 0 with SineOut on fade-out, or
                // from 0 to 1 on fade-in.
                blinkColor.a = 1f - EasingUtil.SineOut(blinkTime, 0f, 1f, blinkDuration);
            }
            else
            {
                blinkColor.a = EasingUtil.SineOut(blinkTime, 0f, 1f, blinkDuration);
            }
        }
    }

    /// <summary>
    /// Scales the car's forward speed into the launch speed before that value is clamped.
    /// </summary>
    [Range(0f, 10f)]
    public float flyAwayVelocityFactor = 2f;
    /// <summary>
    /// The track's yMin at crash time. An obstacle that falls below it without finding a floor is
    /// removed when destroyAfterCrash is set.
    /// </summary>
    float flyAwayDeadPos;
    float flyAwayForwardSpeed;
    float flyAwayDownSpeed;
    Vector3 flyAwayDirection;
    Vector3 flyAwayRotation;

    /// <summary>
    /// Sets up the launch away from the car. Example: car at (0,0,0), obstacle at (1,0,1),
    /// speedPercent 0.5, useX true: theta is Atan2(1,1) ≈ 0.785, so vx = 3 and vz = 0.707 × 0.5 ≈
    /// 0.354. The normalized direction is about (0.993, 0, 0.117).
    /// </summary>
    void PrepareCrash_FlyAway(CarActor _ctlCar)
    {
        compTransform.parent = null;
        // Shadows are hidden at launch so they do not stay on the ground under the flying body.
        DestroyShadows();

        flyAwayDeadPos = ctlGame.mgrTrack.yMin;

        Vector3 carPos = _ctlCar.pos;
        Vector3 pos = compTransform.position;

        float dx = (pos.x - carPos.x);
        float dz = (pos.z - carPos.z);

        // The angle is measured with dx first, so its sign says which side of the car the obstacle
        // is on, and that side decides the sign of vx.
        float theta = Mathf.Atan2(dx, dz);
        float carSpeedPercent = _ctlCar.ctlParam.move.speedPercent;

        float vx, vz;
        // One axis gets 6 × speedPercent and the other 1 × speedPercent, and useX decides which
        // axis gets the larger factor.
        if (_ctlCar.ctlParam.move.useX)
        {
            vx = Mathf.Sign(theta) * (2f * carSpeedPercent * 3f);
            vz = Mathf.Cos(theta) * (1f * carSpeedPercent);
        }
        else
        {
            vx = Mathf.Sign(theta) * (1f * carSpeedPercent);
            vz = Mathf.Cos(theta) * (2f * carSpeedPercent * 3f);
        }

        float carForwardSpeed = _ctlCar.ctlParam.move.speed;
        float speed = flyAwayVelocityFactor * carForwardSpeed;
        // Example: factor 2 and car speed 1 give 2. The clamp to 0.4–3 keeps 2, and adding 2.5
        // gives a forward speed of 4.5.
        flyAwayForwardSpeed = Mathf.Clamp(speed, 0.4f, 3.0f) + 2.5f;

        // Initial upward speed. With speedPercent 0.5 it is 3.5, which gravity 9.8 turns negative
        // after about 0.36 seconds.
        flyAwayDownSpeed = 2f + 3f * carSpeedPercent;

        flyAwayDirection = new Vector3(vx, 0f, vz);
        flyAwayDirection.Normalize();

        // Random spin rates of 30–50 and 10–25 degrees per second, multiplied by 4 again in
        // ProcCrash_FlyAway. useX decides which one goes on the x axis.
        float rotX = UnityEngine.Random.Range(3f, 5f) * 10f;
        float rotY = UnityEngine.Random.Range(1f, 2.5f) * 10f;

        if (_ctlCar.ctlParam.move.useX)
        {
            flyAwayRotation = new Vector3(rotX, 0f, rotY);
        }
        else
        {
            flyAwayRotation = new Vector3(rotY, 0f, rotX);
        }
    }

    /// <summary>
    /// Shows the shadows again on pooled reuse. They are still in the list because pooled
    /// DestroyShadows only hides them.
    /// </summary>
    void RestoreCrash_FlyAway()
    {
        for (int i = 0; i < shadows.Count; i++)
        {
            if (shadows[i] != null)
            {
                NGUITools.SetActive(shadows[i], true);
            }
        }
    }

    /// <summary>
    /// Integrates the launch each frame: forward drift, gravity-driven vertical motion and spin,
    /// then checks for landing or falling out.
    /// </summary>
    void ProcCrash_FlyAway()
    {
        Vector3 velocityPos = flyAwayDirection * flyAwayForwardSpeed * Game.deltaTime;

        // The dominant horizontal axis keeps its speed and the minor axis is multiplied by 2.6. In
        // the launch example z becomes about 0.117 × 4.5 × 2.6 ≈ 1.37 per second against x at
        // about 4.47.
        if (Mathf.Abs(flyAwayDirection.x) > Mathf.Abs(flyAwayDirection.z))
        {
            velocityPos.z *= 2.6f;
        }
        else
        {
            velocityPos.x *= 2.6f;
        }

        // The vertical speed is updated before it is applied, so the body rises until gravity
        // turns the speed negative.
        flyAwayDownSpeed -= gravity * Game.deltaTime;
        velocityPos.y = flyAwayDownSpeed * Game.deltaTime;

        compTransform.position += velocityPos;

        // Spin is added on top of the current Euler angles each frame, at four times the stored
        // rates.
        Vector3 r = compTransform.rotation.eulerAngles + flyAwayRotation * Game.deltaTime * 4f;
        compTransform.rotation = Quaternion.Euler(r.x, r.y, r.z);

        // The floor is checked only while falling, so the launch frame cannot count as a landing.
        if (flyAwayDownSpeed < 0f)
        {
            // check ground
            bool isGround = false;
            RaycastHit hit;
            // The ray starts 0.2 above the pivot and reaches 0.2 down, so only floor geometry at
            // the pivot's height counts.
            if (Physics.Raycast(compTransform.position + Constants.VEC_UP_0d2, Vector3.down, out hit, 0.2f, Constants.LAYER_FLOOR))
            {
                // Floor-layer objects named "car" and objects with a SignBase component do not
                // count as ground.
                if (hit.transform.name != "car" && hit.transform.GetComponent<SignBase>() == null)
                {
                    isGround = true;
                }
            }

            if (isGround)
            {
                if (destroyAfterCrash)
                {
                    DestroyAll();
                }
                else
                {
                    // Without destruction the obstacle becomes hittable again where it landed:
                    // crashed is cleared, health becomes 1 whatever was configured, and the
                    // collider comes back after autoActiveTime.
                    crashed = false;
                    health = 1;
                    StartActiveAfterSecond();
                }
            }
            else if (compTransform.position.y < flyAwayDeadPos && destroyAfterCrash)
            {
                // The obstacle missed the floor and fell below the track's lowest point.
                DestroyAll();
            }
        }
    }

    /// <summary>
    /// The x and z factors multiply the current scale into growth rates; the y factor is subtracted
    /// from the current scale to give the shrink rate.
    /// </summary>
    public Vector3 pressScaleFactor = new Vector3(0.3f, 0.01f, 0.3f);
    [Range(0f, 3f)]
    public float pressDuration = 0.7f;

    float pressTime;
    Vector3 pressScale;

    /// <summary>
    /// Example: localScale (1,1,1) gives pressScale (0.3, 0.99, 0.3). That means growth of 0.9 per
    /// second on x and z and shrinkage of 2.97 per second on y once multiplied by 3 in
    /// ProcCrash_Press.
    /// </summary>
    void PrepareCrash_Press(CarActor _ctlCar)
    {
        compTransform.parent = null;

        pressScale = new Vector3(
            compTransform.localScale.x * pressScaleFactor.x,
            compTransform.localScale.y - pressScaleFactor.y,
            compTransform.localScale.z * pressScaleFactor.z
        );

        pressTime = 0f;

        // movingSignParam exists only after sign-mode init, so this stops a sign mover from
        // sliding away while it is squashed.
        if (movingSignParam != null)
        {
            movingSignParam.speed = 0f;
        }
    }

    /// <summary>
    /// Puts back the scale captured when UsePool first ran.
    /// </summary>
    void RestoreCrash_Press()
    {
        compTransform.localScale = so.localScale;
    }

    /// <summary>
    /// Squashes for pressDuration seconds and then removes the obstacle. Each axis is checked
    /// before it changes, so it may overshoot by one frame. From scale 1 at the default rates, x
    /// and z reach 1.1 after about 0.11 seconds, y reaches 0.3 after about 0.24 seconds, and
    /// removal follows at 0.7 seconds.
    /// </summary>
    void ProcCrash_Press()
    {
        pressTime += Game.deltaTime;
        if (pressTime >= pressDuration)
        {
            DestroyAll();
            return;
        }

        float factor = 3.0f;

        if (compTransform.localScale.x < 1.1f)
        {
            compTransform.AddLocalScaleX(pressScale.x * factor * Game.deltaTime);
        }
        if (compTransform.localScale.y > 0.3f)
        {
            compTransform.AddLocalScaleY(-pressScale.y * factor * Game.deltaTime);
        }
        if (compTransform.localScale.z < 1.1f)
        {
            compTransform.AddLocalScaleZ(pressScale.z * factor * Game.deltaTime);
        }

    }
    #endregion

    #region DestroyAfterCrash
    /// <summary>
    /// Set by UsePool. It makes DestroyAll recycle the object instead of deactivating it and keeps
    /// shadow references for reuse.
    /// </summary>
    private bool usePool;
    /// <summary>
    /// Snapshot of the configured state, null until UsePool first runs.
    /// </summary>
    SerializedObstacle so;

    /// <summary>
    /// When set, DestroyAll decrements this parent's spawn count once per call.
    /// </summary>
    IProjectileParent projectileParent = null;
    #endregion

    /// <summary>
    /// Played on every hit in ProcHit and stopped on pooled reuse. The animation crash uses its end
    /// as a fallback signal.
    /// </summary>
    public WELVANIXAnimation hitAnimation;
    public string hitAnimationName;

    /// <summary>
    /// Played when the collider comes back after autoActiveTime and on pooled reuse. An empty name
    /// plays the default clip.
    /// </summary>
    public WELVANIXAnimation idleAnimation;
    public string idleAnimationName;

    float autoDestroyTime;

    /// <summary>
    /// Time counts only while the game is not paused. Example: with autoDestroyAfterSecond 5, the
    /// obstacle is removed after 5 seconds of unpaused time since it spawned or since pooled reuse
    /// reset the timer.
    /// </summary>
    void CheckAutoDestroy()
    {
        if (Game.isPaused)
        {
            return;
        }

        autoDestroyTime += Game.deltaTime;
        if (autoDestroyTime >= autoDestroyAfterSecond)
        {
            compTransform.parent = null;
            crashed = false;
            DestroyAll();
        }
    }

    /// <summary>
    /// Both branches hide the shadows. Only the non-pooled branch clears the list, so pooled
    /// objects keep the references RestoreCrash_FlyAway needs.
    /// </summary>
    void DestroyShadows()
    {
        if (compTransform == null)
        {
            return;
        }

        if (usePool)
        {
            for (int i = 0; i < shadows.Count; i++)
            {
                if (shadows[i] != null)
                {
                    shadows[i].SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < shadows.Count; i++)
            {
                if (shadows[i] != null)
                {
                    shadows[i].SetActive(false);
                }
            }
            shadows.Clear();
        }
    }

    /// <summary>
    /// Common removal path. It releases the projectile spawn slot, unregisters from track targets,
    /// detaches follow listeners and cancels pending reactivation. It then turns the collider off
    /// so no more triggers arrive, and either recycles or hides the shadows and deactivates.
    /// </summary>
    public void DestroyAll()
    {
        if (projectileParent != null)
        {
            projectileParent.DecrSpawnCount();

        }

        if (ctlGame != null && ctlGame.mgrTrack != null)
        {
            ctlGame.mgrTrack.RemoveObsTarget(this);
        }

        RemoveFollowListeners();

        StopActiveAfterSecond();

        compCollider.enabled = false;

        if (usePool)
        {
            Recycle_Internal();
        }
        else
        {
            DestroyShadows();
            gameObject.SetActive(false);
        }
    }

    #region Moving
    public bool movingAutoStart = true;
    /// <summary>
    /// When set, any hit on a moving obstacle removes it, and UpdateMoving stops once crashed is
    /// set.
    /// </summary>
    public bool movingDestroyAfterHit;
    [Range(0f, 4f)]
    public float movingStartSpeed;
    [Range(0f, 3f)]
    public float movingAcc;
    [Range(0f, 6f)]
    public float movingMaxSpeed;
    /// <summary>
    /// Lowest speed for follow movement; ChangeFollowState resets the speed to it.
    /// </summary>
    [Range(0.1f, 3f)]
    public float movingMinSpeed;
    /// <summary>
    /// Delays the start of movement through LazyStartMoving_Invoke. The collider is enabled at once
    /// regardless.
    /// </summary>
    public float movingStartDelay;
    [Range(0f, 2f)]
    public float groundFriction = 0.91f;
    #endregion

    /// <summary>
    /// Runs the mode's init delegate, then keeps the collider off until LazyStartMoving enables it.
    /// </summary>
    void InitMoving()
    {
        InitMoving_Internal();
        compCollider.enabled = false;
    }

    /// <summary>
    /// Registers with the track manager. It assumes ctlGame was found, and it does nothing when the
    /// track manager is missing.
    /// </summary>
    void AddObsTarget()
    {
        if (ctlGame.mgrTrack != null)
        {
            ctlGame.mgrTrack.AddObsTarget(this);
        }
    }

    /// <summary>
    /// The collider is enabled straight away even when the start is delayed, so the obstacle can be
    /// hit while it waits.
    /// </summary>
    void LazyStartMoving()
    {
        if (movingStartDelay > 0f)
        {
            StartCoroutine(LazyStartMoving_Invoke());
        }
        else
        {
            LazyStartMoving_Internal();
        }

        compCollider.enabled = true;
    }

    IEnumerator LazyStartMoving_Invoke()
    {
        yield return new WELVANIXWaitForSeconds(movingStartDelay);
        LazyStartMoving_Internal();
        if (sfxEffectStart != SoundType.None)
        {
        }
    }

    /// <summary>
    /// Gating for movement. Unlike UpdateCrash, a missing car does not stop movement; only a
    /// finished or dead one does.
    /// </summary>
    void UpdateMoving()
    {
        if (Game.isPaused)
        {
            return;
        }

        if (ctlGame == null)
        {
            return;
        }

        if (!ctlGame.ready || !ctlGame.isActorReady)
        {
            return;
        }

        if (ctlGame.ctlCar != null)
        {
            if (ctlGame.ctlCar.isFinish || ctlGame.ctlCar.isDead)
            {
                return;
            }
        }

        // A crashed obstacle that is about to be removed does not move again.
        if (crashed && movingDestroyAfterHit)
        {
            return;
        }

        UpdateMoving_Internal();
    }

    /// <summary>
    /// Called by the sign objects the mover passes. Outside sign mode it reaches the no-op
    /// delegate.
    /// </summary>
    public void OnSignTriggerEnter(TYPE_OBSTACLE_SIGN _signType, NpcSignBase _sign)
    {
        OnSignTriggerEnter_Internal(_signType, _sign);
    }

    #region Curved
    [Range(0f, 10f)]
    public float curvedForwardSpeed = 3.3f;
    [Range(0f, 10f)]
    public float curvedUpwardSpeed = 4.5f;
    [Range(0f, 1f)]
    public float curvedTimeScale = 1f;

    ObstacleMovingCurvedParam movingCurvedParam;

    void InitMoving_Curved()
    {
        // The param copies these values, so changing the public fields after init has no effect
        // until InitMoving runs again.
        movingCurvedParam = new ObstacleMovingCurvedParam(curvedForwardSpeed, curvedUpwardSpeed, gravity, curvedTimeScale);
    }

    /// <summary>
    /// The started guard makes repeated start calls harmless. The direction is fixed from the
    /// rotation's direction index when movement starts.
    /// </summary>
    void LazyStartMoving_Curved()
    {
        if (movingCurvedParam.started)
        {
            return;
        }

        movingCurvedParam.started = true;
        movingCurvedParam.dir = Constants.DIRECTIONS[transform.rotation.ToDirIndex()];
    }

    /// <summary>
    /// Ballistic motion: CalcVelocity lowers the upward speed by gravity each frame. Example:
    /// upward 4.5, gravity 9.8 and time scale 1 reach the apex after about 0.46 seconds.
    /// </summary>
    void UpdateMoving_Curved()
    {
        if (!movingCurvedParam.started)
        {
            return;
        }

        movingCurvedParam.CalcVelocity(Game.deltaTime);
        compTransform.position += movingCurvedParam.velocity * Game.deltaTime;
    }
    #endregion

    #region Follow
    /// <summary>
    /// Only the actor case resolves a target, in both follow and target modes. Other values leave
    /// the target null, and movement then stays idle.
    /// </summary>
    public TYPE_OBSTACLE_FOLLOW followType = TYPE_OBSTACLE_FOLLOW.actor;
    /// <summary>
    /// Interval between samples of the target's position and yaw that are added to the trail.
    /// </summary>
    public float followRecordTimeSpan = 0.2f;
    /// <summary>
    /// Distance at which the follower switches to attack. The attack state holds until the target
    /// moves beyond it.
    /// </summary>
    public float followAttackRadius = 0.8f;
    public float followDelayAfterAttack = 1f;
    public float followDelayAfterRevive = 3.5f;

    /// <summary>
    /// Speed and berserk/lazy state, built in InitMoving_Follow; it stays null for other modes, and
    /// OnHitActor checks that.
    /// </summary>
    ObstacleMovingFollowParam movingFollowParam;

    Transform followTransform;
    WELVANIXAnimation followAnim;

    /// <summary>
    /// Trail of the target's recorded positions, walked from the front. followRotList holds the yaw
    /// angle for the same index.
    /// </summary>
    List<Vector3> followPosList;
    List<float> followRotList;

    float followDist;
    enum FollowState { follow, attack, berserk, lazy, wait }

    /// <summary>
    /// Copies taken at each checkpoint and put back on revive, together with lastMovingPos and
    /// lastMovingRot.
    /// </summary>
    List<Vector3> followPosListCache;
    List<float> followRotListCache;
    Vector3 lastMovingPos;
    Quaternion lastMovingRot;

    /// <summary>
    /// Handler for the current follow state, swapped by ChangeFollowState.
    /// </summary>
    private Action UpdateMoving_Follow_Internal;

    float followRecordTimeElapsed;
    float followTimeElapsed;
    float followTimeDuration;
    /// <summary>
    /// Linear per-axis tweens for the current trail segment. They are null until the first segment
    /// is built.
    /// </summary>
    TweenVar followPX, followPY, followPZ, followRY;
    /// <summary>
    /// Berserk and lazy are mutually exclusive speed modes that scale segment time by omtTimeScale
    /// until omtDuration runs out.
    /// </summary>
    bool isBerserk;
    bool isLazy;

    void OnEvent_ActionTurn(EActionEvent _e)
    {
        // The short-circuit order means CanBerserk, which counts toward its roll, is only called
        // for a result of 1 while not already berserk.
        if (_e.result == 1 && !isBerserk && movingFollowParam.CanBerserk())
        {
            isLazy = false;
            isBerserk = true;
            followAnim.Play("Berserk");
        }
    }

    void OnEvent_ActionCheckPoint(EActionEvent _e)
    {
        // GetRange copies the lists, so later trail changes do not alter the checkpoint snapshot.
        followPosListCache = followPosList.GetRange(0, followPosList.Count);
        followRotListCache = followRotList.GetRange(0, followRotList.Count);

        lastMovingPos = compTransform.position;
        lastMovingRot = compTransform.rotation;
    }

    /// <summary>
    /// Restores the trail and pose saved at the last checkpoint, then waits followDelayAfterRevive
    /// seconds before following again.
    /// </summary>
    void OnEvent_Revive(EGameEvent _e)
    {
        followPosList.Clear();
        followRotList.Clear();

        followPosList = followPosListCache;
        followRotList = followRotListCache;

        compTransform.position = lastMovingPos;
        compTransform.rotation = lastMovingRot;

        ChangeFollowState(FollowState.wait, followDelayAfterRevive);
    }

    /// <summary>
    /// Reacts to hit events from any obstacle. One that reports damage makes this follower wait
    /// followDelayAfterAttack seconds.
    /// </summary>
    void OnEvent_HitObstacle(EHitObstacleEvent _e)
    {
        if (_e.hasDamage)
        {
            ChangeFollowState(FollowState.wait, followDelayAfterAttack);
        }
    }

    /// <summary>
    /// Also reached from passing-through contacts and momentary shields. Obstacles that are not in
    /// follow mode have no follow param and are skipped.
    /// </summary>
    void OnHitActor()
    {
        if (isMoveable && movingFollowParam != null)
        {
            ChangeFollowState(FollowState.wait, followDelayAfterAttack);
        }
    }

    /// <summary>
    /// Resets the timer and the speed to minSpeed on every state change. Example: switching to
    /// follow with duration 0 means the next follow update sees an elapsed time of at least 0 and
    /// rebuilds its segment at once. State values without a case leave the handler unchanged.
    /// </summary>
    void ChangeFollowState(FollowState _state, float _duration = 0f)
    {
        followTimeElapsed = 0f;
        followTimeDuration = _duration;
        movingFollowParam.Reset();

        switch (_state)
        {
            case FollowState.follow:
                UpdateMoving_Follow_Internal = UpdateMoving_Follow_Follow;
                break;
            case FollowState.attack:
                UpdateMoving_Follow_Internal = UpdateMoving_Follow_Attack;
                break;
            case FollowState.wait:
                UpdateMoving_Follow_Internal = UpdateMoving_Follow_Wait;
                break;
        }
    }

    /// <summary>
    /// Requires an ObstacleMovingFollow component whose animation has an "Action" clip. The follow
    /// update does nothing until LazyStartMoving_Follow switches to the follow state.
    /// </summary>
    void InitMoving_Follow()
    {
        var tmp = GetComponent<ObstacleMovingFollow>();
        followAnim = tmp.anim;
        followAnim.Stop(false);
        followAnim.Play("Action");

        movingFollowParam = new ObstacleMovingFollowParam(movingStartSpeed, movingAcc, movingMaxSpeed, movingMinSpeed, tmp);

        followPosList = new List<Vector3>();
        followRotList = new List<float>();

        followDist = 0f;

        followPosListCache = new List<Vector3>();
        followRotListCache = new List<float>();

        lastMovingPos = compTransform.position;
        lastMovingRot = compTransform.rotation;

        UpdateMoving_Follow_Internal = delegate () { };

        followRecordTimeElapsed = 0f;
        followTimeElapsed = 0f;
        followTimeDuration = 0f;

        followPX = null;
        followPY = null;
        followPZ = null;
        followRY = null;

        isBerserk = false;
        isLazy = false;
    }

    /// <summary>
    /// The started guard makes sure the event listeners are added only once. RemoveFollowListeners
    /// detaches them again.
    /// </summary>
    void LazyStartMoving_Follow()
    {
        if (movingFollowParam.started)
        {
            return;
        }

        movingFollowParam.started = true;

        switch (followType)
        {
            case TYPE_OBSTACLE_FOLLOW.actor:
                if (FindGameControl() != null)
                {
                    // Assumes ctlGame.ctlCar exists when movement starts.
                    followTransform = ctlGame.ctlCar.compTransform;
                }
                break;
        }

        G.ED.AddEventListener<EActionEvent>(SolvonorEventType.TURN, OnEvent_ActionTurn);
        G.ED.AddEventListener<EActionEvent>(SolvonorEventType.CHECK_POINT, OnEvent_ActionCheckPoint);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.BATTERY_REVIVE, OnEvent_Revive);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.REVIVE, OnEvent_Revive);
        G.ED.AddEventListener<EHitObstacleEvent>(SolvonorEventType.HIT_OBSTACLE, OnEvent_HitObstacle);

        ChangeFollowState(FollowState.follow, 0f);
    }

    void UpdateMoving_Follow()
    {
        if (!movingFollowParam.started)
        {
            return;
        }

        if (followTransform == null)
        {
            return;
        }

        // Record
        followRecordTimeElapsed += Game.deltaTime;
        // The leftover time is carried over so sampling keeps its interval whatever the frame
        // rate.
        if (followRecordTimeElapsed >= followRecordTimeSpan)
        {
            followRecordTimeElapsed -= followRecordTimeSpan;
            // Compares ToStringCode(3) forms of the last sample and the current position, so a
            // target that stands still adds no new trail points.
            if (followPosList.IsNullOrEmpty() || followPosList[followPosList.Count - 1].ToStringCode(3) != followTransform.position.ToStringCode(3))
            {
                followPosList.Add(followTransform.position);
                followRotList.Add(followTransform.eulerAngles.y);
            }
        }

        followDist = Vector3.Distance(compTransform.position, followTransform.position);

        // While not lazy, CanLazy is consulted every frame. A successful roll cancels berserk and
        // plays the "Lazy" clip.
        if (!isLazy && movingFollowParam.CanLazy(followDist))
        {
            isBerserk = false;
            isLazy = true;
            followAnim.Play("Lazy");
        }

        UpdateMoving_Follow_Internal();
    }

    /// <summary>
    /// Walks the trail one segment at a time and switches to attack when the target comes within
    /// followAttackRadius.
    /// </summary>
    void UpdateMoving_Follow_Follow()
    {
        // Move
        if (!followPosList.IsNullOrEmpty())
        {
            if (followPX == null)
            {
                CalcFollowParams();
            }

            if (isBerserk || isLazy)
            {
                // In berserk or lazy mode, segment time runs at omtTimeScale while omtDuration
                // counts down in real game time, and reaching zero returns to the normal "Action"
                // clip.
                followTimeElapsed += Game.deltaTime * movingFollowParam.omtTimeScale;
                movingFollowParam.omtDuration -= Game.deltaTime;
                if (movingFollowParam.omtDuration <= 0f)
                {
                    isBerserk = false;
                    isLazy = false;
                    followAnim.Play("Action");
                }
            }
            else
            {
                followTimeElapsed += Game.deltaTime;
            }

            if (followTimeElapsed < followTimeDuration)
            {
                transform.position = new Vector3(followPX.Update(followTimeElapsed),
                                                 followPY.Update(followTimeElapsed),
                                                 followPZ.Update(followTimeElapsed));
                // Only yaw is tweened; pitch and roll are kept at zero.
                transform.rotation = new Vector3(0f,
                                                 followRY.Update(followTimeElapsed),
                                                 0f).ToQuaternion();
            }
            else
            {
                // When the segment ends, the overrun time is carried over and the tweens are
                // rebuilt from the current position toward the head point, and then the head point
                // is dropped.
                followTimeElapsed -= followTimeDuration;
                CalcFollowParams();

                followPosList.RemoveAt(0);
                followRotList.RemoveAt(0);
            }
        }

        if (followDist < followAttackRadius)
        {
            ChangeFollowState(FollowState.attack, followDelayAfterAttack);
        }
    }

    /// <summary>
    /// Builds linear tweens from the current pose to the trail head, with the speed advanced once
    /// per segment. Example: position (0,1,0), head (3,6,4) and speed 2 give the scaled distance
    /// √(9+1+16) ≈ 5.10, so the segment takes about 2.55 seconds.
    /// </summary>
    void CalcFollowParams()
    {
        if (followPosList.IsNullOrEmpty())
        {
            return;
        }

        movingFollowParam.CalcSpeed();

        Vector3 start = compTransform.position;
        Vector3 end = followPosList[0];

        // Height counts for only a fifth of the distance used for timing, while the tweens still
        // cover the full height difference.
        start.y *= 0.2f;
        end.y *= 0.2f;

        followTimeDuration = Vector3.Distance(start, end) / movingFollowParam.speed;

        followPX = new TweenVar(compTransform.position.x, followPosList[0].x, followTimeDuration, DG.Tweening.Ease.Linear);
        followPY = new TweenVar(compTransform.position.y, followPosList[0].y, followTimeDuration, DG.Tweening.Ease.Linear);
        followPZ = new TweenVar(compTransform.position.z, followPosList[0].z, followTimeDuration, DG.Tweening.Ease.Linear);
        followRY = new TweenVar(compTransform.eulerAngles.y, followRotList[0], followTimeDuration, DG.Tweening.Ease.Linear);
    }

    /// <summary>
    /// Holds still while the target is within attack range. After it leaves, the follower waits out
    /// the duration and then follows again.
    /// </summary>
    void UpdateMoving_Follow_Attack()
    {
        if (followDist < followAttackRadius)
        {
            return;
        }

        followTimeElapsed += Game.deltaTime;
        if (followTimeElapsed >= followTimeDuration)
        {
            ChangeFollowState(FollowState.follow);
        }
    }

    /// <summary>
    /// Fixed pause, used after an attack, after a damaging hit and after revive, before following
    /// resumes.
    /// </summary>
    void UpdateMoving_Follow_Wait()
    {
        followTimeElapsed += Game.deltaTime;
        if (followTimeElapsed >= followTimeDuration)
        {
            ChangeFollowState(FollowState.follow);
        }
    }
    #endregion

    #region Path
    ObstacleMovingPathParam movingPathParam;

    /// <summary>
    /// Sequence that holds the path tween. UpdateMoving_Path drives it by hand instead of letting
    /// it play.
    /// </summary>
    DG.Tweening.Sequence pathTween;

    /// <summary>
    /// Requires a WaypointPath component on the same object.
    /// </summary>
    void InitMoving_Path()
    {
        movingPathParam = new ObstacleMovingPathParam(GetComponent<WaypointPath>());
    }

    void LazyStartMoving_Path()
    {
        if (movingPathParam.started)
        {
            return;
        }

        movingPathParam.started = true;

        pathTween = DG.Tweening.DOTween.Sequence();
        // A loop count of -1, which the param uses for any configured count below 1, makes DOTween
        // loop without end.
        pathTween.SetLoops(movingPathParam.loopCount, movingPathParam.loopType);

        pathTween.Insert(0f, compTransform.DOPath(movingPathParam.path, movingPathParam.duration, movingPathParam.pathType).SetEase(DG.Tweening.Ease.Linear));
    }

    /// <summary>
    /// Seeks the tween to an elapsed time built from Game.deltaTime, so game pause and the hit
    /// pause stop the motion. The elapsed time is clamped to the sequence duration, so the mover
    /// holds at the end.
    /// </summary>
    private void UpdateMoving_Path()
    {
        if (!movingPathParam.started)
        {
            return;
        }

        // During the hit pause only the pause countdown runs, and the position stays unchanged.
        if (movingPathParam.paused)
        {
            movingPathParam.CheckResume();
            return;
        }

        movingPathParam.elapsed += Game.deltaTime;
        if (movingPathParam.elapsed > pathTween.Duration())
        {
            movingPathParam.elapsed = pathTween.Duration();
        }
        pathTween.Goto(movingPathParam.elapsed, false);
    }
    #endregion

    #region Sign
    ObstacleMovingSignParam movingSignParam;

    /// <summary>
    /// Starting direction comes from the spawn rotation, and is set again when movement starts.
    /// </summary>
    void InitMoving_Sign()
    {
        movingSignParam = new ObstacleMovingSignParam(movingStartSpeed, movingAcc, movingMaxSpeed, groundFriction, compTransform.rotation.ToDirIndex());
    }

    void LazyStartMoving_Sign()
    {
        if (movingSignParam.started)
        {
            return;
        }

        movingSignParam.started = true;
        movingSignParam.SetDirection(compTransform.rotation.ToDirIndex());
    }

    /// <summary>
    /// Runs the pause and jump phases, which can take over the frame, then speeds up, handles a
    /// turn in progress and moves along the current direction.
    /// </summary>
    void UpdateMoving_Sign()
    {
        if (!movingSignParam.started)
        {
            return;
        }

        // Pause phase 1 keeps moving for pauseDelayDuration to reach the wait point. Phase 2
        // stands still for pauseDuration, and movement resumes on the frame phase 2 ends.
        if (movingSignParam.paused)
        {
            movingSignParam.pauseElapsedTime += Game.deltaTime;
            if (movingSignParam.pauseState == 1 && movingSignParam.pauseElapsedTime >= movingSignParam.pauseDelayDuration)
            {
                movingSignParam.pauseElapsedTime -= movingSignParam.pauseDelayDuration;
                movingSignParam.pauseState = 2;
            }

            if (movingSignParam.pauseState == 2 && movingSignParam.pauseElapsedTime >= movingSignParam.pauseDuration)
            {
                movingSignParam.paused = false;
                movingSignParam.pauseState = 0;
            }

            if (movingSignParam.pauseState == 2)
            {
                return;
            }
        }

        // Jump phase 1 keeps moving toward the sign for jumpDelayDuration. Phase 2 flies the arc,
        // and at its end the mover snaps to the landing pose and takes the landing rotation's
        // direction.
        if (movingSignParam.jumped)
        {
            movingSignParam.jumpElapsedTime += Game.deltaTime;
            if (movingSignParam.jumpState == 1 && movingSignParam.jumpElapsedTime >= movingSignParam.jumpDelayDuration)
            {
                movingSignParam.jumpElapsedTime -= movingSignParam.jumpDelayDuration;
                movingSignParam.jumpState = 2;
            }

            if (movingSignParam.jumpState == 2 && movingSignParam.jumpElapsedTime >= movingSignParam.jumpDuration)
            {
                movingSignParam.jumped = false;
                movingSignParam.jumpState = 0;
                this.compTransform.SetRotationY(movingSignParam.jumpRotTo.eulerAngles.y);
                compTransform.position = movingSignParam.jumpPosTo;
                Vector3 v = compTransform.rotation.eulerAngles;
                compTransform.rotation = Quaternion.Euler(0f, v.y, v.z);
                movingSignParam.SetDirection(movingSignParam.jumpRotTo.ToDirIndex());
            }

            if (movingSignParam.jumpState == 2)
            {
                // Yaw blends from start to landing with SmoothStep over the jump.
                float progressPercent = movingSignParam.jumpElapsedTime / movingSignParam.jumpDuration;
                compTransform.rotation = Quaternion.Lerp(movingSignParam.jumpRotFrom, movingSignParam.jumpRotTo, Mathf.SmoothStep(0f, 1f, progressPercent));
                if (movingSignParam.jumpElapsedTime < movingSignParam.jumpDuration)
                {
                    float rotX;
                    // Pitch runs from 0 to 17 degrees over the first 30%, down to −40 over the
                    // next 40% and back to 0 over the last 30%.
                    if (movingSignParam.jumpElapsedTime < movingSignParam.jumpDuration * 0.3f)
                    {
                        rotX = EasingUtil.SineOut(movingSignParam.jumpElapsedTime, 0f, 17f, movingSignParam.jumpDuration * 0.3f);
                    }
                    else if (movingSignParam.jumpElapsedTime < movingSignParam.jumpDuration * 0.7f)
                    {
                        rotX = 17f - EasingUtil.SineIn(movingSignParam.jumpElapsedTime - movingSignParam.jumpDuration * 0.3f, 0f, 57f, movingSignParam.jumpDuration * 0.4f);
                    }
                    else
                    {
                        rotX = -40f + EasingUtil.SineIn(movingSignParam.jumpElapsedTime - movingSignParam.jumpDuration * 0.7f, 0f, 40f, movingSignParam.jumpDuration * 0.3f);
                    }

                    Vector3 v = compTransform.rotation.eulerAngles;
                    compTransform.rotation = Quaternion.Euler(rotX, v.y, v.z);

                    // Arc progress is eased from an input that starts at 15% of the duration, so
                    // the body leaves the sign already moving. The position follows a quadratic
                    // Bezier through the raised midpoint.
                    progressPercent = EasingUtil.QuadInOut(movingSignParam.jumpDuration * 0.15f + movingSignParam.jumpElapsedTime * 0.85f, 0f, 1f, movingSignParam.jumpDuration);
                    compTransform.position = EasingUtil.Bezier2(movingSignParam.jumpPosFrom, movingSignParam.jumpPosTo, movingSignParam.jumpPosTop, progressPercent);
                }
                // During the arc the normal linear movement below is skipped.
                return;
            }
        }

        // Calculate
        movingSignParam.CalcSpeed(true, movingSignParam.turnStarted);

        // During turn phase 1 the mover keeps its old direction until it reaches the turn point.
        Vector3 dir = movingSignParam.currDir;
        if (movingSignParam.turnStarted)
        {
            movingSignParam.turnElapsedTime += Game.deltaTime;
            if (movingSignParam.turnState == 1)
            {
                if (movingSignParam.turnElapsedTime >= movingSignParam.turnDelayDuration)
                {
                    movingSignParam.turnElapsedTime -= movingSignParam.turnDelayDuration;
                    // A zero turnPosTo means no point is stored, which is what a U-turn leaves.
                    if (movingSignParam.turnPosTo != Vector3.zero)
                    {
                        if (movingSignParam.useX)
                        {
                            compTransform.SetPositionZ(movingSignParam.turnPosTo.z);
                        }
                        else
                        {
                            compTransform.SetPositionX(movingSignParam.turnPosTo.x);
                        }
                    }
                    movingSignParam.turnState = 2;
                }
                else
                {
                    dir = movingSignParam.turnDirOld;
                }
            }

            // Phase 2 rotates from turnRotFrom to turnRotTo over turnDuration, and the final yaw
            // is set exactly when it ends.
            if (movingSignParam.turnState == 2 && movingSignParam.turnElapsedTime >= movingSignParam.turnDuration)
            {
                movingSignParam.turnStarted = false;
                movingSignParam.turnState = 0;
                this.compTransform.SetRotationY(movingSignParam.turnRotTo.eulerAngles.y);
            }

            if (movingSignParam.turnState == 2)
            {
                compTransform.rotation = Quaternion.Lerp(movingSignParam.turnRotFrom, movingSignParam.turnRotTo, Mathf.SmoothStep(0f, 1f, movingSignParam.turnElapsedTime / movingSignParam.turnDuration));
            }
        }

        // The position always moves at the current speed, including during the turn phases.
        compTransform.position += dir * movingSignParam.speed * Game.deltaTime;
    }

    /// <summary>
    /// Casts the sign to the type its sign type names and passes it to the matching handler. The
    /// jump signs also pass their distance.
    /// </summary>
    void OnSignTriggerEnter_Sign(TYPE_OBSTACLE_SIGN _signType, NpcSignBase _sign)
    {
        switch (_signType)
        {
            case TYPE_OBSTACLE_SIGN.turnLeft:
                ProcSignMoving_TurnLeft((NpcSignTurnLeft)_sign);
                break;
            case TYPE_OBSTACLE_SIGN.turnRight:
                ProcSignMoving_TurnRight((NpcSignTurnRight)_sign);
                break;
            case TYPE_OBSTACLE_SIGN.turnBack:
                ProcSignMoving_TurnBack((NpcSignUTurn)_sign);
                break;
            case TYPE_OBSTACLE_SIGN.turnCross:
                ProcSignMoving_TurnCross((NpcSignTurnCross)_sign);
                break;
            case TYPE_OBSTACLE_SIGN.jump1:
                ProcSignMoving_JumpDist((NpcSignJump1)_sign, 1);
                break;
            case TYPE_OBSTACLE_SIGN.jump2:
                ProcSignMoving_JumpDist((NpcSignJump2)_sign, 2);
                break;
            case TYPE_OBSTACLE_SIGN.jump3:
                ProcSignMoving_JumpDist((NpcSignJump3)_sign, 3);
                break;
            case TYPE_OBSTACLE_SIGN.jumpTo:
                ProcSignMoving_JumpTo((NpcSignJumpTrans)_sign);
                break;
            case TYPE_OBSTACLE_SIGN.jumpToRand:
                ProcSignMoving_JumpToRand((NpcSignJumpTransRand)_sign);
                break;
            case TYPE_OBSTACLE_SIGN.pause:
                ProcSignMoving_Pause((NpcSignPause)_sign);
                break;
        }
    }

    /// <summary>
    /// A U-turn sign acts only on a mover heading opposite the sign's direction index, that is
    /// current = (sign + 2) mod 4. Example: a sign with index 0 turns only movers with index 2.
    /// </summary>
    void ProcSignMoving_TurnBack(NpcSignBase _sign)
    {
        Transform t = _sign.transform;
        int signDirIdx = t.rotation.ToDirIndex();
        int currDirIdx = movingSignParam.currDirIdx;

        switch (signDirIdx)
        {
            case 0:
                if (currDirIdx == 2)
                {
                    ProcSignMoving_Turn(t, 2);
                }
                break;
            case 1:
                if (currDirIdx == 3)
                {
                    ProcSignMoving_Turn(t, 2);
                }
                break;
            case 2:
                if (currDirIdx == 0)
                {
                    ProcSignMoving_Turn(t, 2);
                }
                break;
            case 3:
                if (currDirIdx == 1)
                {
                    ProcSignMoving_Turn(t, 2);
                }
                break;
        }
    }

    /// <summary>
    /// Acts only when current = (sign + 1) mod 4, for example sign index 0 with a mover at index 1,
    /// and then turns by −1.
    /// </summary>
    void ProcSignMoving_TurnLeft(NpcSignBase _sign)
    {
        Transform t = _sign.transform;
        int signDirIdx = t.rotation.ToDirIndex();
        int currDirIdx = movingSignParam.currDirIdx;

        switch (signDirIdx)
        {
            case 0:
                if (currDirIdx == 1)
                {
                    ProcSignMoving_Turn(t, -1);
                }
                break;
            case 1:
                if (currDirIdx == 2)
                {
                    ProcSignMoving_Turn(t, -1);
                }
                break;
            case 2:
                if (currDirIdx == 3)
                {
                    ProcSignMoving_Turn(t, -1);
                }
                break;
            case 3:
                if (currDirIdx == 0)
                {
                    ProcSignMoving_Turn(t, -1);
                }
                break;
        }
    }

    /// <summary>
    /// Acts only when current = (sign + 3) mod 4, for example sign index 0 with a mover at index 3,
    /// and then turns by +1.
    /// </summary>
    void ProcSignMoving_TurnRight(NpcSignBase _sign)
    {
        Transform t = _sign.transform;
        int signDirIdx = t.rotation.ToDirIndex();
        int currDirIdx = movingSignParam.currDirIdx;

        switch (signDirIdx)
        {
            case 0:
                if (currDirIdx == 3)
                {
                    ProcSignMoving_Turn(t, 1);
                }
                break;
            case 1:
                if (currDirIdx == 0)
                {
                    ProcSignMoving_Turn(t, 1);
                }
                break;
            case 2:
                if (currDirIdx == 1)
                {
                    ProcSignMoving_Turn(t, 1);
                }
                break;
            case 3:
                if (currDirIdx == 2)
                {
                    ProcSignMoving_Turn(t, 1);
                }
                break;
        }
    }

    /// <summary>
    /// Each open exit of the crossing maps to a turn relative to the current heading: 0 keeps
    /// straight, ±1 turns sideways and 2 reverses. One of the open exits is picked at random.
    /// </summary>
    void ProcSignMoving_TurnCross(NpcSignTurnCross _sign)
    {
        List<int> turns = new List<int>();

        switch (movingSignParam.currDirIdx)
        {
            case 0:
                if (_sign.xPlus)
                {
                    turns.Add(-1);
                }

                if (_sign.xMinus)
                {
                    turns.Add(1);
                }

                if (_sign.zPlus)
                {
                    turns.Add(2);
                }

                if (_sign.zMinus)
                {
                    turns.Add(0);
                }
                break;
            case 1:
                if (_sign.xPlus)
                {
                    turns.Add(2);
                }

                if (_sign.xMinus)
                {
                    turns.Add(0);
                }

                if (_sign.zPlus)
                {
                    turns.Add(1);
                }

                if (_sign.zMinus)
                {
                    turns.Add(-1);
                }
                break;
            case 2:
                if (_sign.xPlus)
                {
                    turns.Add(1);
                }

                if (_sign.xMinus)
                {
                    turns.Add(-1);
                }

                if (_sign.zPlus)
                {
                    turns.Add(0);
                }

                if (_sign.zMinus)
                {
                    turns.Add(2);
                }
                break;
            case 3:
                if (_sign.xPlus)
                {
                    turns.Add(0);
                }

                if (_sign.xMinus)
                {
                    turns.Add(2);
                }

                if (_sign.zPlus)
                {
                    turns.Add(-1);
                }

                if (_sign.zMinus)
                {
                    turns.Add(1);
                }
                break;
        }

        int[] randoms = turns.ToArray();
        // With int arguments Random.Range excludes its maximum, so the index stays within the
        // array and RoundToInt changes nothing.
        int turn = (randoms.Length == 1) ? randoms[0] : randoms[Mathf.RoundToInt(UnityEngine.Random.Range(0, randoms.Length))];
        // Picking 0 means carrying straight on, so no turn is started.
        if (turn != 0)
        {
            ProcSignMoving_Turn(_sign.transform, turn);
        }
    }

    /// <summary>
    /// Plans a turn at the sign: a distance-based delay before turning, the new direction and
    /// rotation targets, and a point to snap to afterwards.
    /// </summary>
    void ProcSignMoving_Turn(Transform _tf, int _turn)
    {
        movingSignParam.turnStarted = true;

        // A point left over from the previous turn is applied first, so a turn that was not
        // finished still ends on its line.
        if (movingSignParam.turnPosTo != Vector3.zero)
        {
            if (movingSignParam.useX)
            {
                compTransform.SetPositionX(movingSignParam.turnPosTo.x);
            }
            else
            {
                compTransform.SetPositionZ(movingSignParam.turnPosTo.z);
            }
        }

        // Any value other than ±1 is treated as a U-turn.
        if (_turn != 1 && _turn != -1)
        {
            _turn = 2;
        }

        // A side turn takes 0.2 seconds and a U-turn 0.36 seconds.
        movingSignParam.turnDuration = 0.2f;
        if (_turn == 2)
        {
            movingSignParam.turnDuration *= 1.8f;
        }
        movingSignParam.turnElapsedTime = 0f;
        movingSignParam.turnState = 1;

        // For side turns, the mover's sideways offset from the sign becomes extra distance before
        // turning, so an off-centre mover turns at its own corner.
        Vector3 turnPos = _tf.position;
        if (movingSignParam.useX)
        {
            if (_turn != 2)
            {
                turnPos.z += (turnPos.x - compTransform.position.x) * _turn;
            }
            // 상하, 좌우 치우침 방지
            turnPos.x = compTransform.position.x;
        }
        else
        {
            if (_turn != 2)
            {
                turnPos.x -= (turnPos.z - compTransform.position.z) * _turn;
            }
            // 상하, 좌우 치우침 방지
            turnPos.z = compTransform.position.z;
        }

        // Delay before turning is distance over current speed. Example: 3 units at speed 1.5 gives
        // 2 seconds on the old heading.
        float dist = Vector3.Distance(compTransform.position, turnPos);
        movingSignParam.turnDelayDuration = dist / movingSignParam.speed;

        // The old direction is kept for phase 1, because SetDirection switches the current
        // direction straight away.
        movingSignParam.turnDirOld = movingSignParam.currDir;
        movingSignParam.SetDirection(MathUtil.AddDirectionIndex(movingSignParam.currDirIdx, _turn));

        Vector3 up = Vector3.up * movingSignParam.currDirY;
        movingSignParam.turnRotTo = Quaternion.Euler(up.x, up.y, up.z);
        movingSignParam.turnRotFrom = compTransform.rotation;

        // U-turns store zero, so no snap point is left for them.
        movingSignParam.turnPosTo = (_turn == 2) ? Vector3.zero : turnPos;
    }

    /// <summary>
    /// Jumps only when the sign faces the mover's own direction. It lands dist + 1 units beyond the
    /// sign and keeps the sign's rotation.
    /// </summary>
    void ProcSignMoving_JumpDist(NpcSignBase _sign, int _dist)
    {
        Transform t = _sign.transform;
        int signDirIdx = t.rotation.ToDirIndex();
        int currDirIdx = movingSignParam.currDirIdx;
        if (Mathf.Abs(signDirIdx - currDirIdx) != 0)
        {
            return;
        }

        Quaternion jumpRot = t.rotation;
        Vector3 jumpPos = t.position;
        // Example: a jump2 sign at (0,0,10) with the mover at index 0 lands at (0,0,7).
        switch (movingSignParam.currDirIdx)
        {
            case 0:
                jumpPos.z -= (_dist + 1);
                break;
            case 1:
                jumpPos.x -= (_dist + 1);
                break;
            case 2:
                jumpPos.z += (_dist + 1);
                break;
            case 3:
                jumpPos.x += (_dist + 1);
                break;
        }
        ProcSignMoving_Jump(t, jumpPos, jumpRot);
    }

    /// <summary>
    /// Does nothing when no jump target is set. Otherwise it lands on the target's position and
    /// rotation.
    /// </summary>
    void ProcSignMoving_JumpTo(NpcSignJumpTrans _sign)
    {
        if (_sign.jumpTo == null)
        {
            return;
        }

        Transform t = _sign.jumpTo.transform;
        ProcSignMoving_Jump(_sign.transform, t.position, t.rotation);
    }

    void ProcSignMoving_JumpToRand(NpcSignJumpTransRand _sign)
    {
        if (_sign.jumpTo.IsNullOrEmpty())
        {
            return;
        }

        // With int arguments Random.Range excludes the maximum, so any entry of jumpTo can be
        // picked and the index stays in range.
        Transform t = (_sign.jumpTo.Length == 1) ? _sign.jumpTo[0].transform : _sign.jumpTo[Mathf.RoundToInt(UnityEngine.Random.Range(0, _sign.jumpTo.Length))].transform;
        ProcSignMoving_Jump(_sign.transform, t.position, t.rotation);
    }

    /// <summary>
    /// The arc starts at the sign, not at the mover: phase 1 covers the distance to the sign at the
    /// current speed.
    /// </summary>
    void ProcSignMoving_Jump(Transform _tf, Vector3 _pos, Quaternion _rot)
    {
        movingSignParam.jumped = true;

        float _dist = Vector3.Distance(compTransform.position, _tf.position);
        movingSignParam.jumpDelayDuration = _dist / movingSignParam.speed;
        movingSignParam.jumpElapsedTime = 0f;
        movingSignParam.jumpState = 1;

        float dist = Vector3.Distance(compTransform.position, _pos);
        // Speed is clamped to at least 1.6 so slow movers still jump quickly. Example: 4 units at
        // speed 1 give 4 / 1.6 × 0.45 = 1.125 seconds.
        movingSignParam.jumpDuration = (dist / Mathf.Clamp(movingSignParam.speed, 1.6f, 100f)) * 0.45f;

        movingSignParam.jumpRotFrom = compTransform.rotation;
        movingSignParam.jumpPosFrom = _tf.position;
        movingSignParam.jumpPosTo = _pos;
        movingSignParam.jumpRotTo = _rot;
        // The arc's control point is the midpoint raised by 1.1 units.
        movingSignParam.jumpPosTop = movingSignParam.jumpPosFrom + (movingSignParam.jumpPosTo - movingSignParam.jumpPosFrom) / 2f;
        movingSignParam.jumpPosTop.y += 1.1f;
    }

    /// <summary>
    /// Acts only on movers heading the sign's way, and then only by chance. It plans a walk to a
    /// wait point followed by a stand of waitTime seconds.
    /// </summary>
    void ProcSignMoving_Pause(NpcSignPause _sign)
    {
        int signDirIdx = _sign.transform.rotation.ToDirIndex();
        int currDirIdx = movingSignParam.currDirIdx;

        if (signDirIdx != currDirIdx)
        {
            return;
        }

        // A pause needs useRandom to be set; with randomP 0.3 it happens when the roll exceeds
        // 0.3, about 70% of the time.
        bool applyPause = _sign.useRandom && UnityEngine.Random.Range(0f, 1f) > _sign.randomP;
        if (applyPause)
        {
            movingSignParam.paused = true;
            movingSignParam.pauseDuration = _sign.waitTime;
            movingSignParam.pauseElapsedTime = 0f;
            movingSignParam.pauseState = 1;

            // A random offset needs both useRandomPosition and a non-zero radius.
            bool moveRandom = _sign.radius == 0f ? false : _sign.useRandomPosition;

            Vector3 waitPos = _sign.transform.position;

            // Half the radius is the offset. Example: radius 2 without random position gives 1
            // unit, on a side chosen by the current direction index.
            float radius = (moveRandom ? UnityEngine.Random.Range(0f, _sign.radius) : _sign.radius) * 0.5f;
            if (movingSignParam.useX)
            {
                waitPos.x = compTransform.position.x;
                waitPos.z += (movingSignParam.currDirIdx == 2 ? radius : -radius);
            }
            else
            {
                waitPos.z = compTransform.position.z;
                waitPos.x += (movingSignParam.currDirIdx == 3 ? radius : -radius);
            }

            float dist = Vector3.Distance(compTransform.position, waitPos);
            // Walking time to the wait point is distance over current speed, which sets how long
            // phase 1 keeps moving.
            movingSignParam.pauseDelayDuration = dist / movingSignParam.speed;
        }
    }
    #endregion

    #region Straight
    ObstacleMovingStraightParam movingStraightParam;

    void InitMoving_Straight()
    {
        movingStraightParam = new ObstacleMovingStraightParam(movingStartSpeed, movingAcc, movingMaxSpeed, groundFriction);
    }

    void LazyStartMoving_Straight()
    {
        if (movingStraightParam.started)
        {
            return;
        }

        movingStraightParam.started = true;
        // The direction is fixed from the rotation when movement starts, and no turn is applied
        // afterwards.
        movingStraightParam.dir = Constants.DIRECTIONS[transform.rotation.ToDirIndex()];
    }

    void UpdateMoving_Straight()
    {
        if (!movingStraightParam.started)
        {
            return;
        }

        // Speed rises each frame up to maxSpeed, and the mover travels along the fixed direction.
        compTransform.position += movingStraightParam.CalcVelocity() * Game.deltaTime;
    }
    #endregion

    #region Target
    ObstacleMovingTargetParam movingTargetParam;

    Transform targetTransform;

    /// <summary>
    /// Slerp factor per second. At 60 fps, 5 gives about 0.083 of the remaining rotation per frame.
    /// </summary>
    public float targetTurnSpeed = 5f;
    void InitMoving_Target()
    {
        movingTargetParam = new ObstacleMovingTargetParam(movingStartSpeed, movingAcc, movingMaxSpeed, groundFriction);
    }

    /// <summary>
    /// Resolves the car's transform as the target once. Only the actor follow type sets it, so
    /// other types leave movement idle.
    /// </summary>
    void LazyStartMoving_Target()
    {
        if (movingTargetParam.started)
        {
            return;
        }

        movingTargetParam.started = true;

        switch (followType)
        {
            case TYPE_OBSTACLE_FOLLOW.actor:
                if (FindGameControl() != null)
                {
                    targetTransform = ctlGame.ctlCar.compTransform;
                }
                break;
        }
    }

    void UpdateMoving_Target()
    {
        if (!movingTargetParam.started)
        {
            return;
        }

        if (targetTransform == null)
        {
            return;
        }

        movingTargetParam.CalcSpeed();

        var targetRotation = Quaternion.LookRotation(targetTransform.position - compTransform.position);
        // The look rotation gets 180 degrees added to yaw and its pitch negated, so the model's
        // back faces the target. Moving along −forward on the next line then carries it toward the
        // target.
        compTransform.rotation = Quaternion.Slerp(compTransform.rotation, Quaternion.Euler(-targetRotation.eulerAngles.x, targetRotation.eulerAngles.y + 180, targetRotation.eulerAngles.z), targetTurnSpeed * Game.deltaTime);

        compTransform.position += (-compTransform.forward) * movingTargetParam.speed * Game.deltaTime;
    }
    #endregion

    #region PopOut
    /// <summary>
    /// The first call snapshots the configured values and registers as a track target. Each later
    /// call resets a recycled obstacle to that snapshot so it can be hit again.
    /// </summary>
    public void UsePool()
    {
        usePool = true;

        if (so == null)
        {
            so = new SerializedObstacle();
            so.health = health;
            so.movingAutoStart = movingAutoStart;
            so.blinkCount = blinkCount;
            so.localScale = compTransform.localScale;

            AddObsTarget();
        }
        else
        {
            // Clears per-life state. Auto-destroy timing starts again from zero.
            crashed = false;
            triggerEntered = false;
            autoDestroyTime = 0f;
            health = so.health;
            movingAutoStart = so.movingAutoStart;

            // RestoreCrash must run before RegistCrashMethods. After a press, the bound delegates
            // are the press variants, and only they know how to undo the press; registration then
            // rebinds the configured crash type.
            RestoreCrash();
            RegistCrashMethods();

            if (!behaviours.IsNullOrEmpty())
            {
                for (int i = 0; i < behaviours.Length; i++)
                {
                    if (behaviours[i].active)
                    {
                        // Only active behaviours are reset.
                        behaviours[i].Reset();
                    }
                }
            }

            if (hitAnimation != null)
            {
                hitAnimation.Stop(false);
            }

            if (idleAnimation != null)
            {
                if (string.IsNullOrEmpty(idleAnimationName))
                {
                    idleAnimation.Play();
                }
                else
                {
                    idleAnimation.Play(idleAnimationName);
                }
            }

            // A moving obstacle re-inits its mode, which keeps the collider off until it is
            // started again. A static one is hittable at once.
            if (isMoveable)
            {
                InitMoving();
                AddObsTarget();
            }
            else
            {
                compCollider.enabled = true;
            }
        }
    }

    /// <summary>
    /// Ties the obstacle to its spawner so DestroyAll can release a spawn slot.
    /// </summary>
    public void SetProjectileParent(IProjectileParent _projectileParent)
    {
        this.projectileParent = _projectileParent;
    }

    /// <summary>
    /// Reverts blink materials before the object goes back to the pool.
    /// </summary>
    void Recycle_Internal()
    {
        if (model != null)
        {
            SingletonMB<MaterialColorManager>.instance.RevertMaterial(model);
        }
        gameObject.Recycle();
    }
    #endregion

    #region AutoActive
    /// <summary>
    /// Handle of the running reactivation coroutine, kept so StopActiveAfterSecond can cancel it.
    /// It is null when nothing is pending.
    /// </summary>
    IEnumerator activeAfterSecondCoroutine;

    /// <summary>
    /// Each call replaces the stored handle with a new coroutine.
    /// </summary>
    void StartActiveAfterSecond()
    {
        activeAfterSecondCoroutine = StartActiveAfterSecond_Internal();
        StartCoroutine(activeAfterSecondCoroutine);
    }

    void StopActiveAfterSecond()
    {
        if (activeAfterSecondCoroutine != null)
        {
            StopCoroutine(activeAfterSecondCoroutine);
        }
        activeAfterSecondCoroutine = null;
    }

    /// <summary>
    /// The collider goes off at once and comes back after autoActiveTime, followed by the idle
    /// animation.
    /// </summary>
    IEnumerator StartActiveAfterSecond_Internal()
    {
        compCollider.enabled = false;

        yield return new WELVANIXWaitForSeconds(autoActiveTime);

        compCollider.enabled = true;
        activeAfterSecondCoroutine = null;

        if (idleAnimation != null)
        {
            if (string.IsNullOrEmpty(idleAnimationName))
            {
                idleAnimation.Play();
            }
            else
            {
                idleAnimation.Play(idleAnimationName);
            }
        }
    }
    #endregion

    #region Trigger
    /// <summary>
    /// Start-trigger hook, which begins movement.
    /// </summary>
    public void OnSignTriggerStart()
    {
        LazyStart();
    }

    public void OnSignTriggerToggle(bool _isOn)
    {

    }

    /// <summary>
    /// Bullets are handled first and the car after them; anything else is ignored. For the car, the
    /// order is momentary shield, then ignore setting, then press, then a normal collision.
    /// </summary>
    private void OnTriggerEnter(Collider _collider)
    {
        BulletControlBase ctlBullet = SingletonMB2<IdentityQuery>.instance.GetBullet(_collider);
        if (ctlBullet != null)
        {
            // Only bullet targets react: the bullet is destroyed and the obstacle takes one damage
            // on the car's behalf. A bullet hitting a non-target obstacle is ignored and not
            // destroyed.
            if (isBulletTarget)
            {
                SetObjectId();
                G.ED.DispatchEvent<EHitObstacleEvent>(EventCreator.ExplosionObstacleEvent(this.pos, this.gid, this.tid));
                ctlBullet.DestroyAll();

                if (FindGameControl() != null)
                {
                    this.ProcHit(ctlGame.ctlCar, 1);
                }
            }

            return;
        }

        if (SingletonMB2<IdentityQuery>.instance.IsCarActor(_collider) == false)
        {
            return;
        }

        CarActor ctlCar = SingletonMB2<IdentityQuery>.instance.GetCarActor();

        // A car with cancelUpdate set produces no contact at all.
        if (ctlCar.cancelUpdate)
        {
            return;
        }

        // A momentary shield makes the car pass without effects or damage; a follower only goes
        // into its wait.
        if (ctlCar.ctlParam.status.isMomentaryShield)
        {
            OnHitActor();
            return;
        }

        // Ignoring runs the behaviours' ignore path without damaging the obstacle.
        if (ctlCar.ctlParam.setting.IsPossibleIgnoreObstacle(gid, tid))
        {
            ProcTriggerIgnore(ctlCar);
            G.ED.DispatchEvent<EHitObstacleEvent>(EventCreator.IgnoreObstacleEvent(ctlCar.pos, gid, tid));
        }
        else
        {
            Vector3 otherPos = base.gameObject.transform.position;

            // Seconds since the last press. Because ProcHitPress stamps this time, a car bouncing
            // off one pressable obstacle can press another within 0.2 seconds even while it is
            // rising.
            float deltaPressTime = Time.realtimeSinceStartup - ctlCar.ctlParam.jump.pressTime;
            if (pressable)
            {
                // The car counts as on top only when it is more than 0.001 above the obstacle's
                // pivot.
                if (ctlCar.pos.y > otherPos.y + 0.001f)
                {
                    if (ctlCar.ctlParam.jump.downSpeed < 0f || deltaPressTime < 0.2f)
                    {
                        // A grounded car gets its jump count reset to 0.
                        if (ctlCar.isGrounded)
                        {
                            ctlCar.ctlParam.jump.count = 0;
                        }

                        SetObjectId();

                        // Swaps the crash delegates to the press variants for this life. Pooled
                        // reuse restores them through RestoreCrash and RegistCrashMethods.
                        PrepareCrash = PrepareCrash_Press;
                        RestoreCrash = RestoreCrash_Press;
                        ProcCrash = ProcCrash_Press;
                        ProcHitPress(ctlCar);
                        return;
                    }
                }
            }

            // Set before ProcTriggerEnter, which may clear it again when no stay behaviour is
            // active.
            triggerEntered = true;
            ProcTriggerEnter(ctlCar);
            ProcHit(ctlCar, 1);
        }
    }

    /// <summary>
    /// Stay callbacks reach the behaviours only while the enter path left triggerEntered set.
    /// </summary>
    private void OnTriggerStay(Collider _collider)
    {
        if (!triggerEntered)
        {
            return;
        }

        if (SingletonMB2<IdentityQuery>.instance.IsCarActor(_collider) == false)
        {
            return;
        }

        CarActor ctlCar = SingletonMB2<IdentityQuery>.instance.GetCarActor();
        if (ctlCar.cancelUpdate)
        {
            return;
        }

        ProcTriggerStay(ctlCar);
    }

    /// <summary>
    /// Clears the flag before the behaviours' exit hooks run, so one contact produces one exit.
    /// </summary>
    private void OnTriggerExit(Collider _collider)
    {
        if (!triggerEntered)
        {
            return;
        }

        if (SingletonMB2<IdentityQuery>.instance.IsCarActor(_collider) == false)
        {
            return;
        }

        CarActor ctlCar = SingletonMB2<IdentityQuery>.instance.GetCarActor();

        triggerEntered = false;
        ProcTriggerExit(ctlCar);
    }
    #endregion
}
