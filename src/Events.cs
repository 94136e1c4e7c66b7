using UnityEngine;

/// <summary>
/// class EActionEvent
/// </summary>
public class EActionEvent : EventBase
{
    public int result;          //UsaKahnRule에 정의된 결과텍스트들
    public int result10;
    public int combo;
    public Vector3 pos;
    public float speed;
    public bool holdPressed = false;
    public bool isPerfectAction = false;    //몸으로 편지까지 무사히 전송해 주는지
    
    /// <summary>
    /// Clear resets fields to sentinels (-1, zero, false) so a reused event carries no stale data.
    /// </summary>
    public override void Clear()
    {
        base.Clear();
        result = -1;
        result10 = -1;
        combo = -1;
        pos = Vector3.zero;
        speed = -1;
        holdPressed = false;
        isPerfectAction = false;
    }
}

public class EBatteryEvent : EventBase
{
    public int amount;          //공격 게이지 증가량

    public override void Clear()
    {
        base.Clear();
        amount = -1;
    }
}

public class EFeverEvent : EventBase
{
    public float duration;      // 지속시간 설정
    public Vector3 pos;         // 발생 위치

    public override void Clear()
    {
        base.Clear();
        duration = -1;      
        pos = Vector3.zero;
    }
}

public class EGameEvent : EventBase
{
    public bool isFirst = false;                    //점수 계산시 최초 여부. 조건 만족시 Bouns 조건 추가 
    public bool isFinal = false;                    //점수 계산시 스테이지 완료 여부. 조건 만족시 Bouns 조건 추가
    public bool byEndSign = false;                  //점수 계산시 Distance 계산시 json data에 line에 일치하는 값 없을 시 관리용으로 표식기 이외에서 요청되어 처리된 은신 처리용
    public TYPE_GAMEOVER gameoverType = TYPE_GAMEOVER.none; //게임 오버시 발생된 경우 확인. 보스전에서 게임오버 연출용
    public Vector3 pos;
    public Transform trans;                         //발생위치
    public CarActor carActor;                       //Car Act Class 사용시.. 
    public CarControl carControl;
    public int roadPathNum;                         //Road Path 번호 gImp.PathCtrl on/off용 번호
    public RoadPathChecker roadPathChecker;
    public ANI_SOUND_TYPE aniSoundType = ANI_SOUND_TYPE.None;     //ActionSignAni Sound to SoundManager...
    public SoundType soundType;                     //multi_rainbow는 한 종류의 사운드
    public System.Collections.Generic.List<SoundType> soundTypeList;       //SoundType list
    public SignTutorial2 signTutorial2;
    public Obstacle obstacle;
    public BulletControlBase bulletControl;
    /// <summary>
    /// Defaults to 1, meaning normal speed.
    /// </summary>
    public float timeScale = 1f;
    public bool pause = false;

    public override void Clear()
    {
        base.Clear();
        isFirst = false;
        isFinal = false;
        byEndSign = false;
        gameoverType = TYPE_GAMEOVER.none;
        pos = Vector3.zero;
        trans = null;
        carActor = null;
        carControl = null;
        roadPathNum = -1;
        roadPathChecker = null;
        aniSoundType = ANI_SOUND_TYPE.None;
        soundType = SoundType.None;
        soundTypeList = null;
        signTutorial2 = null;
        obstacle = null;
        bulletControl = null;
        timeScale = 1f;
        pause = false;
    }
}

public class EHitItemEvent : EventBase
{
    public int tid;             //아이템 관련된 정보
    public bool isBig;          //큰 아이템 관계 여부
    public TYPE_ITEM itemType = TYPE_ITEM.none;         //점수 아이템, 정지 아이템. 연출 구분 및 구사함. 파업, 야근
    public float effDuration;   //지속 연출 시간. 기본 사항은 characterStorage에서 처리하여 기본 점수 연출 지속 시간임.. 
    public Vector3 pos;         //위치 확인. 연출 위치 확인

    public override void Clear()
    {
        base.Clear();
        tid = -1;
        isBig = false;
        itemType = TYPE_ITEM.none;
        effDuration = -1;
        pos = Vector3.zero;
    }
}

public class EHitObstacleEvent : EventBase
{
    public int gid;
    public int tid;             //장애물 타입. 
    public Vector3 pos;
    public bool hasDamage;      //차량에 데미지 여부
    public TYPE_OBSTACLE_GFX gfx = TYPE_OBSTACLE_GFX.none;
    public SoundType soundType = SoundType.None;
    public bool fever;

    public override void Clear()
    {
        base.Clear();
        gid = -1;
        tid = -1;
        pos = Vector3.zero;
        hasDamage = false;
        gfx = TYPE_OBSTACLE_GFX.none;
        soundType = SoundType.None;
        fever = false;
    }
}

public class EJumpEvent : EventBase
{
    public bool isMulti;
    public Vector3 pos;
    
    public override void Clear()
    {
        base.Clear();
        isMulti = false;
        pos = Vector3.zero;   
    }
}

public class EMissionEvent : EventBase
{
    public int count;   //!< 미션 획득 수치
    
    public override void Clear()
    {
        base.Clear();
        count = -1;         
    }
}

public class EParamEvent : EventBase
{
    public string paramName;    //int parameter name
    
    public override void Clear()
    {
        base.Clear();
        paramName = string.Empty;
    }
}

public class ESceneEvent : EventBase
{
    public TYPE_SCENE sceneType = TYPE_SCENE.None;
        
    public override void Clear()
    {
        base.Clear();        
        sceneType = TYPE_SCENE.None;
    }
}

public class EScoreEvent : EventBase
{
    public int total;       //전체 점수 
    public int added;       //Action에 따라 잡하지는 점수? 
    public bool first;      //최초 클리어 여부
    public bool final;

    public Vector3 pos;
    public override void Clear()
    {
        base.Clear();        
        total = -1;
        added = -1;
        first = false;
        final = false;
        pos = Vector3.zero;
    }
}

public class ETutorialEvent : EventBase
{
    public TYPE_GAME_TUTORIAL_ACTION actionType = TYPE_GAME_TUTORIAL_ACTION.none;
    
    public override void Clear()
    {
        base.Clear();    
        actionType = TYPE_GAME_TUTORIAL_ACTION.none;    
    }
}

public class EUIEvent : EventBase
{
    public int cpeType;                 //사용자 Stage 도달도 단계의 표출용 타입(캐릭터 이동관련)
    public int stageID;
    public int pathOrder;               //Path 번호. AB Game 관련 정리시 구간별 체크가 필요하여 
    public bool usable = false;         //AB Game 구간. 해당 게임을 재생 가능한 사용하는 시간인지 아닌지 판단 이벤트
    public bool immediately = false;    //해당 화면 변경 이벤트에 의해. 즉시 변경인지 아닌지를 판단
    public int chapterID;               //AB Game 구간. Chapter 변경 이벤트 사용시.
    public CharacterOnStageMap characterOnStageMap;
    public Transform objTF;             //해당 연출 요청된 오브젝트의 Transform 요청시 사용.
    public string objName;
    public bool reward;                 //Reward time 인지 아닌지 판별 용. AB Game 관련 정리시 page 변경에 조건 대응.
    public float characterMoveTime;
    public string languageName;
    
    public System.Action<int> onMoveEnd = (_stageID) => { };
    public System.Collections.Generic.Dictionary<string, object> gatchatResultJson;
    public TYPE_POPUP popupType = TYPE_POPUP.none;
    public Transform trans;
    public LobbySceneType lobbySceneType = LobbySceneType.None;
    public DUser userInfo;
    public bool selected = false;
    public string msgID;
    public int achievementID;   //AchievementContent의 message id
    public SoundType soundType;    //charSelect의 사운드 재생시 사용
    public int num;
    public int id;
    public int grade;
    public TYPE_REWARD rewardType = TYPE_REWARD.none;
    public Vector3 pos;      //미션팝업 위치 계산.
    /// <summary>
    /// Checked against UserStorage.QUALITY_HIGH by shadow and effect listeners.
    /// </summary>
    public float quality;
    public TutorialFocusType tutorialFocusType;

    public override void Clear()
    {
        base.Clear();
        cpeType = -1;
        stageID = -1;
        pathOrder = -1;
        usable = false;
        immediately = false;
        chapterID = -1;
        characterOnStageMap = null;
        objTF = null;
        objName = string.Empty;
        reward = false;
        characterMoveTime = -1f;
        languageName = string.Empty;
        gatchatResultJson = null;
        popupType = TYPE_POPUP.none;
        trans = null;
        lobbySceneType = LobbySceneType.None;
        userInfo = null;
        selected = false;
        msgID = string.Empty;
        achievementID = -1;
        // Reset to a no-op rather than null so callers can invoke it without checking.
        onMoveEnd = (_stageID) => { return; };
        soundType = SoundType.None;
        num = -1;
        id = -1;
        grade = -1;
        rewardType = TYPE_REWARD.none;
        pos = Vector3.zero;
        // Clear defaults quality to normal, so a reused event with quality unset hides high-only
        // shadows and effects.
        quality = UserStorage.QUALITY_NORMAL;
        tutorialFocusType = TutorialFocusType.None;
    }
}
