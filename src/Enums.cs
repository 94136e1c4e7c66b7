using System;
using UnityEngine;

/*-----------------------------------------------------------------------*/
public enum LeaderboardType
{
    /// <summary>
    /// Only one board exists; SetScore callers choose from this list, so a new board needs an entry
    /// here.
    /// </summary>
    StarTotalNum,
}

/*-----------------------------------------------------------------------*/
public enum MsgType
{
    /// <summary>
    /// -1 keeps "no message" outside the range that Count measures.
    /// </summary>
    None = -1,

    KeyRequest,
    KeyGift,
    WeeklyRaceReward,
    Event, //기타

    Unknown,
    /// <summary>
    /// Count is the number of real kinds because None sits at -1; e.g. KeyRequest..Unknown gives 5.
    /// </summary>
    Count
}

/*-----------------------------------------------------------------------*/
public enum PushType
{
    None = -1,

    Push,
    PushDeny,
    PushNight,
    PushNightDeny,
}

/*-----------------------------------------------------------------------*/
public enum STATE_RECORD
{
    stop = 1,
    pause = 2,
    record = 3,
}

/*-----------------------------------------------------------------------*/
public enum STATE_TUTORIAL_ARROW
{
    arrow = 1,
    guide = 2,
}

/*-----------------------------------------------------------------------*/
public enum SoundType
{
    /// <summary>
    /// Values up to ObstacleToItem run on from 0; later groups start at fixed bases (1000, 1100,
    /// 2000), so inserting an entry inside a group shifts only that group.
    /// </summary>
    None = -1,

    Jump,
    DoubleJump,
    NitroStart,
    FeverStart,
    FeverHit,
    Teleport,
    ObstacleHit,
    BreakableHit,
    StageClear,
    StageFailOilEmpty,
    StageFailFall,
    StageFailCrash,
    CheckPoint,
    CheckPointLeftOn,
    CheckPointRightOn,
    SignBest,
    SignBestNotFirst,
    SignBad,
    SignBadNotFirst,
    SignNormal,
    SignNormalNotFirst,
    SignJump,
    SignPause,
    GettingCoin,
    GettingBigCoin,
    GettingScoreItem,
    GettingHeart,
    GettingBigScoreItem,
    GettingFieldItem,
    GettingMagnet,
    GettingScore2X,
    GettingGiant,
    GettingShield,
    OutOfGas,
    GettingMissionItem,
    CheckPointApper,
    ScenePortal,
    FootStep,
    FootStep_L,
    FootStep_R,
    FootStep_L_Giant,
    FootStep_R_Giant,
    FootStep_Desert,
    FootStep_Gravel,
    FootStep_Snow,
    FootStep_Water,
    Pause,
    SignResult,
    SignResultFanfare,
    StartFlyingByObstacle,
    EnergyOneRemain,
    UsingShield,
    UsingGiant,
    UsingScore2x,
    UsingMagnet,
    UsingFever,
    IgnoreObstacle,
    ObstacleToItem,

    /// <summary>
    /// Boss sounds restart at 1000; keep the block under 1100 so it does not collide with the press
    /// group.
    /// </summary>
    BossIdle = 1000,
    BossAttackReady,
    BossAttack,
    BossCrash,
    BossDead,

    ObstaclePress_Default = 1100,
    ObstaclePress_Car,

    /// <summary>
    /// Entries after this continue from 2000 one by one, including UI and lobby sounds, so adding
    /// one in the middle renumbers every later sound.
    /// </summary>
    ObstacleSpikePoleMoving = 2000,
    ObstacleCannon,
    ObstaclePressS,
    ObstaclePressL,
    ObstacleSpikePollRoll,
    ObstacleSnowBroken,
    ObstacleGearOpen,
    ObstacleFireBall,
    ObstacleSwingS,
    ObstacleSwingL,
    ObstacleCubeMove,
    ObstacleWaterUp,
    ObstacleLighting,
    LobbyRotation,
    ObjectButton,
    LobbyAdvStageSelection,
    HitSpinArrow,
    PopupOpen,
    PopupClose,
    GetKey,
    PopupDrop,
    PopupReward,
    CashUse,
    Move,
    GetCubistal,
    ItemInfoOpen,
    ItemInfoClose,
    AndroidBackButton,
    ChangeChapterFocus,
    TutorialClick,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_ABILITY_ACTION
{
    none = 0,
    changeParam = 1,
    instantItem = 2,
    convertObsToItem = 3,
    obsIgnore = 4,
    actionPerfect = 5,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_ABILITY_FIRE
{
    bullet = 1, //총알
    missile = 2, //미사일
    bomb = 3, //폭탄
    comet = 4, //혜성
}

/*-----------------------------------------------------------------------*/
public enum TYPE_ABILITY_OWNER
{
    none = 0,
    car = 1, //차체
    pet = 2, //펫
    all = 3, //모두
}

/*-----------------------------------------------------------------------*/
public enum TYPE_ABILITY_PARAM
{
    magnet = 1, //아이템 자석
    comboSpeed = 2, //콤보에 따른 속도 조정
    jumpCount = 3, //점프 중가
    obsIgnore = 4, //장애물 무시
    actionPenalty = 5, //액션 콤보 감소
    actionScale = 6, //액션에 따른 어빌리티 Value 조정
    actionPerfect = 7, //해당 어빌리티가 Value 해당 액션시 퍼팩트 효과
    finalScore = 8, //최종 스코어
    energyScore = 9, //게이지 스코어
    incrEnergy = 10, //차체에 값을 더해준다
    reviveCount = 11, //복귀 횟수 증가
    reviveEnergy = 12, //복귀 시 에너지 회복량 증가
    speed = 13, //속도
    jump = 14, //최대 점프
    comboCancelIgnoreProb = 15, //콤보 캔슬 무시 확률
    incrEnergyStart = 16, //배터리 초기값
    feverCancelIgnore = 17, //Fever 최대 배율만큼 Fever State가 넘게 보틈
    reviveProb = 18, //한번 쓰로우한 확률 증가
    energyScoreIncr = 19, //배터리 단위점수 증가
    incrEnergyStartProb = 20, //에너지 초기 회복 확률
    incrCoinGet = 21, //코인횟득 량 증가
    comboCancelIgnore = 22, //콤보 캔슬 무시 카운트
    incrSlopeAcc = 23, //가속 도로 스피드 증가
    incrSlopeDec = 24, //감속 도로 스피드 증가
    incrFeverTime = 25, //패버 시간 증가
    obsEffect = 26, //충돌 장애물 임팩트 증가
    obsCrash = 27, //충돌 장애물 터짐 강화
    incrItemTime = 28, //만능 아이템 타임
    incrFeverSpeed = 29, //패버시에 스피드 증가
    incrGravity = 30, //체공유지
    incrLevelBoosterEnergy = 31, //부스터레벨에 의한 배터리 증가(현재에너지,시작ㄱ배터리)
    incrLevelBoosterFever = 32, //부스터레벨에 의한 패버게이지(현재파워,최대파워 충졀게이지)
    incrLevelBoosterCombo = 33, //부스터레벨에 의한 콤보 시간(파워게이지,완충시간, 콤보완충량, 콤보감소시간)
    randomItemResult = 34, //랜덤강화 아이템 선택 가능(차체ability)
    randomItemFailProb = 35, // 랜덤강화 알고리즘(pet)
}

/*-----------------------------------------------------------------------*/
public enum TYPE_ABILITY_RECHARGE
{
    none = 0,
    count = 1, //뛴 횟수 비율
    time = 2,
    comboCount = 3, //콤보 회복비율
    comboMax = 4, //콤보 시간 증가
    heartRemain = 5, //하트가 비율만큼 남아 있을때
    heartUse = 6, //하트가 사용되었을시
    comboFail = 7, //콤보 실패시
}

/*-----------------------------------------------------------------------*/
public enum TYPE_ABILITY_USE
{
    start = 0,
    auto = 1,
    click = 2,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_ADVENTURE_MISSION
{
    none = 0,
    timeTotal = 1,
    coinItem = 2,
    heartRemain = 3,
    feverUse = 4,
    comboMax = 5,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_AD_SCENE
{
    battery = 1, //배터리 충전, 무료 보상
    revive = 2, //부활 시 충전
    gameEnd = 3, //게임오버 시 보상
    eventShop = 4, //이벤트 샵
    spin = 5, //자동차샵 스핀
    retryCrazy = 6,
    cubeShop = 7,
    advFail = 8,
    rac5Fail = 9,
    advClear = 10, //스테이지 클리어시
    gameReady = 11,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_AFTER_BUY_CPE
{
    close = 0,
    garage = 1,
    select = 2,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_BATTERY
{
    none = -1,
    normal = 1,
    crazy = 2,
    race = 3,
    all = 4,
    adv = (int)TYPE_REWARD.spin4H, // the ad spin's regen entry, read by DSpin
}

/*-----------------------------------------------------------------------*/
public enum TYPE_BLOCK_SCREEN
{
    normal = 0,
    panel = 1,
    udw = 2,
    game = 3,
    black = 4,
    tutorial = 5,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_BOOST
{
    /// <summary>
    /// Values match booster1..booster3 in TYPE_REWARD (21..23), so a boost can be mapped to a
    /// reward by cast.
    /// </summary>
    Booster1 = 21,
    Booster2 = 22,
    Booster3 = 23,
    /// <summary>
    /// None is listed last but is -1, so it does not take 24.
    /// </summary>
    None = -1,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_CAMERA_TARGET
{
    actor = 0,
    boss = 1,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_CAR_BODY_BASE_ANIM
{
    Pause = 1,
    Run = 2,
    Skill = 3,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_CAR_BODY_EXTRA_ANIM
{
    None = 0,

    /// <summary> 점프 </summary>
    Jump = 1,
    /// <summary> 두단 점프 </summary>
    Jump2 = 2,
    /// <summary> 공중 점프 </summary>
    Fly = 3,
    /// <summary> 죽을 때 </summary>
    Crash = 4,
    /// <summary> 클리어 시 </summary>
    Clear = 5,
    /// <summary> 클리어 실패 시 </summary>
    Cry = 6,

    /// <summary>
    /// Count is one past Cry (7) and counts None too, so it fits as an array size indexed by value.
    /// </summary>
    Count,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_CAR_TWEEN
{
    fake = 0,
    animation = 1,
    spin = 2,
    clattering = 3,
    spring = 4,
    tumbling = 5,
    outside = 6,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_CAR_VFX
{
    smoke = 1,
    momentaryShield = 2,
    stun = 3,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_CHECK_DIRECTION
{
    none = 0, //상관 없음
    dir4 = 1, //상하좌우 체크
    axis = 2, //YZ만 체크
}

/*-----------------------------------------------------------------------*/
public enum TYPE_CP_MODEL
{
    /// <summary>
    /// Values are explicit, so reordering entries keeps stored numbers.
    /// </summary>
    lobby = 0, //리소스와 레퍼런스가 다툼 - 현재 로딩하는 시스템이 없음
    panel = 1, //리소스와 레퍼런스가 다툼
    actor = 2,
    ghost = 3,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_WELVANIX_END_ACTION
{
    none = 0,

    deactivate = 1,
    destroy = 2,
    /// <summary>
    /// A custom end action needs the target to implement ICustomSupport.
    /// </summary>
    custom = 3, //인터페이스 ICustomSupport 구현 필요
}

/*-----------------------------------------------------------------------*/
public enum TYPE_WELVANIX_END_ACTION_ANIMATION
{
    /// <summary> 순서 대로 나오도록 한다 </summary>
    playNext = 0,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_WELVANIX_END_ACTION_PARTICLE
{
    /// <summary> Particle System 도중에 Particle System만 못보이도록, Emit은 된다 </summary>
    deactivateRenderer = 0,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_ERROR_MSG
{
    none = 0,

    offline = 1,
    maintenance = 2,
    server = 3,
    abusing = 4, //환경 차이에 의한 문제 발생
    unauthorized = 5, //숨김 처리
    badRequest = 6, //숨김 처리
    restart = 7, //서버에 타임이 바뀌어 재시작이 필요할때
    store = 8,
    purchase = 9,
    /// <summary>
    /// Timeout closes the popup itself once a request passes 10 seconds.
    /// </summary>
    reqTimeout = 10, //요청이 10초 이상 넘어갈시에 자동 팝업 닫기
}

/*-----------------------------------------------------------------------*/
public enum TYPE_EVENT
{
    attend = 1,
    invite = 2,
    send_key = 3, //key timebox 보상
    use_cube = 4, //Cube timebox 보상
    use_bube = 5, //Bube timebox 보상
    use_coin = 6, //Coin timebox 보상
    gatcha_cube = 7, //Cube gatcha / gatchc 횟수 보상
    gatcha_coin = 8, //Coin gatcha / gatchc 횟수 보상
    /// <summary>
    /// Reward scales with spin count, as 10 per use.
    /// </summary>
    use_spin = 9, //스핀 회수 만큼 보상(10/사용횟수)
    /// <summary>
    /// The three key events split stage levels into 1-10, 11-20 and 21-30.
    /// </summary>
    use_key1 = 10, //스테이지 키 사용 회수(레벨 1~10)
    use_key2 = 11, //스테이지 키 사용 회수(레벨 11~20)
    use_key3 = 12, //스테이지 키 사용 회수(레벨 21~30)
    play_rac2 = 13, //RAC2플레이 회수(유저 회수+runCounto)
    revive = 14, //부활시 보상(3회제한)
    retry_crazy = 15, //Crazy 재시도 보상
    complete_crazy = 16, //Crazy complete 보상
    win_rac5 = 17, //rac5 Win 보상
    star = 18,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_EVENT_SCORE
{
    day = 1,
    count = 2,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_GAMEOVER
{
    none = 0,
    exit = 1, //탈주
    wrongRoad = 2, //오프 로드
    falling = 3, //낙사
    emptyEnergy = 4, //배터리 방전
    hitWall = 5, //특정 장애물 마나
    instanceDeath = 6, //특정인원 사망시 전원 사망
}

/*-----------------------------------------------------------------------*/
public enum TYPE_GAME_MODE
{
    /// <summary>
    /// Modes are grouped in tens (adventure 1x, crazy 2x, race 3x) with sports modes from 111, so a
    /// mode family can be read from the tens digit.
    /// </summary>
    tutorial = 0,

    adventure = 11,
    adventureBoss = 12,
    crazy = 21,
    race = 31,
    /// <summary>
    /// Only reached after race is chosen.
    /// </summary>
    raceReplay = 32, //race를 선택시에만 나옴

    // MechaSports 모드들
    mSportsPractice = 111,
    mSportsTournament = 131,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_GAME_TUTORIAL_ACTION
{
    none = 0,
    clickAction = 1,
    clickFever = 2,
    chargeFever = 3,
    resetJump = 4,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_GAME_TUTORIAL_POS
{
    none = 0,
    bottomRight = 1,
    bottomCenter = 2,
    bottomLeft = 3,
    middleRight = 4,
    middleCenter = 5,
    middleLeft = 6,
    topRight = 7,
    topCenter = 8,
    topLeft = 9,
    tabPad = 10,
    tabJumpObs = 11,
    tabJump01 = 12,
    tabJump02 = 13,
    tabJump03 = 14,
    tabFever = 15,
    focusCenter = 16,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_GHOST_ACTION
{
    gameInit = 1,
    gameStart = 2,
    gameEnd = 3,

    /// <summary>
    /// Ghost actions are recorded per step and read back on replay; the numbers must stay fixed or
    /// old recordings will play the wrong action.
    /// </summary>
    actJump1 = 4,
    actJumpX = 5,
    actJumpC = 6,
    actJumpP = 7,
    actTurn = 8,
    actPause = 9,
    actTeleport = 10,
    actRevive = 11,
    actAlign = 12,

    paramSpeedEnergy = 13,
    timeParamFever = 14,
    timeParamGiant = 15,
    timeParamSpeedMax = 16,
    timeParamAcc = 17,
    timeParamGravity = 18,
    timeParamJump = 19,

    hitObsDeath = 20,
    hitObsEnvOnceEnter = 21,
    hitObsEnvOnceExit = 22,
    hitObsEnvStayEnter = 23,
    hitObsEnvStayExit = 24,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_ITEM
{
    /// <summary>
    /// Items are grouped by hundreds: 1-6 skill items, 101-102 random items, 201-253 plain pickups
    /// with the big variants at +50, 301 start boost.
    /// </summary>
    none = 0,

    //스킬 아이템
    fever = 1,
    shield = 2,
    score2x = 3,
    magnet = 4,
    giant = 5,
    /// <summary>
    /// Only the ghost uses this fever; the player does not see it.
    /// </summary>
    feverGhost = 6, //고스트가 잠깐 피버를 사용하게 만든다(유저에겐 보이지 않음)

    //랜덤 아이템(부스터/에너지)
    randomBooster = 101, //성공/실패에 따른 부스터 확률 발동
    randomEnergy = 102, //성공/실패에 따른 에너지 확률 발동(무조건 확률에 따른 실패는 없음)

    //일반 아이템
    score = 201,
    battery = 202, //에너지, 배터리
    coin = 203,
    /// <summary>
    /// Big variant equals the plain value plus 50, e.g. coin 203 gives coinBig 253.
    /// </summary>
    scoreBig = 251,
    batteryBig = 252,
    coinBig = 253,

    startBoost = 301,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_MAIL
{
    none = 0,

    /// <summary> 게임 안에 상시 우편으로 돌아다니는 공지 </summary>
    messageNotice = 1,
    /// <summary> 게임 기간제 우편 이벤트 </summary>
    messageEvent = 2,
    /// <summary> 배터리 보내기 메시지 </summary>
    messageUserBattery = 3,
    /// <summary> 큐브 보내기 메시지 </summary>
    messageUserCube = 4,

    /// <summary>
    /// Gift types 5-8 match message types 1-4 in the same order, offset by 4.
    /// </summary>
    giftReward = 5,
    giftEvent = 6,
    giftUserBattery = 7,
    giftUserCube = 8,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_MONEY
{
    /// <summary>
    /// Free is 0, so a price type left at default reads as free.
    /// </summary>
    none = -1,
    free = 0,
    coin = 1, //코인(ad도 충전 형태로 있어서 추가)
    cube = 2, //큐브(ad도 충전 형태로 있어서 추가)
    bube = 3, //버블
    cash = 4, //캐쉬형식으로 안드로이드 아이폰 가격을 받아서 처리
    ad = 5, //리워드
}

/*-----------------------------------------------------------------------*/
public enum TYPE_NOTICE
{
    notice = 1,
    events = 2,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_NOTICE_LOCATION
{
    none = 0,
    title = 1,
    shop = 2,
    enchant = 3,
    gamePvp = 4,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_OBSTACLE_CRASH
{
    none = 0,

    /// <summary> 충돌시 날아가는 연출 (z, y축 + 회전) </summary>
    flyAway = 1,
    /// <summary> 충돌이후 활용사 번쩍거리는 효과 </summary>
    blink = 2,
    /// <summary> 특정 애니메이션 처리 </summary>
    animation = 3,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_OBSTACLE_EFFECT
{
    none = 0,

    /// <summary> 부딪히면 에너지가 담긴다 </summary>
    damage = 1,
    /// <summary> 부딪히면 속도가 느릿해진다 </summary>
    speed = 2,
    /// <summary> 부딪히면 죽는다 </summary>
    death = 3,
    /// <summary> 부딪히면 뒤로 밀려난다 </summary>
    push = 4,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_OBSTACLE_FACING
{
    /// <summary> 배치기 때문에 x축 방향을 바라본다 </summary>
    forward = 1,
    /// <summary> 배치기 때문에 -x축 방향을 바라본다 </summary>
    backward = 2,
    /// <summary> 배치기 때문에 z축 방향을 바라본다 </summary>
    sideways = 3,
    /// <summary> 배치기 때문에 y축 방향을 바라본다 </summary>
    upward = 4,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_OBSTACLE_FOLLOW
{
    actor = 1,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_OBSTACLE_GFX
{
    none = 0,

    /// <summary>
    /// The hit particle is already on, so it is only played, not activated, unless the object
    /// passes activeInheritance first.
    /// </summary>
    commonHit = 1, //launch 맞았을 때, Particle은 처음부터 켜지므로 활성화는 하지 않고 Play만 한다 (getObject > activeInheritance == true ? activeInheritance : SetActive > play)
    commonDeath = 2,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_OBSTACLE_MOVING
{
    sign = 1,
    path = 2,
    target = 3,
    curved = 4,
    straight = 5,
    /// <summary>
    /// Target selection for follow comes from TYPE_OBSTACLE_FOLLOW.
    /// </summary>
    follow = 6, //TYPE_OBSTACLE_FOLLOW 에 따라서 targeting이 된다
}
/*-----------------------------------------------------------------------*/
public enum TYPE_OBSTACLE_SIGN
{
    turnLeft = 1,
    turnRight = 2,
    turnBack = 3,
    turnCross = 4,
    jump1 = 5,
    jump2 = 6,
    jump3 = 7,
    jumpTo = 8,
    jumpToRand = 9,
    pause = 10,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_POPUP
{
    /// <summary>
    /// Popup ids are contiguous from 1 to 138 and grouped by screen; inserting in the middle
    /// renumbers every later popup.
    /// </summary>
    none = 0,

    //블랙
    commonBlockTransparent = 1,
    commonBlockBlack = 2,
    commonError = 3,
    commonLoading = 4,
    commonLoadingMini = 5,
    commonLoadingStore = 6,
    commonLoadingAd = 7,
    commonNoticeMessage = 8,
    commonSocialMessage = 9,

    //시스템
    agreement = 10,
    agreementPush = 11,
    agreementOk = 12,
    login = 13,
    loginBan = 14,
    loginBanCancelDone = 15,
    loginUnregist = 16,
    loginUnregistCancelDone = 17,
    loginSanctionP = 18,
    loginSanctionE = 19,
    loginSleep = 20,
    loginSleepCancelDone = 21,
    unregist = 22,
    unregistDone = 23,
    selectAccount = 24,
    update = 25,
    exitApp = 26,
    webview = 27, //OBT 활동 중지 웹뷰 띄우기 용도
    LanguageSelection = 28,
    credit = 29,
    nickname = 30,
    coupon = 31,
    SocialLoginConfirm = 32,
    ReviewInduction = 33,
    GameCenterInduction = 34,
    normalConfirm = 35,
    openExternalBrowserConfirm = 36,

    //메뉴
    setting = 37,
    notice = 38,
    events = 39,
    eventsRewardConfirm = 40,
    monthlyReward = 41,
    promotion = 42,
    promotionReward = 43,
    achievement = 44,
    achievementReward = 45, //boost, cubie보상 모두
    skillRewardItem = 46,
    ItemInfo = 47,

    //소셜
    friends = 48,
    friendInfo = 49,
    message = 50,
    messageReward = 51,
    invitationConfirm = 52, //GCM
    keyAsk = 53, //GCM
    keyRequestConfirm = 54,
    keySendConfirm = 55,
    adRewardConfirm = 56,
    adError = 57,

    //상점
    WarnGuestPay = 58,
    purchaseError = 59,
    needCoin = 60,
    needCube = 61,
    needBlackCube = 62,
    buyConfirm = 63,
    coinShop = 64,
    cubeShop = 65,
    buyComplete = 66,
    eventShop = 67,
    packagePurchaseConfirm = 68,
    overlapPurchaseConfirm = 69,
    packagePurchaseResult = 70,
    buyCompleteEventShop = 71,
    randomBoxPurchaseResult = 72,
    batteryNormal = 73,
    batteryCrazy = 74,
    batteryRace = 75,
    keyPurchaseConfirm = 76,

    //가챠
    rewardSpin = 77,
    spinRewardConfirm = 78,
    gatcha = 79,
    gatchaOverlapResult = 80,
    carCardpackResult = 81,
    petCardpackResult = 82,
    invenSolvonor = 83,
    invenPet = 84,
    invenReward = 85,

    //어드벤처 팝업
    advClearReward = 86,
    advChapterClearReward = 87,

    //크레이지 팝업
    crazyRewardPreview = 88,
    crazyRewardView = 89,

    //리그 팝업
    newLeagueOpen = 90,
    leagueRestart = 91,
    leagueReward = 92,
    gameRaceRank = 93,

    //Select 팝업
    stageWorld = 94,
    crazyWorld = 95,

    //공통 탭
    lobbyTutorial = 96,

    //게임준비 팝업
    gameReadyStage = 97,
    gameReadyCrazy = 98,
    gameReadyRace5 = 99,
    gameReadyRace5B = 100,
    gameReadyRace2 = 101,
    gameReadyRace2B = 102,

    //튜토리얼
    gameTutorial = 103,
    inGameTutorialMessage = 104,
    inGameTutorialAction = 105,

    //게임 팝업
    // < 레퍼런스 팝업
    gameExitConfirm = 106, //GameExit, retry, rollback둘다 사용
    gameRetry = 107,
    gameRollbackConfirm = 108,
    /// <summary>
    /// Used both for clear and for endless results.
    /// </summary>
    gameClearShow = 109, //clear, endless 두번 사용
    gameShare = 110,
    // < Tutorial
    gameLoadingTutorial = 111,
    gameUiTutorial = 112,
    // < 어드벤처
    gameLoadingStage = 113,
    gamePauseStage = 114,
    gameUiStage = 115,
    gameClearStage = 116,
    gameFailStage = 117,
    // < 부스터
    gameLoadingStage10 = 118,
    gameUiStage10 = 119,
    // 점검(대표 팝업)
    UpdateSoon = 120,
    // < 크레이지
    gameLoadingCrazy = 121,
    gamePauseCrazy = 122,
    gameUiCrazy = 123,
    gameClearCrazy = 124,
    gameFailCrazy = 125,
    crazyContinue = 126,

    // < 레이스 5
    gameLoadingRace5 = 127,
    gamePauseRace = 128,
    gameUiRace = 129,
    gameClearRace5 = 130,
    gameFailRace5 = 131,
    clearRewardRace5 = 132,

    // < 레이스 2 PVP
    gameLoadingRace2 = 133,
    gameClearRace2 = 134,
    gameFailRace2 = 135,
    SendRace2Msg = 136,

    // <레이스 리플레이
    gameLoadingRaceReplay = 137,
    gameUiRaceReplay = 138,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_PURCHASE
{
    none = 0,
    cancel = 1,
    fail = 2,
    success = 3,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_PVP
{
    //랜덤 pvp는 2:2로 하기로 함
    vs5 = 1,
    challenge = 2, //도전장
    revenge = 3, //복수하기
}

/*-----------------------------------------------------------------------*/
public enum TYPE_PVP_REPLAY
{
    vs5 = 1,
    vs2 = 2,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_QUEST_STATUS
{
    open = 0,
    clear = 1,
    close = 2,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_QUEST_TYPE
{
    /// <summary>
    /// Values are not in order (get_item is 16) and must match stored quest ids, so do not renumber
    /// by position.
    /// </summary>
    cnt_jump = 22,
    cnt_jumpX = 23,
    cnt_turn3 = 24,
    cnt_turn2 = 25,
    cnt_turn1 = 26,
    max_combo = 27,
    max_score = 28,
    get_item = 16,
    hit_obs = 29,
    crash_obs = 30,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_RANDOM_ITEM
{
    /// <summary>
    /// 0 means pick at random; 1-5 match the skill items of TYPE_ITEM.
    /// </summary>
    random = 0,
    fever = 1,
    shield = 2,
    score2x = 3,
    magnet = 4,
    giant = 5,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_REVIVE
{
    none = 0,

    battery = 1,
    item = 2,
    money = 3,
    watch = 4,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_REWARD
{
    none = 0,

    //재화(1,2원시권1, 2랜덤2, 3)
    coin = 1,
    cube = 2,
    bube = 3,

    /// <summary>
    /// Paid keys 4-6 and free keys 7-9 are three apart in the same order.
    /// </summary>
    key1 = 4, //1
    key2 = 5, //2
    key3 = 6, //3

    key1FT = 7, //1 free
    key2FT = 8, //2 free
    key3FT = 9, //3 free
    keysFT = 10, //keys free

    spin1D = 11,
    spin4H = 12,
    tbox1D = 13,
    tbox4H = 14,
    cube4H = 15, //cube free key & video

    //아이템(play, retry)
    booster1 = 21, //pvp는 21 byte 없음
    booster2 = 22,
    booster3 = 23,
    revive = 24,
    retryCrazy = 25,

    //누적(가챠)
    car = 41,
    pet = 42,

    //ending
    carGatcha = 61,
    petGatcha = 62,

    carGatchaTicket = 63,
    petGatchaTicket = 64,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_SCENE
{
    /// <summary>
    /// Values are fixed; changing them may break any mapping to scene or build order.
    /// </summary>
    None = -1,
    Splash = 0,
    Intro = 1,
    Tutorial = 2,
    Title = 3,
    Lobby = 4,
    GameAdventure = 5,
    GameRace = 6,
    GameCrazy = 7
}

/*-----------------------------------------------------------------------*/
public enum TYPE_SCORE
{
    none = 0,

    //3개로 달성함을 체크
    turn1 = 1,
    turn2 = 2,
    turn3 = 3,

    //Perfact. 회전 오차가 1도 이하
    turnAccuracy = 4,

    //미니 코인의 종합 상황음 체크
    turnFinal = 5,

    //콤보
    combo = 6,
    comboLimit = 7,

    //음료수 아이템
    itemScore1 = 8, //일반 스코어
    itemScore2 = 9, //일반 스코어의 증폭
    itemRandom = 10, //강화 스코어

    //눌리는 아이템
    npcPress = 11,

    heart = 12,

    bossAttack = 13, //어드벤처 Boss의 공격
}

/*-----------------------------------------------------------------------*/
public enum TYPE_SPEED_HACK
{
    tick = 1,
    time = 2,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_TITLE_LOADING
{
    none,
    checkFriends,
    checkData,
    downloadData,
    downloadNotice,
    downloadEvent,
    downloadAsset,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_TRIGGER
{
    once = 1,
    stay = 2,
}
/*-----------------------------------------------------------------------*/
public enum TYPE_TURN
{
    /// <summary>
    /// Left is -1 and right 1, so the sign gives the direction; absolute 0 means no relative turn.
    /// </summary>
    absolute = 0,
    right = 1,
    back = 2,
    left = -1,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_TUTORIAL_ARROW
{
    none = 0,
    turnCCW = 1,
    turnCW = 2,
    jump1 = 3,
    jump2 = 4,
    jump3 = 5,
    attack = 6,
    teleport = 7,
    pause = 8,
    fever = 9,
    crash = 10,
    press = 11,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_TUTORIAL_ARROW_ANIM
{
    None = 0,
    Half = 1,
    Full = 2,

    Action1 = 3,
    Action1Full = 4,
    Action2 = 5,
    Action2Full = 6,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_TUTORIAL_ARROW_CAMERA_TARGET
{
    none = 0,
    arrow = 1,
    car = 2,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_TUTORIAL_ARROW_PROGRESS
{
    touch = 1,
    end = 2,
    /// <summary>
    /// Only used when TYPE_TUTORIAL_ARROW_ANIM plays one of its Action entries.
    /// </summary>
    touchShow = 3, //TYPE_TUTORIAL_ARROW_ANIM 의 Action 동작 시
    endShow = 4, //TYPE_TUTORIAL_ARROW_ANIM 의 Action 동작 시
    touch2 = 5,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_TUTORIAL_CAR_ANIM
{
    /// <summary>
    /// Values 1-3 match TYPE_CAR_BODY_BASE_ANIM; 4-9 are TYPE_CAR_BODY_EXTRA_ANIM shifted up by 3,
    /// e.g. Jump 1 becomes 4.
    /// </summary>
    Pause = 1,
    Run = 2,
    Skill = 3,

    Jump = 4,
    Jump2 = 5,
    Fly = 6,
    Crash = 7,
    Clear = 8,
    Cry = 9,
}

/*-----------------------------------------------------------------------*/
public enum TYPE_WEATHER
{
    none = 0,

    night = 1,
    sunset = 2,
    rain = 3,
    snow = 4,
    sand = 5,
    fog = 6,
}

//Trigger Navigator에서 쓰이던 네비게이터
/*-----------------------------------------------------------------------*/
public enum LOCK_NAV
{
    Adventure,
    Home,

    Crazy,

    Race,
    RaceBronze,
    RaceSilver,
    RaceGold,
}

//튜토리얼에서 사용하던 타입
/*-----------------------------------------------------------------------*/
public enum LobbySceneType
{
    None = -1,

    /// <summary> 홈 씬 </summary>
    Home = 0,
    /// <summary> 챕터 1 ~ 9 씬 (이하 챕터는 기존 갯수보다 증가 할 것) </summary>
    Stage = 1,
    /// <summary> 크레이지 박스 씬 </summary>
    Crazy = 2,
    /// <summary> 레이스 씬 </summary>
    Race = 3,
    /// <summary> 초기화면 - 씬목록에 없는 항목 </summary>
    Common = 4,

    /// <summary>
    /// Count counts Home through Common, 5 in all; None is -1 and not counted.
    /// </summary>
    Count,
}

/*-----------------------------------------------------------------------*/
public enum TutorialFocusType
{
    None = -1,

    InGame = 0,
    /// <summary>
    /// Count is 1, only InGame, since None is -1.
    /// </summary>
    Count,
} // TutorialFocusType

//미션 점수에 대한 방법
/*-----------------------------------------------------------------------*/
public enum METHOD_MISSION_SCORE
{
    none = 0,
    incr = 1, //증가
    reset = 2, //강제 값 변경
    /// <summary>
    /// Replaces only when the new value is greater, so the score never drops.
    /// </summary>
    resetGT = 3, //현재 값보다 원하는 값이 크면 변경
    clear = 4, //강제 클리어
}
