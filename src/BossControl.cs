/*
 * Runs a boss as a small state machine in which the current per-frame behaviour is a delegate that
 * Update calls. StartIntro plays the intro clip, sets isEntered when it ends and then holds a
 * looping pose. LazyStart reads the spawn targets and begins the ready/attack cycle: a random
 * delay counts down, then one volley of projectile obstacles is spawned and the cycle restarts.
 * OnCrash passes damage to the owned Obstacle, dispatches an explosion event and plays the crash
 * clip, which either returns to ready or freezes once health reaches zero. spawnCount is raised by
 * every spawn and can be lowered through the public DecrSpawnCount, and it caps volleys at
 * projectileLimit.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;

public class BossControl : MonoBehaviour, IProjectileParent
{
    private enum BossActionState
    {
        enter,
        idle,
        ready,
        attack,
        crash,
    }

    public enum TypeBossAttack
    {
        pivotToTarget,
        pivot,
        target
    }

    public bool isEntered { get; private set; }
    /// <summary>
    /// Health as a fraction clamped to 0..1, for example 30 of 120 gives 0.25; healthTotal is
    /// captured once in Awake.
    /// </summary>
    public float hp { get { return Mathf.Clamp01((float)obstacle.health / healthTotal); } }
    public int health { get { return obstacle.health; } }
    /// <summary>
    /// Adds the collider's local center and radius straight to obstacle.pos, without the
    /// transform's rotation or scale.
    /// </summary>
    public Vector3 top { get { var coll = obstacle.GetComponent<SphereCollider>(); return obstacle.pos + coll.center + Vector3.up * coll.radius; } }

    public WELVANIXAnimation      anim;
    public GameObject        attackEffect;
    public GameObject        projectile;
    public Transform         pivot;
    public AudioSource       sfxCrash;
    public AudioSource       sfxDead;
    public Transform         posForFinalClearAct;

    public float             attackDelayMin = 3f;
    public float             attackDelayMax = 5f;
    public float             spawnDelayMax = 0.2f;
    public int               attackCount = 1;
    public TypeBossAttack    attackType = TypeBossAttack.pivot;
    public float             throwSpeed = 2.7f;
    public int               projectileLimit = 20;

    private Obstacle         obstacle;
    private float            healthTotal;
    private Transform[]      targets;

    /// <summary>
    /// Per-state tick; null in the enter, idle and crash states, so nothing runs per frame there.
    /// </summary>
    private Action           Update_Internal;

    private float attackDelay;
    private float spawnDelay;
    private bool  usePool;
    private int   spawnCount;

    /// <summary>
    /// Used after a pivotToTarget projectile lands: blinking starts 1 s later and the minion
    /// activates at 2 s.
    /// </summary>
    private readonly float MINION_BLINK_DELAY  = 1.00f;
    private readonly float MINION_ACTIVE_DELAY = 2.00f;

    private BrightnessChanger brightnessChanger;
    private WhiteColorChanger whiteColorChanger;

    private void Awake()
    {
        obstacle = GetComponent<Obstacle>();
        if (obstacle == null)
            obstacle = GetComponentsInChildren<Obstacle>()[0];

        brightnessChanger = gameObject.AddComponent<BrightnessChanger>();
        brightnessChanger.Init(gameObject);

        whiteColorChanger = gameObject.AddComponent<WhiteColorChanger>();

        // Stored as float so hp divides without integer truncation.
        healthTotal = obstacle.health * 1f;

        isEntered = false;
    }

    public void LazyStart()
    {
        // Must run before any attack, because Start_Attack shuffles targets and the target-based
        // modes index into it.
        targets = GetComponent<ObstacleSpawnTargets>().targets;
        ChangeState(BossActionState.ready);
    }

    public void InitPool(GameObject _projectile)
    {
        projectile = _projectile;
        // Makes CreateObstacle spawn from the pool instead of instantiating.
        usePool = true;
    }

    public void StartIntro()
    {
        ChangeState(BossActionState.enter);
    }

    public void RotateTo(Vector3 _pos)
    {
        var euler = obstacle.transform.eulerAngles;
        var rot = Quaternion.LookRotation(_pos - obstacle.transform.position);
        // Keeps the current x and z angles and changes only the yaw, so the boss turns
        // horizontally to face _pos.
        obstacle.transform.rotation = Quaternion.Euler(euler.x, rot.eulerAngles.y, euler.z);
    }

    public Vector3 GetPosForFinalClearAct()
    {
        return posForFinalClearAct.position;
    }

    public void SetBrightness(float _fromRate, float _toRate, float _duration, iTween.EaseType _easeType, Action _onEnd)
    {
        brightnessChanger.Apply(_fromRate, _toRate, _duration, _easeType, false, _onEnd);
    }

    public void SetWhite()
    {
        whiteColorChanger.PlayDirectly();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnCrash(CarActor _ctlCar, int _damage)
    {
        obstacle.ProcHit(_ctlCar, _damage);

        G.ED.DispatchEvent (EventCreator.ExplosionObstacleEvent (obstacle.pos + Vector3.up * 2.0f, obstacle.gid, obstacle.tid));

        // The crash state clears Update_Internal, so a pending ready countdown or volley is
        // cancelled.
        ChangeState(BossActionState.crash);

        // The death sound needs health exactly zero; any other value plays the crash sound if one
        // is assigned.
        if (0 == obstacle.health && null != sfxDead)
            sfxDead.Play();
        else if (null != sfxCrash)
            sfxCrash.Play();

        // IsDead uses health <= 0, so this event also fires when health goes below zero.
        if (IsDead())
        {
            G.DispatchEvent(EventCreator.CrashFinishAttackToBoss());
        }
    }

    private void Update()
    {
        if (Update_Internal != null)
            Update_Internal();
    }

    private bool IsDead()
    {
        return (health <= 0);
    }

    #region state

    private void ChangeState(BossActionState _state)
    {
        switch (_state)
        {
            case BossActionState.enter:  Start_Enter();  break;
            case BossActionState.idle:   Start_Idle();   break;
            case BossActionState.ready:  Start_Ready();  break;
            case BossActionState.attack: Start_Attack(); break;
            case BossActionState.crash:  Start_Crash();  break;
        }
    }

    private void Start_Enter()
    {
        // Pause-free is on only for the intro; Start_Idle turns it back off.
        anim.SetPauseFree(true);

        Update_Internal = null;

        anim.Stop();
        anim.SetSpeed(1f);
        anim.Play("Intro");
        anim.SetEndCallback(OnEndAnimation_Enter);
    }

    private void OnEndAnimation_Enter()
    {
        isEntered = true;

        ChangeState(BossActionState.idle);
    }

    /// <summary>
    /// Idle plays the "Ready" clip with no tick and no end callback, so the boss stays here until
    /// LazyStart or OnCrash changes state.
    /// </summary>
    private void Start_Idle()
    {
        anim.SetPauseFree(false);

        Update_Internal = null;

        anim.Play("Ready");
        anim.SetEndCallback(null);
    }

    private void Start_Ready()
    {
        // Equal bounds skip the random roll; with 3 and 5 the delay is any value from 3 to 5
        // seconds.
        attackDelay = (attackDelayMin != attackDelayMax) ? UnityEngine.Random.Range(attackDelayMin, attackDelayMax) : attackDelayMin;

        Update_Internal = Update_Ready;

        anim.Stop();
        anim.Play("Idle");
        anim.SetEndCallback (null);
    }

    private void Update_Ready()
    {
        attackDelay -= WELVANIXDeltaTimer.deltaTime;
        if (attackDelay > 0.0f)
            return;

        // At the limit, re-entering ready rolls a new delay, so the boss waits a full delay again
        // before checking.
        if (spawnCount >= projectileLimit)
        {
            ChangeState(BossActionState.ready);
            return;
        }

        ChangeState(BossActionState.attack);
    }

    private void Start_Attack()
    {
        // The first volley fires spawnDelayMax seconds after the attack starts.
        spawnDelay = spawnDelayMax;

        // Shuffling varies which targets the target-based modes use in each volley.
        ArrayExtensions.Shuffle(targets);

        Update_Internal = Update_Attack;

        anim.Stop();
        anim.Play("Action");
        // If the volley fires first, Start_Ready replaces this callback with null.
        anim.SetEndCallback(OnEndAnimation);
    }

    private void Update_Attack()
    {
        spawnDelay -= WELVANIXDeltaTimer.deltaTime;
        if (spawnDelay > 0.0f)
            return;

        // The limit is checked only before a volley, so a multi-spawn volley can exceed it: limit
        // 20, count 19 and attackCount 3 end at 22.
        if (spawnCount >= projectileLimit)
        {
            ChangeState(BossActionState.ready);
            return;
        }

        if (attackEffect != null)
            attackEffect.SetActive(true);

        // A positive attackCount is a fixed count; otherwise the count is random from 1 to
        // -attackCount, for example -3 gives Range(1, 4), so 1 to 3, and 0 gives 1.
        var spawnSize = ((attackCount > 0) ? attackCount : UnityEngine.Random.Range(1, 1-attackCount));
        for (var i = 0; i < spawnSize; ++i)
        {
            Transform trT = null;
            Vector3 spawnPos = Vector3.zero;
            Obstacle obs = null;
            switch (attackType)
            {
                case TypeBossAttack.pivotToTarget:
                    // Cycles through the shuffled targets; an empty targets array makes the modulo
                    // throw.
                    trT = targets[i % targets.Length];
                    spawnPos = trT.position;
                    // Jitters the landing point by up to 0.3 units on x and z.
                    spawnPos.x += UnityEngine.Random.Range(-0.3f, 0.3f);
                    spawnPos.z += UnityEngine.Random.Range(-0.3f, 0.3f);
                    obs = CreateObstacle(pivot.position, pivot.rotation);
                    // Shown grey while in flight; RevertMaterial restores it when the minion
                    // activates.
                    SingletonMB<MaterialColorManager>.instance.ChangeIntoGrey(obs.gameObject);

                    // moveTime is half the flight, so the whole flight takes distance /
                    // throwSpeed: 5.4 units at 2.7 gives moveTime 1 and a 2 s arc.
                    var moveTime = Vector3.Distance(pivot.position, spawnPos) * (1f / throwSpeed) * 0.5f;
                    // The apex is 2 units above the higher endpoint. Y rises with OutSine for the
                    // first half and falls with InSine for the second, while x and z move linearly
                    // over the whole flight. Three random spins each take a quarter, and the last
                    // quarter settles on the target's rotation.
                    var yy = Mathf.Max(pivot.position.y + 2f, spawnPos.y + 2f);
                    var _tr = obs.transform;
                    var _seq = DOTween.Sequence().SetLoops(1, LoopType.Restart)
                        .Insert(moveTime * 0.0f, _tr.DOMoveX(spawnPos.x, moveTime * 2f).SetEase(Ease.Linear))
                        .Insert(moveTime * 0.0f, _tr.DOMoveZ(spawnPos.z, moveTime * 2f).SetEase(Ease.Linear))
                        .Insert(moveTime * 0.0f, _tr.DOMoveY(yy, moveTime * 1f).SetEase(Ease.OutSine))
                        .Insert(moveTime * 1.0f, _tr.DOMoveY(spawnPos.y, moveTime * 1f).SetEase(Ease.InSine))
                        .Insert(moveTime * 0.0f, _tr.DORotate(UnityEngine.Random.rotation.eulerAngles, moveTime * 0.5f).SetEase(Ease.Linear))
                        .Insert(moveTime * 0.5f, _tr.DORotate(UnityEngine.Random.rotation.eulerAngles, moveTime * 0.5f).SetEase(Ease.Linear))
                        .Insert(moveTime * 1.0f, _tr.DORotate(UnityEngine.Random.rotation.eulerAngles, moveTime * 0.5f).SetEase(Ease.Linear))
                        .Insert(moveTime * 1.5f, _tr.DORotate(trT.eulerAngles, moveTime * 0.5f).SetEase(Ease.Linear));
                    // Runs when the flight sequence completes.
                    WELVANIXTween.Add(_seq, _tween =>
                    {
                        if (obs != null && obs.isMoveable)
                        {
                            // The minion's animation stays off through the blink delay and is
                            // re-enabled on activation.
                            obs.anim.enabled = false;
                            Coroutine _coroutineBlink = null;
                            StartCoroutine(DoAfterDelay(MINION_BLINK_DELAY, () =>
                            {
                                _coroutineBlink = StartCoroutine(ActBlink(obs.gameObject));
                            }));
                            StartCoroutine(DoAfterDelay(MINION_ACTIVE_DELAY, () =>
                            {                                
                                // Forcing the object active matters because blinking may have
                                // stopped while it was hidden.
                                StopCoroutine(_coroutineBlink);
                                obs.gameObject.SetActive(true);
                                obs.anim.enabled = true;
                                SingletonMB<MaterialColorManager>.instance.RevertMaterial(obs.gameObject);
                                obs.LazyStart();
                            }));
                        }
                    });                      
                    break;

                case TypeBossAttack.pivot:
                    // Spawns at the pivot and starts the minion at once, with no flight.
                    obs = CreateObstacle(pivot.position, pivot.rotation);
                    if (obs != null && obs.isMoveable)
                        obs.LazyStart();
                    break;

                case TypeBossAttack.target:
                    trT = targets[i % targets.Length];
                    spawnPos = trT.position;
                    spawnPos.x += UnityEngine.Random.Range(-0.3f, 0.3f);
                    spawnPos.z += UnityEngine.Random.Range(-0.3f, 0.3f);
                    // Appears directly at the jittered target point, with no flight.
                    obs = CreateObstacle(spawnPos, trT.rotation);
                    if (obs != null && obs.isMoveable)
                        obs.LazyStart();
                    break;
            }
        }

        // Each attack state fires exactly one volley before returning to ready.
        ChangeState(BossActionState.ready);
    }

    private void Start_Crash()
    {
        Update_Internal = null;

        anim.Stop();
        anim.Play("Crash");

        if (IsDead())
        {
            // When dead, the clip does not reset and no callback returns the boss to ready, so it
            // stays in the crash pose.
            anim.SetAutoResetState(false);
            anim.SetEndCallback(() =>
            {
                anim.Stop(); // 마지막 프레임에서 멈추도록
            });
        }
        else
        {
            anim.SetEndCallback(OnEndAnimation);
        }
    }

    private void OnEndAnimation()
    {
        ChangeState(BossActionState.ready);
    }
    #endregion

    #region projectile

    private Obstacle CreateObstacle(Vector3 _pos, Quaternion _rot)
    {
        // Counted before the object exists, so the limit checks include this spawn.
        IncrSpawnCount();

        Obstacle _obs = null;
        if (usePool)
        {
            _obs = projectile.Spawn (_pos, _rot).GetComponent<Obstacle>();
            _obs.UsePool();
        }
        else
        {
            _obs = ResourceAssetService.Instantiate(projectile).GetComponent<Obstacle>();
            _obs.transform.position = _pos;
            _obs.transform.rotation = _rot;
        }
        // The parent is set before InitMinion runs, on both the pool and instantiate paths.
        _obs.SetProjectileParent(this);
        _obs.InitMinion();

        return _obs;
    }

    public void IncrSpawnCount()
    {
        ++spawnCount;
    }

    public void DecrSpawnCount()
    {
        --spawnCount;
    }

    private IEnumerator ActBlink(GameObject _target)
    {
        var _enabled = true;
        // Loops until stopped; starting from true, the first toggle hides the target, then it
        // flips every 0.02 s.
        while (true)
        {
            _enabled = !_enabled;
            _target.SetActive(_enabled);
            yield return new WaitForSeconds(0.02f);
        }
    }

    private IEnumerator DoAfterDelay(float _delay, System.Action _do)
    {
        yield return new WaitForSeconds(_delay);
        _do();
    }
    #endregion
}
