/*
 * Drives one racing car: Awake gathers its components, builds the parameter and ability managers,
 * body animation, bounds, trail anchor and shadow projector, subscribes to obstacle and quality
 * events, and starts a status coroutine that idles until StartCheckStatus is called. Init must
 * follow, since ctlGame, the item action manager and the animation manager are only set there, and
 * StartRace sets isReady so cancelUpdate stops blocking updates. Subclasses drive each frame
 * through UpdateParams and UpdateMovement, which take speed and velocity from ctlParam, move the
 * CharacterController and feed its collision flags back into hitStatus for the next frame. Items,
 * jumps, alignment and game over go through ctlParam, the game's fx service and the global event
 * dispatcher.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class CarControl : MonoBehaviour
{
  // base
  [System.NonSerialized] public GameModeBase ctlGame; // 게임 매니저
  [System.NonSerialized] public bool isActor;
  [System.NonSerialized] public DUser userInfo; // user 정보
  [System.NonSerialized] public bool isLoaded;
  [System.NonSerialized] public ParamControl ctlParam; // 파라미터 매니저
  [System.NonSerialized] public AbilityManager mgrAbility; // 능력 매니저
  [System.NonSerialized] public ItemActionManager mgrAction;
  [System.NonSerialized] public AnimationManager mgrAnimation;
  [System.NonSerialized] public CharacterController ctlCharacter;
  [System.NonSerialized] public Transform compTransform;

  [System.NonSerialized] public Transform modelTransform;
  [System.NonSerialized] public WELVANIXAnimation modelAnim;
  [System.NonSerialized] public Transform bodyTransform;
  [System.NonSerialized] public CarBodyAnimation bodyAnim;

  [System.NonSerialized] public CarBounds bodyBounds; // body size
  [System.NonSerialized] public CarHitStatus hitStatus; // 충돌 상태
  [System.NonSerialized] public RoadPathChecker roadPathChecker; // road path 체크
  [System.NonSerialized] public GhostRecorder ghostRec;

  [System.NonSerialized] public CarHelper helper; // transform 관련
  [System.NonSerialized] public Transform trailBase;
  protected PetControl ctlPet; // 펫 컨트롤러

  // flags
  [System.NonSerialized] public bool isReady;
  [System.NonSerialized] public bool controlable;
  [System.NonSerialized] public bool isFinish; // 골인 여부
  [System.NonSerialized] public float lapTime; // 1바퀴 도는데 소요되는 시간 : 유령 만들기용
  [System.NonSerialized] public bool isDead;

  // pos & direction
  [System.NonSerialized] public Transform startTransform;
  [System.NonSerialized] public Transform lastTouchedSign;

  // gfx
  protected GameObject vfxSmoke;
  protected GameObject gfxBalloon; // 말풍선
  protected Sequence envTween;

  // private
  private Collider coll;
  /// <summary>
  /// Gate for CheckStatus_Coroutine; it stays false until StartCheckStatus sets it, and nothing
  /// here resets it.
  /// </summary>
  private bool startStatusChecker; // coroutine : 차량 st(status : ground, etc) 체크
  public SolvonorSfxRepository sfxRepository { get; private set; }
  /// <summary>
  /// Multiplier applied to move speed before it is handed to the body animation in UpdateParams.
  /// </summary>
  public float bodyAnimationSpeed = 1.0f;

  private Projector shadow;
  private readonly float SHADOW_SIZE_GIANT = 0.4f;
  /// <summary>
  /// Projector size captured at creation so SetShadowSize_Origin can restore it after the giant
  /// size.
  /// </summary>
  private float shadowSizeOrigin;
  protected bool isHideBalloon = true;
  /// <summary>
  /// Holds -1 until Init reads the stored quality setting, so SetShadowActive only hides the shadow
  /// for very low quality once Init or a quality event has run.
  /// </summary>
  protected float _gameQuality = -1;
  /// <summary>
  /// Last trail type started through AddGfxTrail, so the next item can remove it first and shield
  /// checks can tell whether a shield trail is showing.
  /// </summary>
  protected TYPE_ITEM gfxTrailType;


  // properties

  public Vector3 pos { get { return compTransform.position; } }

  // methods

  public Collider GetCollider()
  {
    return coll;
  }

  /// <summary>
  /// Must be called before UpdateMovement runs, because UpdateMovement calls roadPathChecker.Update
  /// every time.
  /// </summary>
  public void CreateRoadPathManager(string _roadPath)
  {
    roadPathChecker = new RoadPathChecker(this, _roadPath);
  }

  protected virtual void Awake()
  {
    compTransform = transform;
    coll = gameObject.GetComponent<Collider>();
    ctlCharacter = GetComponent<CharacterController>();
    ctlCharacter.Move(Vector3.one * Time.deltaTime); // solve first frame ground hit check error
    hitStatus = new CarHitStatus();
    helper = new CarHelper();
    
    ctlParam = new ParamControl(this);
    mgrAbility = new AbilityManager(this);

    // 모델 / 바디
    modelTransform = compTransform.Find("model").GetComponent<Transform>();
    modelAnim = modelTransform.GetComponent<WELVANIXAnimation>();

    bodyTransform = modelTransform.Find("body").GetComponent<Transform>();
    // The body animation component is added at runtime rather than looked up, so it exists even
    // when the prefab lacks one.
    bodyAnim = gameObject.AddComponent<CarBodyAnimation>();
    bodyAnim.Init(bodyTransform);
    bodyBounds = new CarBounds(compTransform, modelTransform);

    // Needs bodyBounds from the line above to place the trail anchor, so these two steps keep this
    // order.
    trailBase = helper.CreateTrailBase(compTransform, bodyBounds);
    sfxRepository = gameObject.GetComponent<SolvonorSfxRepository>();

    var listener = gameObject.GetComponentInChildren<CarAnimationEventListener>();
    if (listener != null)
    {
      listener.Init(this);
    }

    // events
    G.ED.AddEventListener<EHitObstacleEvent>(SolvonorEventType.HIT_OBSTACLE, OnEvent_HitObstacle);
    G.ED.AddEventListener<EHitObstacleEvent>(SolvonorEventType.CRASH_OBSTACLE, OnEvent_CrashObstacle);
    G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_GAME_QUALITY, OnChangeGameQuality);

    // 체크 루틴 시작
    InitUnityShadowProjector();
    // The coroutine starts now but only polls its start flag until StartCheckStatus is called.
    StartCoroutine(CheckStatus_Coroutine());
  }


  protected void SetShadowActive(bool _active)
  {
    // At very low quality the shadow stays hidden whatever _active asks for.
    if (_gameQuality.IsSame(UserStorage.QUALITY_VERY_LOW))
      shadow.gameObject.SetActive(false);
    else
      shadow.gameObject.SetActive(_active);
  }

  private void InitUnityShadowProjector()
  {
    shadow = ResourceAssetService.CreateGameObject(transform, "Game/SolvonorShadowProjector").GetComponent<Projector>();
    shadow.transform.localPosition = Vector3.zero;
    shadow.transform.localScale = Vector3.one;
    shadowSizeOrigin = shadow.orthographicSize;
  }
  protected void SetShadowSize_Origin() { shadow.orthographicSize = shadowSizeOrigin; }
  protected void SetShadowSize_Giant() { shadow.orthographicSize = SHADOW_SIZE_GIANT; }


  public virtual void Init(GameModeBase _ctlGame, Transform _start, DUser _info)
  {
    ctlGame = _ctlGame;
    mgrAction = new ItemActionManager(ctlGame, this);
    mgrAnimation = new AnimationManager(ctlGame, this);

    startTransform = _start;
    compTransform.rotation = startTransform.rotation;
    compTransform.position = startTransform.position;

    userInfo = _info;
    // Quality is read once here; later changes arrive through OnChangeGameQuality.
    _gameQuality = UserStorage.Setting.gameQuality;

    SetShadowActive(true);
    // The smoke is created hidden and only shown when StartRace runs.
    CreateSmokeTrail();
    HideSmokeTrail();
  }


  public virtual void StartRace(string _roadPath, TYPE_GAME_MODE _gameMode)
  {
    // Setting isReady lets cancelUpdate return false, and clearing isDead lets a car that died
    // earlier race again.
    isReady = true;
    isDead = false;

    hitStatus.Reset();

    bodyAnim.Play(TYPE_CAR_BODY_BASE_ANIM.Run);
    ShowSmokeTrail();
  }

  public virtual void OnParamInit()
  {
  }


  public virtual void Show()
  {
    modelTransform.gameObject.SetActive(true);
    if (ctlPet != null) ctlPet.Show();
  }

  public virtual void Hide()
  {
    modelTransform.gameObject.SetActive(false);
    if (ctlPet != null) ctlPet.Hide();
  }

  public void ShowBalloon()
  {
    if (gfxBalloon == null) return;
    isHideBalloon = false;
    gfxBalloon.SetActive(true);
  }

  public void HideBalloon()
  {
    if (gfxBalloon == null) return;
    isHideBalloon = true;
    gfxBalloon.SetActive(false);
  }

  protected void CheckHideBalloon()
  {
    if (gfxBalloon == null) return;
    // The balloon hides itself as soon as the car no longer reports a forward hit.
    if (hitStatus.forwardHit == false && isHideBalloon == false) HideBalloon();
  }


  public bool cancelUpdate
  {
    get
    {
      // Updates are skipped while paused, before StartRace, after OnGameOver clears isReady, or
      // once the car is dead.
      if (Game.isPaused) return true;
      if (!isReady) return true;
      if (isDead) return true;
      return false;
    }
  }

  /// <summary>
  /// 파라미터 갱신
  /// </summary>
  protected void UpdateParams()
  {
    ctlParam.UpdateStatus();

    if (bodyAnim != null)
    {
      // For example a move speed of 10 with bodyAnimationSpeed 0.5 plays the body animation at
      // speed 5.
      bodyAnim.SetSpeed(ctlParam.move.speed * bodyAnimationSpeed);
    }
  }

  /// <summary>
  /// 이동 처리
  /// </summary>
  protected void UpdateMovement()
  {
    // Speed is recomputed on every call, even when movement is inactive and ProcMove is skipped.
    ctlParam.UpdateSpeed();

    // 이동
    if (ctlParam.move.active)
      ProcMove();

    // update road path
    roadPathChecker.Update(compTransform.position);
  }

  protected void ProcMove()
  {
    // 좌우 이동
    bool isTurning = ctlParam.turn.active;

    // velocity
    var velocity = Vector3.zero;
    // A stunned car gets zero velocity and skips rotation and alignment, but Move still runs below
    // so the collision flags are refreshed.
    if (ctlParam.status.isStun)
      velocity = Vector3.zero;
    else
    {
      // Velocity is based on the hit flags stored after the previous Move, so collisions affect
      // speed one frame later.
      velocity = ctlParam.CalcVelocity(hitStatus.forwardHit, hitStatus.groundHit);

      // rotation
      ctlParam.CalcRotation(compTransform, modelTransform, ctlParam.effect.hasTween);
      ctlParam.CalcAlign(compTransform);
    }

    ctlCharacter.Move(velocity * Game.deltaTime);
    // The flags from this Move are kept for the next CalcVelocity call and for CheckHideBalloon.
    hitStatus.forwardHit = (ctlCharacter.collisionFlags & CollisionFlags.Sides) != 0;
    hitStatus.groundHit = (ctlCharacter.collisionFlags & CollisionFlags.Below) != 0;

    // clamp position
    if (isTurning || ctlParam.effect.pushClampOffset != Vector3.zero)
    {
      // Only the lateral axis is clamped, and only while turning or being pushed; with limits -1
      // and 1 an x of 1.3 becomes 1 when the car moves along x.
      if (ctlParam.move.useX)
        compTransform.SetPositionX(Mathf.Clamp(compTransform.position.x, ctlParam.move.positionLimitX[0], ctlParam.move.positionLimitX[1]));
      else
        compTransform.SetPositionZ(Mathf.Clamp(compTransform.position.z, ctlParam.move.positionLimitZ[0], ctlParam.move.positionLimitZ[1]));
    }
  }

  public bool canRecordGhost
  {
    get { return isActor && ghostRec != null && ghostRec.isAvailable; }
  }

  public bool isGrounded
  {
    get { return ctlCharacter.isGrounded; }
  }

  public bool jumpAvailable
  {
    get
    {
      // Jumping needs control, no reverse, stun or teleport tween, energy above zero and a free
      // jump from ctlParam; the first failed check returns false.
      if (!controlable) return false;
      if (ctlParam.status.isReverse) return false; // 역주행
      if (ctlParam.status.isStun) return false; // 기절 : 스턴
      if (ctlParam.effect.hasTween) return false; // 텔레포트
      if (ctlParam.energy.remains <= 0) return false;
      if (!ctlParam.jump.available) return false; // jump 사용 가능 여부 : 이중 점프 가능

      return true;
    }
  }

  public bool feverAvailable
  {
    get
    {
      if (ctlParam.status.isReverse) return false; // 역주행
      if (ctlParam.status.isStun) return false; // 기절 : 스턴
      if (ctlParam.effect.hasTween) return false; // 텔레포트
      // Fever can only start on the ground, outside an active fever, teleport or jump, and when
      // ctlParam allows it.
      if (!ctlCharacter.isGrounded) return false; // 공중에서 피버 사용 불가
      if (ctlParam.fever.active) return false; // 피버
      if (ctlParam.teleport.active || ctlParam.jump.active) return false; // 텔포 중에는 사용 불가
      if (!ctlParam.fever.available) return false; // fever 사용 여부

      return true;
    }
  }

  public virtual bool HasSkill(int _idx)
  {
    return false;
  }

  public virtual float GetAbilityCooltime(int _idx)
  {
    return 0f;
  }

  public bool OnGrounded()
  {
    // When the controller is not grounded, a short downward ray just ahead of the car checks the
    // floor layer instead.
    if (ctlCharacter.isGrounded) return true;

    var offset = Vector3.zero;
    offset.y = 0.5f;

    switch (ctlParam.move.dirIdx)
    {
      // Direction index 0 moves the probe +z, 2 moves it -z, 1 +x and 3 -x; any other index leaves
      // it at the car's centre. At (2,0,5) with index 1 the probe origin is (2.22,0.5,5) before
      // the extra upward offset.
      case 0: offset.z = 0.22f; break;
      case 2: offset.z = -0.22f; break;
      case 1: offset.x = 0.22f; break;
      case 3: offset.x = -0.22f; break;
    }
    var orig = compTransform.position + offset;

    // groundcheck
    RaycastHit hit;
    if (Physics.Raycast(orig + Constants.VEC_UP_0d1, Vector3.down, out hit, 0.64f, Constants.LAYER_FLOOR))
    {
      if (hit.transform != null) return true;
    }

    return false;
  }

  public float CalcJumpHeight()
  {
    // Returns 0 when grounded or when no floor lies within 4.6 units below.
    if (ctlCharacter.isGrounded) return 0f;

    RaycastHit hit;
    if (Physics.Raycast(compTransform.position + Constants.VEC_UP_0d2, Vector3.down, out hit, 4.6f, Constants.LAYER_FLOOR))
    {
      if (hit.transform == null) return 0f;
    }
    else
    {
      return 0f;
    }

    // Height is measured to the hit floor object's transform position, not to the ray's hit point.
    return compTransform.position.y - hit.transform.position.y;
  }

  // 속도 증가(피버타임) GFX 효과 시작
  public void AddGfxTrail_Fever(float _timeLimit)
  {
    ctlGame.fx.AddTrail_Fever(trailBase, _timeLimit);
  }

  /// 달려간 자리에 따라 다니는거 (피버시)
  public void AddGfxTrail_FeverGhost(float _timeLimit)
  {
    ctlGame.fx.AddTrail_FeverGhost(trailBase, _timeLimit);
  }

  public void RemoveGfxTrail_FeverGhost()
  {
    ctlGame.fx.RemoveTrail_FeverGhost(trailBase);
  }

  // 거대화 GFX 효과 시작
  public void AddGfxTrail_Giant(float _timeLimit)
  {
    ctlGame.fx.AddTrail_Giant(trailBase, _timeLimit);
  }

  // 아이템 흭득
  public void AddGfxTrail(TYPE_ITEM _type, float _timeLimit)
  {
    // Only one item trail is tracked at a time, so the previous one is removed before the new type
    // is recorded.
    RemoveGfxTrail(gfxTrailType);
    gfxTrailType = _type;
    ctlGame.fx.AddTrail(_type, trailBase, _timeLimit);
  }

  public void RemoveGfxTrail(TYPE_ITEM _type)
  {
    ctlGame.fx.RemoveTrail(_type, trailBase);
    gfxTrailType = TYPE_ITEM.none;
  }

  public virtual void OnEnterSignStart(SignStart _sign)
  {
  }

  public virtual void OnExitSignStart(SignStart _sign)
  {
  }

  public virtual void OnEnterSignEnd(SignEnd _sign)
  {
  }

  public virtual void OnExitSignEnd(SignEnd _sign)
  {
  }

  public virtual void OnEnterSignCheck(SignCheck _sign)
  {
  }


  public void JumpSingle()
  {
    if (isDead) return;
    // ProcJump returning false means no jump happened, so no jump event is sent.
    if (ctlParam.ProcJump(false) == false) return;
    G.ED.DispatchEvent<EJumpEvent>(EventCreator.JumpEvent(compTransform.position, false));
  }

  public void JumpMulti()
  {
    if (isDead) return;
    if (ctlParam.ProcJump(true) == false) return;
    G.ED.DispatchEvent<EJumpEvent>(EventCreator.JumpEvent(compTransform.position, true));
  }

  public void JumpPress()
  {
    if (isDead) return;
    // Unlike the two jump methods above, the press always sends a jump event flagged as multi when
    // the car is alive, whatever ProcJumpPress does.
    ctlParam.ProcJumpPress();
    G.ED.DispatchEvent<EJumpEvent>(EventCreator.JumpEvent(compTransform.position, true));
  }


  public virtual void UseAbility()
  {
  }

  public float UseRandomItem()
  {
    // A preset randomItemResult in the settings overrides the random field item.
    var item = ctlParam.setting.randomItemResult != TYPE_ITEM.none ? ctlParam.setting.randomItemResult : Game.GetRandomFieldItem();
    return UseItem(item);
  }

  public float UseItem(TYPE_ITEM _type)
  {
    // A duration of 0 asks for defaults: fever uses the configured item time and maximum speed,
    // and the other timed items pass 0 to the action manager.
    return UseItem(_type, 0f, 0f);
  }

  public float UseItem(TYPE_ITEM _type, float _duration, float _param)
  {
    // The returned duration stays 0 for shields and for score, coin and battery pickups.
    float t = 0f;
    bool isHitEvent = true;

    switch (_type)
    {
      case TYPE_ITEM.fever:
        // An explicit duration is used together with _param; otherwise the time is taken from
        // itemTime indexed by the item's enum value.
        if (_duration > 0) t = ctlParam.fever.Use(_duration, _param);
        else t = ctlParam.fever.Use(ctlParam.setting.itemTime[(int)_type], ctlParam.setting.feverSpeedMax);
        break;


      case TYPE_ITEM.shield:
        // A shield that is already showing is used up before the new one is added, and score2x,
        // magnet and giant below also use up a shown shield.
        if (gfxTrailType == TYPE_ITEM.shield) DestroyShield();

        ctlParam.shield.Incr();

        // The shield trail gets a time of 0 because its length is not timed here.
        AddGfxTrail(TYPE_ITEM.shield, 0f);

        G.DispatchEvent<EParamEvent>(EventCreator.StartShield());
        break;

      case TYPE_ITEM.score2x:
        if (gfxTrailType == TYPE_ITEM.shield) DestroyShield();
        t = mgrAction.Create(_type, _duration);
        AddGfxTrail(_type, t);

        G.DispatchEvent<EParamEvent>(EventCreator.StartScore2x());
        break;

      case TYPE_ITEM.magnet:
        if (gfxTrailType == TYPE_ITEM.shield) DestroyShield();
        t = mgrAction.Create(_type, _duration);
        AddGfxTrail(_type, t);

        G.DispatchEvent<EParamEvent>(EventCreator.StartMagnet());
        break;

      case TYPE_ITEM.giant:
        if (gfxTrailType == TYPE_ITEM.shield) DestroyShield();
        t = mgrAction.Create(_type, _duration);
        // The giant trail goes through its own fx call and leaves gfxTrailType unchanged.
        AddGfxTrail_Giant(t);

        G.DispatchEvent<EParamEvent>(EventCreator.StartGiant());
        break;

      case TYPE_ITEM.score:
      case TYPE_ITEM.scoreBig:
        // Pickups send their own event, and isHitEvent stops the generic item event from also
        // firing.
        isHitEvent = false; // 이벤트 방지
        G.ED.DispatchEvent<EHitItemEvent>(EventCreator.HitScoreEvent(compTransform.position, _type));
        break;

      case TYPE_ITEM.coin:
      case TYPE_ITEM.coinBig:
        isHitEvent = false; // 이벤트 방지
        G.ED.DispatchEvent<EHitItemEvent>(EventCreator.HitCoinEvent(compTransform.position, _type));
        break;

      case TYPE_ITEM.battery:
      case TYPE_ITEM.batteryBig:
        isHitEvent = false; // 이벤트 방지
        G.ED.DispatchEvent<EHitItemEvent>(EventCreator.HitBatteryEvent(compTransform.position, _type));
        break;
    }

    if (isHitEvent)
    {
      // Fever, shield, score2x, magnet, giant and any type not listed in the switch all reach this
      // generic event along with their duration.
      G.ED.DispatchEvent<EHitItemEvent>(EventCreator.HitItemEvent(compTransform.position, _type, t));
    }

    return t;
  }

  public void DestroyShield()
  {
    RemoveGfxTrail(TYPE_ITEM.shield);
    ctlParam.shield.Use();
    G.ED.DispatchEvent<EParamEvent>(EventCreator.CarParamChangeEvent("shield", false));
    G.DispatchEvent<EParamEvent>(EventCreator.EndShield());
    // Losing the shield gives a short momentary shield through the status parameters.
    ctlParam.status.SetMomentaryShield(1f);
  }



  public void JumpCustom(float _downSpeed, float _forwardSpeed)
  {
    // 기록
    if (canRecordGhost)
    {
      // The ghost payload joins both speeds with a bar, for example 3 and 5 give "3|5".
      ghostRec.AddAction(TYPE_GHOST_ACTION.actJumpC, compTransform.position, string.Format(
        "{0}|{1}",
        _downSpeed,
        _forwardSpeed
      ));
    }

    ctlParam.ProcJumpCustom(_downSpeed, _forwardSpeed);
  }

  ////////////////////////////////////

  ////////////////////////////////////
  /// 액션 처리 파트
  public void DoAction_Fall()
  {
    // 낙하 처리
    ctlParam.jump.Fall();
  }

  public void DoAction_Sound()
  {
  }

  public void DoAction_Center()
  {
    // This local copies the pos property so the raycast and the alignment call use one snapshot.
    var pos = this.pos;

    // 좌우 중앙 처리
    var orig = pos;
    RaycastHit hit;
    if (Physics.Raycast(pos + Constants.VEC_UP_0d5, Vector3.down, out hit, 5f, Constants.LAYER_FLOOR))
    {
      // Over a floor tile, the target is that tile's transform position; without a floor the
      // lateral coordinate is rounded, so x 2.4 becomes 2 when the car moves along x.
      orig = hit.transform.position;
    }
    else if (ctlParam.move.useX)
    {
      orig.x = Mathf.RoundToInt(orig.x);
    }
    else
    {
      orig.z = Mathf.RoundToInt(orig.z);
    }

    // The car is aligned from its current position to the target over 0.15, using half the body
    // width.
    ctlParam.ProcAlign(pos, orig, 0, bodyBounds.halfWidth, 0.15f);

    // 기록
    if (canRecordGhost)
    {
      // The ghost payload records the target, a 0 and the half width, matching the ProcAlign
      // arguments above.
      ghostRec.AddAction(TYPE_GHOST_ACTION.actAlign, compTransform.position, string.Format(
        "{0}|{1}|{2}",
        orig.ToStringCode(),
        0,
        bodyBounds.halfWidth
      ));
    }
  }

  protected virtual void OnChangeGameQuality(EUIEvent _e)
  {
    _gameQuality = _e.quality;
    // Reapplying the shadow state lets a switch into or out of very low quality take effect at
    // once.
    SetShadowActive(true);
  }


  /////// 이벤트 핸들러
  protected void OnEvent_HitObstacle(EHitObstacleEvent _e)
  {
    if (_e.gfx != TYPE_OBSTACLE_GFX.none)
    {
      // An exactly empty energy gauge forces the crying animation; any other hit with energy
      // left plays the crash animation. Hits on ornaments (gfx none) play
      // nothing.
      if (ctlParam.energy.remains == 0)
      {
        bodyAnim.ForcePlay(TYPE_CAR_BODY_EXTRA_ANIM.Cry, false);
      }
      else
      {
        bodyAnim.Play(TYPE_CAR_BODY_EXTRA_ANIM.Crash);
      }
    }
  }

  protected void OnEvent_CrashObstacle(EHitObstacleEvent _e)
  {

  }


  /// 게임 오버
  public void ExplosionAndRevive()
  {
    // Both game over variants only hide the model and the pet; the car object itself stays active.
    Hide();
  }

  public void Explosion()
  {
    Hide();
  }

  /// duration 초 뒤에 Type에 맞추어서 파괴됨
  public void ProcTimedDead(TYPE_GAMEOVER _type, float _duration)
  {
    // The delay runs in a coroutine on this component, so it is lost if the object is disabled or
    // destroyed before it ends.
    StartCoroutine(ProcTimedDead_Internal(_type, _duration));
  }

  private IEnumerator ProcTimedDead_Internal(TYPE_GAMEOVER _type, float _duration)
  {
    yield return new WaitForSeconds(_duration);
    ProcDead(_type);
  }

  public virtual void ProcDead(TYPE_GAMEOVER _type)
  {
    // ProcDead always reports a failed finish through OnGameOver, which repeats the animation
    // stop.
    bodyAnim.StopSkill();
    bodyAnim.Play(TYPE_CAR_BODY_BASE_ANIM.Pause);
    OnGameOver(false);
  }

  public virtual void OnGameOver(bool _isClear)
  {
    bodyAnim.StopSkill();
    bodyAnim.Play(TYPE_CAR_BODY_BASE_ANIM.Pause);
    // Only a failed finish marks the car dead; both outcomes clear isReady, so cancelUpdate stops
    // further updates.
    isDead = !_isClear;
    isReady = false;
  }

  private void CreateSmokeTrail()
  {
    vfxSmoke = ResourceAssetService.CreateGameObject(compTransform, PrefabUtil.GetCarVfx(TYPE_CAR_VFX.smoke));
    vfxSmoke.name = "VFX_SMOKE";
    // Fixed local offset and rotation that place the smoke effect on the car.
    vfxSmoke.transform.localPosition = new Vector3(0, 0.0509f, 0.2373f);
    vfxSmoke.transform.localRotation = Quaternion.Euler(0f, 90f, 90f);
  }

  private void ShowSmokeTrail()
  {
    vfxSmoke.SetActive(true);
  }

  private void HideSmokeTrail()
  {
    vfxSmoke.SetActive(false);
  }

  protected virtual bool CanUpdatingMove()
  {
    return true;
  }

  protected void StartCheckStatus()
  {
    // Releases the waiting loop in CheckStatus_Coroutine within about 0.1 seconds.
    startStatusChecker = true;
  }

  private System.Collections.IEnumerator CheckStatus_Coroutine()
  {
    // wait
    while (true)
    {
      // Polls the start flag ten times a second instead of checking every frame.
      if (startStatusChecker == true) break;
      yield return new WaitForSeconds(0.1f);
    }

    // 2018-08-05 판넬 위에 올라가 있어도 땅으로 간주해야 자연스러운 상황 때문에 체크함.
    // 2019-06-03 판넬 뿐만 아니라 중간 땅에서도 정확한 체크가 들어가도록 보완.
    // loop
    while (true)
    {
      // Ten times a second, while movement or a jump is active and the subclass allows it, the
      // ground status and any moving floor under the car are refreshed; this needs ctlGame from
      // Init for its track manager.
      if (CanUpdatingMove())
        if (ctlParam.move.active || ctlParam.jump.active)
        {
          ctlParam.CheckStatus(compTransform, ctlCharacter.isGrounded);
          helper.FindMovingFloor(ctlGame.mgrTrack, compTransform, pos, ctlParam.move.useX, ctlCharacter.isGrounded, bodyBounds.halfWidth);
        }

      yield return new WaitForSeconds(0.1f);
    }
  }

}
