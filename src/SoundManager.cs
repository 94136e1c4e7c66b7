using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : SingletonMB<SoundManager> {

    /// <summary>
    /// Remembers the sources of a looping effect together with their authored volumes, which are
    /// restored when the loop fades out.
    /// </summary>
    private class LoopingSound {
        public List<AudioSource> soundList;
        public List<float> originVolumeList;

        public LoopingSound(List<AudioSource> _soundList, List<float> _originVolumeList) {
            soundList = _soundList;
            originVolumeList = _originVolumeList;
        }
    }

    #region private 멤버 변수

    /// <summary>
    /// 배경음 리소스 경로.
    /// </summary>
    private readonly string BASE_BGM_PATH = "Sound/BGM";
    /// <summary>
    /// 앰비언트 사운드 리소스 경로.
    /// </summary>
    private readonly string BASE_AMBIENT_SOUND_PATH = "Sound/AS";
    /// <summary>
    /// 배경음 리소스의 볼륨값.
    /// </summary>
    private float bgmVolumeSource = 0f;
    /// <summary>
    /// 이전에 재생된 BGM.
    /// </summary>
    private AudioSource oldBgmSound = null;
    /// <summary>
    /// 재생 중인 BGM.
    /// </summary>
    private AudioSource curBgmSound = null;
    /// <summary>
    /// 재생 중인 게임 씬의 BGM.
    /// </summary>
    private AudioSource inGameBgm = null;
    /// <summary>
    /// 씬 스타트 시 자동으로 재생되는 BGM 목록.
    /// </summary>
    private List<AudioSource> curSceneBgmList = null;
    private TYPE_SCENE sceneType = TYPE_SCENE.None;
    /// <summary>
    /// 앰비언트 사운드 리소스의 볼륨값.
    /// </summary>
    private float asVolumeSource = 0f;
    /// <summary>
    /// 이전에 재생된 앰비언트 사운드.
    /// </summary>
    private AudioSource oldAs = null;
    /// <summary>
    /// 재생 중인 앰비언트 사운드.
    /// </summary>
    private AudioSource curAs = null;
    /// <summary>
    /// 재생 중인 게임 씬의 앰비언트 사운드.
    /// </summary>
    private AudioSource inGameAs = null;
    /// <summary>
    /// 텔레포트용 사운드 목록(2차원 차량 | 3차원 차량).
    /// </summary>
    private List<AudioSource> teleportSoundList = null;
    /// <summary>
    /// Holds the one active fade coroutine for each source. Entries are removed when a fade
    /// finishes or is replaced.
    /// </summary>
    private Dictionary<AudioSource, Coroutine> fadeInOutCoroutines = new Dictionary<AudioSource, Coroutine>();
    /// <summary>
    /// UI SFX 목록.
    /// </summary>
    private Dictionary<SoundType, GameObject> uiSfxList = new Dictionary<SoundType, GameObject>();
    /// <summary>
    /// 재생 중인 SFX 목록.
    /// </summary>
    private List<AudioSource> playingSfxList = new List<AudioSource>();
    /// <summary>
    /// Update문에서 획득할 재생 중인 SFX 목록.
    /// </summary>
    private List<AudioSource> playingSfxListForUpdate = new List<AudioSource>();
    /// <summary>
    /// 현재 캐릭터.
    /// </summary>
    private CarControl carCtrl = null;
    /// <summary>
    /// 인게임 차량 캐릭터 사운드 테이블.
    /// </summary>
    private InGameSfxRepositoryBase inGameSfxRepositoryBase = null;
    /// <summary>
    /// 차량 캐릭터 사운드 저장소.
    /// </summary>
    private SolvonorSfxRepository solvonorSfxRepository = null;
    /// <summary>
    /// 텔레포트용 사운드의 볼륨값 목록.
    /// </summary>
    private List<float> teleportSoundSourceVolumeList = new List<float>(2);
    /// <summary>
    /// 유저가 설정한 배경음의 볼륨값.
    /// </summary>
    private float baseVolumeBgm = 0f;
    /// <summary>
    /// 유저가 설정한 효과음의 볼륨값.
    /// </summary>
    private float baseVolumeSfx = 0f;
    /// <summary>
    /// BGM 음소거 상태.
    /// </summary>
    private bool mute = false;

    // loop 판정인 사운드 목록.
    private Dictionary<SoundType, LoopingSound> loopingSounds = new Dictionary<SoundType, LoopingSound>();
    // 오브젝트 조작 시 사운드를 유지하기 위해 판정이 되는 사운드.
    private SoundType oldItemUsingSound = SoundType.None;

    #endregion

    #region Public 메서드

    /// <summary>
    /// 음악 이름 가져오는 함수.
    /// </summary>
    /// <returns>배경 음악 이름을 반환.</returns>
    public static string GetDefaultBgmName() {
        return "BGM_GameStage";
    }

    /// <summary>
    /// SoundManager초기화.
    /// </summary>
    /// <param name="_sceneType">씬의 타입.</param>
    public void Init(TYPE_SCENE _sceneType) {
        // Init clears the UI sound tables before registering listeners. It is meant to be called
        // once for each manager, because AddListeners does not remove listeners that were added
        // before.
        Reset();
        sceneType = _sceneType;
        AddListeners();
    }

    /// <summary>
    /// 배경음 재생 by 배경음 리소스 리스트.
    /// 씬 스타트 시 자동으로 재생되는 배경음은 curBgmList에 추가되고 하나의 배경음이 종료되면 다른 배경음이 재생되도록 함수를 호출한다.
    /// </summary>
    /// <param name="_bgmList">배경음 리소스 리스트.</param>
    public void PlayBgm(List<AudioSource> _bgmList) {
        // 기존에 재생되고 있던 배경음 종료.
        RemoveBgms();

        // The list passed in is kept and changed directly: Update removes finished tracks from it,
        // and RemoveBgms clears it.
        curSceneBgmList = _bgmList;

        for (int i = 0; i < curSceneBgmList.Count; i++) {
            curSceneBgmList[i].transform.parent = transform;
            // BGM ignores AudioListener.volume, which serves as the effect volume and effect mute.
            // Music is controlled only through each source's own volume.
            curSceneBgmList[i].ignoreListenerVolume = true;
        }

        // 리스트의 첫 번째 배경음 재생.
        PlaySound_BGM(curSceneBgmList[0]);
    }

    /// <summary>
    /// 배경음 점차 크게 재생.
    /// </summary>
    public void FadeInBgm() {
        FadeIn(curBgmSound, GetBgmVolume());
        FadeIn(curAs, GetAmbientSoundVolume());
    }

    /// <summary>
    /// 배경음 점차 작게 재생.
    /// </summary>
    public void FadeOutBgm() {
        FadeOut(curBgmSound, GetBgmVolume(), false);
        FadeOut(curAs, GetAmbientSoundVolume(), false);
    }

    /// <summary>
    /// 배경음 음소거.
    /// </summary>
    public void MuteBgm() {
        // curBgmSound is not null-checked here, so this needs a BGM to be playing.
        curBgmSound.volume = 0f;
        if (null != curAs) {
            curAs.volume = 0f;
        }
        if (false == curSceneBgmList.IsNullOrEmpty()) {
            for (int i = 0; i < curSceneBgmList.Count; i++) {
                curSceneBgmList[i].volume = 0f;
            }
        }
        // The flag is checked only when the next playlist track starts, so that track also starts
        // silent.
        mute = true;
    }

    /// <summary>
    /// 음소거 배경음 원복.
    /// </summary>
    public void RestoreMuteBgm() {
        curBgmSound.volume = GetBgmVolume();
        if (null != curAs) {
            curAs.volume = GetAmbientSoundVolume();
        }
        if (false == curSceneBgmList.IsNullOrEmpty()) {
            for (int i = 0; i < curSceneBgmList.Count; i++) {
                curSceneBgmList[i].volume = GetBgmVolume();
            }
        }
        mute = false;
    }

    /// <summary>
    /// SFX 음소거.
    /// </summary>
    public void MuteSfx() {
        // Effects are muted through the global listener volume. Only sources with
        // ignoreListenerVolume set, meaning BGM and ambient sound, are unaffected.
        AudioListener.volume = 0f;
    }

    /// <summary>
    /// 음소거 SFX 원복.
    /// </summary>
    public void RestoreMuteSfx() {
        // The restore uses the stored setting, not a value saved at mute time.
        AudioListener.volume = baseVolumeSfx;
    }

    /// <summary>
    /// 배경음 정지.
    /// </summary>
    public void StopBgm() {
        RemoveBgms();
    }

    /// <summary>
    /// 앰비언트 사운드 정지.
    /// </summary>
    public void StopAs() {
        // Only the current ambient sound is destroyed. inGameAs is just released, so if it was
        // never played, its object remains under this manager.
        if (null != curAs) {
            RemoveSound(curAs);
        }
        curAs = null;
        inGameAs = null;
    }

    /// <summary>
    /// 획득한 오브젝트 사운드 재생.
    /// </summary>
    /// <param name="_soundPrefab">사운드 오브젝트.</param>
    public void PlaySound(GameObject _soundPrefab) {
        PlaySound(_soundPrefab, null);
    }

    /// <summary>
    /// 획득한 오브젝트 사운드 재생.
    /// </summary>
    /// <param name="_soundPrefab">사운드 오브젝트.</param>
    /// <param name="_pivot">사운드를 작동시킬 오브젝트의 트랜스폼</param>
    public void PlaySound(GameObject _soundPrefab, Transform _pivot) {
        // This plays immediately and is tracked, so Update recycles the sound once it stops.
        AudioSource s = PrefabUtil.CreateSfx(_soundPrefab);
        s.Play();
        playingSfxList.Add(s);

        if (null != _pivot) {
            s.transform.parent = _pivot;
            s.transform.localPosition = Vector3.zero;
            s.transform.localScale = Vector3.one;
            s.transform.localRotation = Quaternion.identity;
        }
    }

    #endregion

    #region Private 메서드

    /// <summary>
    /// MonoBehaviour.Awake.
    /// </summary>
    private void Awake() {

        // Settings are read once at startup. Later changes come in through the volume change
        // events.
        baseVolumeBgm = UserStorage.Setting.bgmVolume;
        baseVolumeSfx = UserStorage.Setting.sfxVolume;

        AudioListener.volume = baseVolumeSfx;
    }

    /// <summary>
    /// MonoBehaviour.Update.
    /// </summary>
    private void Update() {

        // The live list is copied first because RemoveSound changes playingSfxList while this loop
        // walks over it.
        playingSfxListForUpdate.Clear();
        for (int i = 0; i < playingSfxList.Count; i++) {
            playingSfxListForUpdate.Add(playingSfxList[i]);
        }

        for (int i = 0; i < playingSfxListForUpdate.Count; i++) {
            // Entries that were destroyed outside this class show up as null here and are still
            // removed from the tracking list.
            if (null == playingSfxListForUpdate[i] || false == playingSfxListForUpdate[i].isPlaying) {
                RemoveSound(playingSfxListForUpdate[i]);
            }
        }

        // Scene playlist tracks move on when one finishes. The in-game BGM is excluded so it is
        // not removed from the list and replaced when it stops.
        if (curBgmSound != inGameBgm && null != curBgmSound &&
            !curBgmSound.isPlaying) {
            // The finished track is dropped from the list, so the first entry is always the next
            // one to play. Once the list is empty, playback stops.
            curSceneBgmList.Remove(curBgmSound);
            if (0 < curSceneBgmList.Count) {
                PlaySound_NextBGM(curSceneBgmList[0]);
            }
        }
    }

    /// <summary>
    /// 사운드 종료.
    /// </summary>
    /// <param name="_sound">종료할 사운드.</param>
    private void RemoveSound(AudioSource _sound) {
        // Sources created through PrefabUtil and added to playingSfxList go back to the pool. Any
        // other source, such as BGM or ambient sound, is destroyed.
        if (playingSfxList.Contains(_sound)) {
            if ((null != _sound) && (null != _sound.gameObject)) {
                _sound.gameObject.Recycle();
            }
            playingSfxList.Remove(_sound);
        } else {
            if (null != _sound && null != _sound.gameObject) {
                Destroy(_sound.gameObject);
            }
        }
    }

    /// <summary>
    /// 모든 SFX 사운드 종료.(인게임 진행중 게임 종료.)
    /// </summary>
    private void RemoveAllSfx() {
        // Every tracked effect is destroyed instead of recycled here. This loop assumes no entry
        // has already been destroyed.
        for (int i = 0; i < playingSfxList.Count; i++) {
            Destroy(playingSfxList[i].gameObject);
        }
        playingSfxList.Clear();
    }

    /// <summary>
    /// 이벤트리스너를 추가합니다.
    /// </summary>
    void AddListeners() {

        // 배경음 볼륨이 조절될 경우
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_BGM_VOLUME, OnChangeBgmVolume);

        // 효과음 볼륨이 조절될 경우
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_SFX_VOLUME, OnChangeSfxVolume);

        // 인게임 종료를 클릭했을 경우
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_EXIT_INGAME, OnClickExitInGame);

        // UI 사운드 재생은 통합으로 처리
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.PLAY_SFX_UI, OnPlaySfx_UI);

        // 팝업 오프닝 트윈 시작
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.START_POPUP_OPENING_TWEEN, OnStartOpeningPopup);

        // 팝업 클로징 트윈 시작
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.START_POPUP_CLOSING_TWEEN, OnStartClosingPopup);

        // 아이템 정보 출력
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.ITEM_INFO_OPEN, OnItemInfoOpen);

        // 아이템 정보 숨김
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.ITEM_INFO_CLOSE, OnItemInfoClose);

        // 버튼 선택
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_OBJECT_BUTTON, OnClickObjectButton);

        // 스테이지 실행
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_LOBBY_ADV_STAGE, OnClickLobbyAdvStage);

        // 스핀 화살표 이동
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.HIT_SPIN_ARROW, OnHitSpinArrow);

        // 안드로이드 뒤로가기 버튼
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_ANDROID_BACK_BUTTON, OnClickAndroidBackButton);

        // 챕터 포커스 변경
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_CHAPTER_FOCUS, OnChangeChapterFocus);

        // 튜토리얼 클릭
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_TUTORIAL, OnClickTutorial);

        // 씬이 변경될 경우
        G.ED.AddEventListener<ESceneEvent>(SolvonorEventType.SCENE_CHANGE, OnChangeScene);

        // 게임씬 로딩 완료시
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.COMPLETE_INGAME_STAGE_LOAD, OnCompleteInGameStageLoad);

        // 큐비 생성시
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.CAR_INIT, OnSolvonorInit);

        // 게임 시작 시
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.GAME_START, OnGameStart);

        // 스테이지가 변경될 경우
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.CHANGE_STAGE, OnChangeStage);

        // 게임오버 시
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.GAME_OVER_FX, OnDamage);

        // 연료 없어지면
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.ENERGY_EMPTY, OnEnergyEmpty);

        // 게임모드별(패스권) 연료 남는 거 표시될 때
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.BATTERY_REVIVE_SHOW, OnBatteryReviveShow);
        // 캐릭터에게 연출용 SFX 명령 시.(하늘나라ON, 신문, 캡슐체인지 1단계, 캡슐체인지 2단계, 변신 체인지, 창문 열기)
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.PLAY_ANI_SOUND, OnPlayAniSound);
        // 애니메이션 오브젝트가 SFX 명령할 시. TYPE_ANI: uDrawPoster, gTumbler1, gTumbler2, gFireSign_Up, gFireSign_Down
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.PLAY_ANI_SOUND_OBSTACLE, OnPlayAniSoundObstacle);
        // 애니메이션을 통해 차량 캐릭터 스텝 돌리기.
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.PLAY_FOOT_STEP_SOUND, OnPlayFootStepSound);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.PLAY_FOOT_STEP_LEFT_SOUND, OnPlayFootStepLeftSound);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.PLAY_FOOT_STEP_RIGHT_SOUND, OnPlayFootStepRightSound);
        // 팻말결과 적용
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.FIRE_SIGN_RESULT, OnFireSignResult);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.FIRE_SIGN_RESULT_FANFARE, OnFireSignResultFanfare);
        // 플라잉 방지벽 페널티
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.START_FLYING_BY_OBSTACLE, OnStartFlyingByObstacle);
        // 게임에 들어오는 장애물 레파지토리에 SoundType 저장.
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.INIT_OBSTACLE, OnInitObstacle);
        // Control obstacles use the same handler, so their sound types go into the same obstacle
        // repository.
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.INIT_OBSTACLE_CONTROL, OnInitObstacle);
        // 게임에 들어오는 기믹 레파지토리에 SoundType 저장
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.INIT_GIMMICK, OnInitGimmick);
        // 클리어 UI
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.INGAME_CLEAR, OnInGameClear);
        // 실패 UI 열림
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.INGAME_FAIL, OnInGameFail);
        // 변형 장애물이 아이템으로 변경되어 끝났을 때
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.END_CHANGING_OBSTACLE_INTO_ITEM, OnEndChangingObstacleIntoItem);


        // 차량 캐릭터 점프
        G.ED.AddEventListener<EJumpEvent>(SolvonorEventType.JUMP, OnJump);
        // 차량 체크포인트 통과(x, o)
        G.ED.AddEventListener<EActionEvent>(SolvonorEventType.CHECK_POINT, OnCheckPoint);

        // 차량 체크포인트 통과(o)(왼쪽)
        G.ED.AddEventListener<EActionEvent>(SolvonorEventType.CHECK_POINT_LEFT_ON, OnCheckPointLeftOn);

        // 차량 체크포인트 통과(o)(오른쪽)
        G.ED.AddEventListener<EActionEvent>(SolvonorEventType.CHECK_POINT_RIGHT_ON, OnCheckPointRightOn);
        // 텔레포트 START, END
        G.ED.AddEventListener<EActionEvent>(SolvonorEventType.TELEPORT_START, OnTeleportStart);
        G.ED.AddEventListener<EActionEvent>(SolvonorEventType.TELEPORT_END, OnTeleportEnd);
        // 시간제한.
        G.ED.AddEventListener<EActionEvent>(SolvonorEventType.PAUSE_START, OnPauseStart);
        G.ED.AddEventListener<EActionEvent>(SolvonorEventType.PAUSE_END, OnPauseEnd);
        // 팻말 클리어.
        G.ED.AddEventListener<EActionEvent>(SolvonorEventType.TURN, OnTurn);
        G.ED.AddEventListener<EActionEvent>(SolvonorEventType.TURN_NOT_FIRST, OnTurnNotFirst);
        // 연속 이벤트 알파벳.
        G.ED.AddEventListener<EActionEvent>(SolvonorEventType.COMBO, OnCombo);

        // 니트로가 발생 할 경우
        G.ED.AddEventListener<EFeverEvent>(SolvonorEventType.FEVER_START, OnNitro);
        // One handler serves both fever events and tells them apart by the event's type field.
        G.ED.AddEventListener<EFeverEvent>(SolvonorEventType.FEVER_END, OnNitro);

        // 장애물을 무시 했을 경우
        G.ED.AddEventListener<EHitObstacleEvent>(SolvonorEventType.IGNORE_OBSTACLE, OnEvent_IgnoreObstacle);

        // 장애물에 폭발 효과
        G.ED.AddEventListener<EHitObstacleEvent>(SolvonorEventType.EXPLOSION_OBSTACLE, OnEvent_ExplosionObstacle);

        // 장애물에 맞았을 경우
        G.ED.AddEventListener<EHitObstacleEvent>(SolvonorEventType.HIT_OBSTACLE, OnEvent_HitObstacle);

        // 장애물에 부딫혔을 경우
        G.ED.AddEventListener<EHitObstacleEvent>(SolvonorEventType.CRASH_OBSTACLE, OnEvent_CrashObstacle);

        // 눌려발 경우
        G.ED.AddEventListener<EHitObstacleEvent>(SolvonorEventType.PRESS_OBSTACLE, OnEvent_PressObstacle);

        // 점수를 획득할 경우
        G.ED.AddEventListener<EHitItemEvent>(SolvonorEventType.SCORE, OnGetScore);

        // 큰 점수를 획득할 경우
        G.ED.AddEventListener<EHitItemEvent>(SolvonorEventType.BIG_SCORE, OnGetBigScore);

        // 배터리를 획득할 경우
        G.ED.AddEventListener<EHitItemEvent>(SolvonorEventType.BATTERY, OnGetBattery);

        // 필드 아이템을 획득할 경우
        G.ED.AddEventListener<EHitItemEvent>(SolvonorEventType.FIELD_ITEM, OnGetItem);

        // 코인을 획득할 경우
        G.ED.AddEventListener<EHitItemEvent>(SolvonorEventType.COIN, OnGetCoin);

        // 큰 코인을 획득할 경우
        G.ED.AddEventListener<EHitItemEvent>(SolvonorEventType.BIG_COIN, OnGetBigCoin);

        // 게임에서 연료가 매우 적을경우
        G.ED.AddEventListener<EBatteryEvent>(SolvonorEventType.ENERGY_ONE_REMAIN, OnEnergyOneRemain);
        //아이템 실제 동작 했을 때.
        // 실드
        G.ED.AddEventListener<EParamEvent>(SolvonorEventType.START_SHIELD, OnStartShield);
        G.ED.AddEventListener<EParamEvent>(SolvonorEventType.END_SHIELD, OnEndShield);
        // 자이언트
        G.ED.AddEventListener<EParamEvent>(SolvonorEventType.START_GIANT, OnStartGiant);
        G.ED.AddEventListener<EParamEvent>(SolvonorEventType.END_GIANT, OnEndGiant);
        // 2배.
        G.ED.AddEventListener<EParamEvent>(SolvonorEventType.START_SCORE2x, OnStartScore2x);
        G.ED.AddEventListener<EParamEvent>(SolvonorEventType.END_SCORE2x, OnEndScore2x);
        // 자석.
        G.ED.AddEventListener<EParamEvent>(SolvonorEventType.START_MAGNET, OnStartMagnet);
        G.ED.AddEventListener<EParamEvent>(SolvonorEventType.END_MAGNET, OnEndMagnet);
    }

    /// <summary>
    /// 멤버변수 초기화.
    /// </summary>
    private void Reset() {
        uiSfxList.Clear();
        inGameAs = null;
        inGameBgm = null;
    }

    /// <summary>
    /// 배경음 목록 생성.
    /// </summary>
    /// <returns>배경음 리소스 목록 리턴.</returns>
    private List<AudioSource> CreateBgmList() {
        List<string> bgmNameList = new List<string>();
        List<AudioSource> bgmList = new List<AudioSource>();

        // 씬 타입이 타이틀이면 배경음 리소스 BGM_Title와, BGM_Title_1을 목록에 추가.
        if (sceneType == TYPE_SCENE.Title) {
            bgmNameList.Add("BGM_Title");
            bgmNameList.Add("BGM_Title_1");
        }
        // 씬 타입이 타이틀이 아니면 기본적으로 재생하게 되는 배경음 리소스를 목록에 추가.
        else {
            bgmNameList.Add(GetBgmName(sceneType));
        }

        for (int i = 0; i < bgmNameList.Count; i++) {
            bgmList.Add(CreateBGM(bgmNameList[i]));
        }

        return bgmList;
    }

    /// <summary>
    /// 배경음 리소스 생성(bundle).
    /// </summary>
    /// <param name="_bgmName">배경음 리소스 이름.</param>
    /// <returns>생성한 배경음 리소스 리턴.</returns>
    private AudioSource CreateBGM(string _bgmName) {
        AudioSource bgm = null;

        string bundleName = AssetBundleSettings.instance.GetBundleName(_bgmName);

        // With no bundle mapping, the clip is loaded from the Resources path under Sound/BGM.
        // Otherwise it is loaded from the named bundle.
        if (string.IsNullOrEmpty(bundleName)) {
            bgm = ResourceAssetService.CreateAudioSource(transform, string.Format("{0}/{1}", BASE_BGM_PATH, _bgmName), string.Empty);
        } else {
            bgm = ResourceAssetService.CreateAudioSource(transform, _bgmName, bundleName);
        }

        if (null == bgm) { return null; }

        bgm.ignoreListenerVolume = true;

        return bgm;
    }

    /// <summary>
    /// 게임 씬 배경음 리소스 생성.
    /// </summary>
    /// <param name="_bgmName">배경음 리소스 이름.</param>
    /// <returns>생성한 배경음 리소스 리턴.</returns>
    private AudioSource CreateGameBGM(string _bgmName) {
        AudioSource bgm = CreateBGM(_bgmName);

        // This assumes a StageSetting exists in the scene. CreateAmbientSound checks for that, but
        // this method does not.
        StageSetting ss = FindObjectOfType<StageSetting>();
        ss.bgm = bgm.gameObject;

        return bgm;
    }

    /// <summary>
    /// 배경음에 더해지는 앰비언트 사운드 리소스 생성.
    /// </summary>
    /// <returns>생성한 앰비언트 사운드 리턴.</returns>
    private AudioSource CreateAmbientSound() {
        StageSetting ss = FindObjectOfType<StageSetting>();
        if (null == ss) {
            return null;
        }

        AMBIENT_SOUND_TYPE asType = ss.ambientSoundType;
        if (asType == AMBIENT_SOUND_TYPE.None) {
            return null;
        }

        // The resource name comes from the enum name, for example "Sound/AS/AS_" followed by the
        // ambient type.
        string resName = string.Format("{0}/AS_{1}", BASE_AMBIENT_SOUND_PATH, asType.ToString());

        AudioSource AS = ResourceAssetService.CreateAudioSource(transform, resName, string.Empty);

        if (null != AS) {
            AS.ignoreListenerVolume = true;
            // The authored volume is kept as the base for GetAmbientSoundVolume before it is
            // overwritten.
            asVolumeSource = AS.volume;
            AS.volume = GetAmbientSoundVolume();
        }

        return AS;
    }

    /// <summary>
    /// UI SFX 리소스 셋업(InitSFX_Lobby_Result).
    /// </summary>
    private void InitSFX_Lobby() {
        GameObject sLobbyMove = ResourceAssetService.Load<GameObject>("Sound/SFX/SFX_Lobby_Rotation");
        ObjectPoolExtensions.CreatePool(sLobbyMove, 6);
        uiSfxList.Add(SoundType.LobbyRotation, sLobbyMove);

        GameObject sObjectButton = ResourceAssetService.Load<GameObject>("Sound/SFX/SFX_ObjectButton");
        ObjectPoolExtensions.CreatePool(sObjectButton, 1);
        uiSfxList.Add(SoundType.ObjectButton, sObjectButton);

        GameObject sLobbyAdvStageSelection = ResourceAssetService.Load<GameObject>("Sound/SFX/SFX_LobbyAdvStageSelection");
        ObjectPoolExtensions.CreatePool(sLobbyAdvStageSelection, 1);
        uiSfxList.Add(SoundType.LobbyAdvStageSelection, sLobbyAdvStageSelection);

        GameObject sHitSpinArrow = ResourceAssetService.Load<GameObject>("Sound/SFX/SFX_HitSpinArrow");
        ObjectPoolExtensions.CreatePool(sHitSpinArrow, 7);
        uiSfxList.Add(SoundType.HitSpinArrow, sHitSpinArrow);

        GameObject sChangeChapterFocus = ResourceAssetService.Load<GameObject>("Sound/SFX/SFX_ChangeChapterFocus");
        ObjectPoolExtensions.CreatePool(sChangeChapterFocus, 6);
        uiSfxList.Add(SoundType.ChangeChapterFocus, sChangeChapterFocus);
    }

    /// <summary>
    /// UI SFX 리소스 셋업(InitSFX_Tutorial).
    /// </summary>
    private void InitSFX_Tutorial() {
        GameObject sTutorialClick = ResourceAssetService.Load<GameObject>("Sound/SFX/SFX_TutorialClick");
        ObjectPoolExtensions.CreatePool(sTutorialClick, 1);
        uiSfxList.Add(SoundType.TutorialClick, sTutorialClick);
    }

    /// <summary>
    /// UI SFX 리소스 셋업(InitSFX_Common_UI).
    /// </summary>
    private void InitSFX_Common_UI() {
        GameObject sPopUpOpen = ResourceAssetService.Load<GameObject>("Sound/SFX/SFX_PopupOpen");
        ObjectPoolExtensions.CreatePool(sPopUpOpen, 2);
        uiSfxList.Add(SoundType.PopupOpen, sPopUpOpen);

        GameObject sGetKey = ResourceAssetService.Load<GameObject>("Sound/SFX/SFX_GetKey");
        ObjectPoolExtensions.CreatePool(sGetKey, 2);
        uiSfxList.Add(SoundType.GetKey, sGetKey);

        GameObject sPopUpDrop = ResourceAssetService.Load<GameObject>("Sound/SFX/SFX_PopupDrop");
        ObjectPoolExtensions.CreatePool(sPopUpDrop, 2);
        uiSfxList.Add(SoundType.PopupDrop, sPopUpDrop);

        GameObject sPopUpReward = ResourceAssetService.Load<GameObject>("Sound/SFX/SFX_PopupReward");
        ObjectPoolExtensions.CreatePool(sPopUpReward, 2);
        uiSfxList.Add(SoundType.PopupReward, sPopUpReward);

        GameObject sPopUpClose = ResourceAssetService.Load<GameObject>("Sound/SFX/SFX_PopupClose");
        ObjectPoolExtensions.CreatePool(sPopUpClose, 2);
        uiSfxList.Add(SoundType.PopupClose, sPopUpClose);


        GameObject sMoveSFX = ResourceAssetService.Load<GameObject>("Sound/SFX/SFX_Move");
        ObjectPoolExtensions.CreatePool(sMoveSFX, 1);
        uiSfxList.Add(SoundType.Move, sMoveSFX);

        GameObject sGetCubistal = ResourceAssetService.Load<GameObject>("Sound/SFX/SFX_GetCubistal");
        ObjectPoolExtensions.CreatePool(sGetCubistal, 1);
        uiSfxList.Add(SoundType.GetCubistal, sGetCubistal);

        GameObject sItemInfoOpen = ResourceAssetService.Load<GameObject>("Sound/SFX/SFX_ItemInfoOpen");
        ObjectPoolExtensions.CreatePool(sItemInfoOpen, 3);
        uiSfxList.Add(SoundType.ItemInfoOpen, sItemInfoOpen);

        GameObject sItemInfoClose = ResourceAssetService.Load<GameObject>("Sound/SFX/SFX_ItemInfoClose");
        ObjectPoolExtensions.CreatePool(sItemInfoClose, 3);
        uiSfxList.Add(SoundType.ItemInfoClose, sItemInfoClose);

        GameObject sAndroidBackButton = ResourceAssetService.Load<GameObject>("Sound/SFX/SFX_AndroidBackButton");
        ObjectPoolExtensions.CreatePool(sAndroidBackButton, 1);
        uiSfxList.Add(SoundType.AndroidBackButton, sAndroidBackButton);
    }

    /// <summary>
    /// 유저가 설정한 볼륨에 배경음 리소스의 볼륨 중첩하여, 최종 배경음 볼륨 리턴.
    /// </summary>
    /// <returns>최종 배경음 볼륨 리턴.</returns>
    private float GetBgmVolume() {
        // The final BGM volume is the clip's authored volume times the user setting. For example,
        // 0.8 × 0.5 = 0.4.
        return bgmVolumeSource * baseVolumeBgm;
    }

    /// <summary>
    /// 유저가 설정한 볼륨에 앰비언트 사운드 리소스의 볼륨 중첩하여, 최종 앰비언트 사운드 볼륨 리턴.
    /// </summary>
    /// <returns>최종 앰비언트 사운드 볼륨 리턴.</returns>
    private float GetAmbientSoundVolume() {
        // Ambient sound is scaled by the effect volume setting, not the music setting. For
        // example, 0.6 × 0.5 = 0.3.
        return asVolumeSource * baseVolumeSfx;
    }

    /// <summary>
    /// 앰비언트 사운드 재생.
    /// </summary>
    /// <param name="_as">재생할 앰비언트 사운드.</param>
    private void PlaySound_Ambient(AudioSource _as) {
        // A null argument fades the current ambient sound out and destroys it, leaving none.
        oldAs = curAs;
        curAs = _as;

        // 이전 앰비언트 사운드를 FadeOut한다.
        if (null == curAs) {
            FadeOut(oldAs, GetAmbientSoundVolume(), true);
            return;
        }

        // 재생 중인 앰비언트 사운드가 있다면 FadeOut 후 새로운 앰비언트 사운드를 FadeIn한다.
        if (null != oldAs) {
            StartCoroutine(CrossFadeBgm(curAs, oldAs, GetAmbientSoundVolume(), true));
        }
        else {
            curAs.volume = GetAmbientSoundVolume();
            curAs.Play();
        }
    }

    /// <summary>
    /// 배경음 재생.
    /// </summary>
    /// <param name="_bgm">재생할 배경음.</param>
    private void PlaySound_BGM(AudioSource _bgm) {
        // The previous track is kept so it can be crossfaded out. A null argument only fades the
        // old track out and destroys it.
        oldBgmSound = curBgmSound;
        curBgmSound = _bgm;

        if (null == curBgmSound) {
            FadeOut(oldBgmSound, GetBgmVolume(), true);
            return;
        }

        // The clip's authored volume is captured before it is overwritten, because GetBgmVolume
        // builds on it.
        bgmVolumeSource = curBgmSound.volume;

        if (null != oldBgmSound) {
            StartCoroutine(CrossFadeBgm(curBgmSound, oldBgmSound, GetBgmVolume(), true));
        }
        else {
            curBgmSound.volume = GetBgmVolume();
            curBgmSound.Play();
        }
    }

    /// <summary>
    /// 다음 차례인 BGM 시작하기(Crossfade).
    /// </summary>
    /// <param name="_bgm"></param>
    private void PlaySound_NextBGM(AudioSource _bgm) {
        // Unlike PlaySound_BGM, this starts the next track at full volume at once while the old
        // one fades out. It also keeps the existing bgmVolumeSource, so every track in a playlist
        // shares the first track's base volume.
        oldBgmSound = curBgmSound;
        curBgmSound = _bgm;
        if (null != oldBgmSound) {
            FadeOut(oldBgmSound, GetBgmVolume(), true);
        }

        if (mute) {
            curBgmSound.volume = 0f;
        }
        else {
            curBgmSound.volume = GetBgmVolume();
        }

        curBgmSound.Play();
    }

    /// <summary>
    /// 게임 이전에 선택된 씬에 있는 배경음 재생.
    /// </summary>
    /// <param name="_bgm">생성된 배경음.</param>
    private void PlaySound_GameBGM(AudioSource _bgm) {
        // The in-game BGM replaces curBgmSound with no fade. Any earlier BGM is expected to have
        // been faded out already during the scene change.
        curBgmSound = _bgm;

        // A new list is always made, so MuteBgm and RestoreMuteBgm also reach the in-game track.
        curSceneBgmList = new List<AudioSource>();

        if (null == curBgmSound) { return; }

        curSceneBgmList.Add(curBgmSound);

        bgmVolumeSource = curBgmSound.volume;
        curBgmSound.volume = GetBgmVolume();
        curBgmSound.Play();
    }

    /// <summary>
    /// 차량 캐릭터 사운드 재생.
    /// </summary>
    /// <param name="_soundType">재생할 사운드 타입.</param>
    /// <returns></returns>
    private List<AudioSource> PlaySound_SFX_Solvonor(SoundType _soundType) {
        List<AudioSource> audioList = new List<AudioSource>();

        // Two sources can play for one event: the shared in-game sound and the car's own sound.
        // Either may be missing. The returned list holds only the ones that were created.
        AudioSource inGameSfx = PrefabUtil.CreateSfx(inGameSfxRepositoryBase.GetSoundPrefab(_soundType));
        if (null != inGameSfx) {
            audioList.Add(inGameSfx);
        }
        if (null != solvonorSfxRepository) {
            AudioSource solvonorSfx = PrefabUtil.CreateSfx(solvonorSfxRepository.GetSoundPrefab(_soundType));
            if (null != solvonorSfx) {
                audioList.Add(solvonorSfx);
            }
        }

        for (int i = 0; i < audioList.Count; i++) {
            audioList[i].Play();
            playingSfxList.Add(audioList[i]);
        }

        return audioList;
    }

    /// <summary>
    /// 장애물 사운드 재생.
    /// </summary>
    /// <param name="_soundType">재생할 사운드 타입.</param>
    private void PlaySound_SFX_Obstacle(SoundType _soundType) {
        PlaySound_SFX_Obstacle(_soundType, null);
    }

    /// <summary>
    /// 장애물 사운드 재생.
    /// </summary>
    /// <param name="_soundType">재생할 사운드 타입.</param>
    /// <param name="_pivot">사운드를 작동시킬 오브젝트의 트랜스폼</param>
    private void PlaySound_SFX_Obstacle(SoundType _soundType, Transform _pivot) {
        AudioSource audio = PrefabUtil.CreateSfx(ObstacleSfxRepository.instance.GetSoundPrefab(_soundType));

        if (null != audio) {
            audio.Play();
            playingSfxList.Add(audio);

            if (null != _pivot) {
                audio.transform.parent = _pivot;
                audio.transform.localPosition = Vector3.zero;
                audio.transform.localScale = Vector3.one;
                audio.transform.localRotation = Quaternion.identity;
            }
        }
    }

    /// <summary>
    /// 기믹 사운드 재생.
    /// </summary>
    /// <param name="_soundType">재생할 사운드 타입.</param>
    private void PlaySound_SFX_Gimmick(SoundType _soundType) {
        AudioSource audio = PrefabUtil.CreateSfx(GimmickSfxRepository.instance.GetSoundPrefab(_soundType));

        if (null != audio) {
            audio.Play();
            playingSfxList.Add(audio);
        }
    }

    /// <summary>
    /// 알파벳 사운드 재생.
    /// </summary>
    /// <param name="comboNum">콤보 개수.</param>
    private void PlaySound_SFX_Combo(int comboNum) {
        // The prefab depends on the combo count. A null result is not handled.
        AudioSource audio = PrefabUtil.CreateSfx(inGameSfxRepositoryBase.GetComboSfxPrefab(comboNum));

        audio.Play();
        playingSfxList.Add(audio);
    }

    /// <summary>
    /// UI SFX 재생.
    /// </summary>
    /// <param name="_soundType">재생할 사운드 타입.</param>
    private void PlaySound_SFX_UI(SoundType _soundType) {
        // UI sounds play only if their prefab was registered for the current scene. A missing type
        // is logged and skipped.
        if (!uiSfxList.ContainsKey(_soundType)) {
            Debug.LogError(string.Format("There is no sound( {0} )", _soundType));
            return;
        }

        AudioSource audio = PrefabUtil.CreateSfx(uiSfxList[_soundType]);
        audio.Play();
        playingSfxList.Add(audio);
    }

    /// <summary>
    /// 인게임 UI SFX 재생.
    /// </summary>
    /// <param name="_soundType">재생할 사운드 타입.</param>
    private void PlaySound_SFX_UI_InGame(SoundType _soundType) {
        AudioSource audio = PrefabUtil.CreateSfx(inGameSfxRepositoryBase.GetSoundPrefab(_soundType));
        if (null == audio) {
            Debug.LogError(string.Format("There is no sound( {0} )", _soundType));
            return;
        }
        audio.Play();
        playingSfxList.Add(audio);
    }

    /// <summary>
    /// loop SFX 재생.
    /// </summary>
    /// <param name="_soundType">재생할 사운드 타입</param>
    private void PlayLoopingSound(SoundType _soundType) {
        // A looping type that is already running is not started a second time, so repeated start
        // events do not stack loops.
        if (loopingSounds.ContainsKey(_soundType)) {
            return;
        }

        List<AudioSource> loopingAudioList = PlaySound_SFX_Solvonor(_soundType);
        // With no sound for this type, nothing is recorded, and a later StopLoopingSound simply
        // does nothing.
        if (0 == loopingAudioList.Count) {
            return;
        }

        List<float> loopingAudioVolumeList = new List<float>();
        for (int i = 0; i < loopingAudioList.Count; i++) {
            // The authored volumes are saved so the stop fade starts from them, not from whatever
            // the volume is at that moment.
            loopingAudioList[i].loop = true;
            loopingAudioVolumeList.Add(loopingAudioList[i].volume);
        }

        LoopingSound loopingSound = new LoopingSound(loopingAudioList, loopingAudioVolumeList);

        loopingSounds.Add(_soundType, loopingSound);
    }

    private void StopLoopingSound(SoundType _soundType) {
        if (!loopingSounds.ContainsKey(_soundType)) {
            return;
        }

        LoopingSound loopingSound = loopingSounds[_soundType];

        for (int i = 0; i < loopingSound.soundList.Count; i++) {
            // The volume is reset first so the fade-out always starts from the authored level.
            loopingSound.soundList[i].volume = loopingSound.originVolumeList[i];
            FadeOut(loopingSound.soundList[i], loopingSound.originVolumeList[i], true);
        }

        loopingSounds.Remove(_soundType);
    }

    private void StopAllLoopingSound() {
        // The keys are copied first because StopLoopingSound removes entries from the dictionary
        // while this loop runs.
        List<SoundType> stopSoundTypeList = new List<SoundType>();
        foreach (KeyValuePair<SoundType, LoopingSound> kvp in loopingSounds) {
            stopSoundTypeList.Add(kvp.Key);
        }

        for (int i = 0; i < stopSoundTypeList.Count; i++) {
            StopLoopingSound(stopSoundTypeList[i]);
        }
    }

    /// <summary>
    /// 사운드 크게 재생.
    /// </summary>
    /// <param name="sound">재생할 사운드.</param>
    /// <param name="targetVolume">재생 후 볼륨.</param>
    private void FadeIn(AudioSource sound, float targetVolume) {
        if (null == sound) {
            return;
        }

        // 재생하려는 배경음의 FadeOut 코루틴이 있으면 코루틴 종료 후 재생.
        if (fadeInOutCoroutines.ContainsKey(sound)) {
            StopCoroutine(fadeInOutCoroutines[sound]);
            fadeInOutCoroutines.Remove(sound);
        }

        Coroutine coroutine = StartCoroutine(FadeIn_Coroutine(sound, targetVolume));
        if (null != coroutine) {
            fadeInOutCoroutines.Add(sound, coroutine);
        }
    }

    /// <summary>
    /// 사운드 재생 했을 때 볼륨을 점차 증가시킴(코루틴).(FadeInBgm_Coroutine)
    /// </summary>
    ///
    /// <param name="sound">재생할 사운드.</param>
    /// <param name="targetVolume">재생 후 볼륨.</param>
    /// <returns>IEnumerator.</returns>
    private IEnumerator FadeIn_Coroutine(AudioSource sound, float targetVolume) {
        // The fade always starts from silence, whatever the source was playing at before.
        sound.volume = 0f;

        // Each 0.1 second step raises the volume by 5% of the target, so reaching a target of 0.6
        // takes about 20 steps of 0.03, roughly 2 seconds. The last step is clamped to the target.
        float basis = targetVolume * 0.05f;

        while (true) {
            if (null == sound) { yield break; }

            // A target of zero or less ends the fade on the first pass, because the volume has
            // just been set to zero.
            if (targetVolume <= sound.volume) {
                sound.volume = targetVolume;
                break;
            }

            sound.volume += basis;

            yield return new WaitForSeconds(0.1f);
        }

        // The entry is removed only on normal completion. If the sound is destroyed in the middle
        // of a fade, the yield break leaves the destroyed key in the dictionary.
        if (fadeInOutCoroutines.ContainsKey(sound)) {
            fadeInOutCoroutines.Remove(sound);
        }
    }

    /// <summary>
    /// 사운드 작게 재생.
    /// </summary>
    /// <param name="sound">재생할 사운드.</param>
    /// <param name="startVolume">기존 볼륨.</param>
    /// <param name="destroy">종료 여부.</param>
    private void FadeOut(AudioSource sound, float startVolume, bool destroy) {
        if (null == sound) {
            return;
        }

        // 종료하려는 배경음의 FadeIn 코루틴이 있으면 코루틴 종료 후 종료.
        if (fadeInOutCoroutines.ContainsKey(sound)) {
            StopCoroutine(fadeInOutCoroutines[sound]);
            fadeInOutCoroutines.Remove(sound);
        }

        Coroutine coroutine = StartCoroutine(FadeOut_Coroutine(sound, startVolume, destroy));
        if (null != coroutine) {
            fadeInOutCoroutines.Add(sound, coroutine);
        }
    }

    /// <summary>
    /// 사운드 종료했을 때 볼륨을 점차 축소시킴(코루틴).(FadeOutBgm_Coroutine)
    /// </summary>
    ///
    /// <param name="sound">종료할 사운드.</param>
    /// <param name="startVolume">기존 볼륨.</param>
    /// <param name="destroy">종료 여부.</param>
    /// <returns>IEnumerator.</returns>
    private IEnumerator FadeOut_Coroutine(AudioSource sound, float startVolume, bool destroy) {
        // The sound's own volume is saved before the fade and put back at the end, so a pooled or
        // reused source keeps its prefab volume rather than ending at zero.
        float originVolume = sound.volume;

        sound.volume = startVolume;
        // Each 0.1 second step lowers the volume by 5% of the start volume, so a fade from 0.8
        // falls by 0.04 a step and reaches zero after about 20 steps, roughly 2 seconds.
        float basis = startVolume * 0.05f;

        while (true) {
            if (null == sound) { yield break; }

            // When the start volume is zero the step is zero as well, and this check ends the loop
            // at once, so the loop cannot run forever.
            if (sound.volume <= 0f) {
                sound.volume = 0f;
                break;
            }

            sound.volume -= basis;

            yield return new WaitForSeconds(0.1f);
        }

        if (fadeInOutCoroutines.ContainsKey(sound)) {
            fadeInOutCoroutines.Remove(sound);
        }

        // The volume is put back before RemoveSound so that a recycled source comes out of the
        // pool at its original level. The current BGM and ambient sound stay silent after the fade.
        if (destroy || (sound != curBgmSound && sound != curAs)) {
            sound.volume = originVolume;
        }
        if (destroy) {
            RemoveSound(sound);
        }
    }

    /// <summary>
    /// 배경음을 CrossFade로 교체(코루틴).(CrossFadeBgm)
    /// </summary>
    ///
    /// <param name="fadeIn">볼륨을 점차 증가시킬 사운드.</param>
    /// <param name="fadeOut">볼륨을 점차 축소시킬 사운드.</param>
    /// <param name="fadeInTargetVolume">재생 후 볼륨.</param>
    /// <param name="fadeOutDestroy">종료 여부.</param>
    /// <returns>IEnumerator.</returns>
    private IEnumerator CrossFadeBgm(AudioSource fadeIn, AudioSource fadeOut, float fadeInTargetVolume, bool fadeOutDestroy) {
        // The incoming track starts silent and playing, so it is already in sync when it fades in.
        if (null != fadeIn) {
            fadeIn.volume = 0f;
            fadeIn.Play();
        }

        // The outgoing track always fades from the BGM volume, even when this is used for ambient
        // sound.
        FadeOut(fadeOut, GetBgmVolume(), fadeOutDestroy);

        if (null != fadeOut) {
            while (true) {
                // The incoming fade waits until the outgoing track drops below the absolute volume
                // 0.5, which makes the two overlap. If the outgoing track starts below 0.5, the
                // incoming fade begins on the next line.
                if (0.5f > fadeOut.volume) {
                    break;
                }
                yield return new WaitForSeconds(0.1f);
            }
        }

        FadeIn(fadeIn, fadeInTargetVolume);
    }

    /// <summary>
    /// 배경음 리소스 이름 가져오기.
    /// </summary>
    /// <param name="_sceneType">배경 음악 변경할 씬의 종류.</param>
    /// <returns>각 리소스의 배경음 리소스 이름 리턴.</returns>
    private string GetBgmName(TYPE_SCENE _sceneType) {
        string bgmName = string.Empty;

        // 씬 타입이 인게임일 경우, 스테이지에 맞는 리소스 이름 리턴.
        if (IsGameScene(_sceneType)) {
            StageSetting stageSetting = FindObjectOfType<StageSetting>();
            if (null != stageSetting) {
                bgmName = stageSetting.bgmName;
            }
            else {
                // This falls back to the default stage track when the scene has no StageSetting.
                bgmName = GetDefaultBgmName();
            }
        }
        // 그 이외의 경우, 리소스 이름 고정하여 리턴.
        else {
            // Scenes that are not game scenes use a fixed name made from the enum name, such as
            // "BGM_Lobby" for the Lobby scene.
            bgmName = string.Format("BGM_{0}", _sceneType.ToString());
        }
        return bgmName;
    }

    /// <summary>
    /// 게임 씬인지 확인하기.
    /// </summary>
    /// <param name="_sceneType">씬의 종류.</param>
    /// <returns>게임 씬 여부.</returns>
    private bool IsGameScene(TYPE_SCENE _sceneType) {
        // This check has the same body as IsInGame. Both must change together if the set of game
        // scenes changes.
        return (_sceneType == TYPE_SCENE.GameAdventure || _sceneType == TYPE_SCENE.GameRace || TYPE_SCENE.GameCrazy == _sceneType);
    }

    private SoundType GetSoundTypeFromAniSoundType(ANI_SOUND_TYPE _aniSoundType) {
        // This relies on every ANI_SOUND_TYPE name also existing in SoundType. Enum.Parse throws
        // on a name that has no match.
        return (SoundType)System.Enum.Parse(typeof(SoundType), _aniSoundType.ToString());
    }

    #endregion

    #region Event Listener

    /// <summary>
    /// 씬 변경 시 BGM 재생.
    /// </summary>
    /// <param name="_e">씬 변화 이벤트.</param>
    private void OnChangeScene(ESceneEvent _e) {

        // 인트로, 튜토리얼씬은 무시
        if (_e.sceneType == TYPE_SCENE.None || _e.sceneType == TYPE_SCENE.Intro || _e.sceneType == TYPE_SCENE.Tutorial) { return; }

        // Every queued track except the one now playing is removed, so the current track can fade
        // out across the scene change.
        RemoveBgmsExceptPlayingBgm();

        // curBgmSound는 현재 씬의 배경음으로 변경되므로 이전 배경음을 다른 변수에 백업.
        oldBgmSound = curBgmSound;
        oldAs = curAs;

        // Scene 변경할 때, 각 씬에서 시작하는 BGM을 재생한다.
        if (IsInGame(_e.sceneType)) {
            // In game scenes, BGM and ambient sound are not created here. They are created on
            // stage load and started at GAME_START, so the old sounds only fade out.
            if (null != oldBgmSound) {
                FadeOut(oldBgmSound, GetBgmVolume(), true);
                FadeOut(oldAs, GetAmbientSoundVolume(), true);
            }

            if (TG.IsInGameTutorial()) {
                InitSFX_Tutorial();
            }

        }
        else {
            PlaySound_Ambient(CreateAmbientSound());
            curSceneBgmList = CreateBgmList();
            AudioSource playBgm = null;
            // An empty list passes null, which fades the old BGM out without starting a new one.
            if (0 < curSceneBgmList.Count) {
                playBgm = curSceneBgmList[0];
            }
            PlaySound_BGM(playBgm);
        }

        // The UI sound tables are added to on every scene change. Reset, called from Init, clears
        // them. Without it, Dictionary.Add would throw on a key that is already present.
        if (_e.sceneType == TYPE_SCENE.Lobby) {
            InitSFX_Lobby();
        }
        InitSFX_Common_UI();
    }

    private void RemoveBgms() {
        RemoveBgms(false);
        // This full stop also drops the references to the current and in-game BGM, so the next
        // Update does not move the playlist on.
        curBgmSound = null;
        inGameBgm = null;
    }

    private void RemoveBgmsExceptPlayingBgm() {
        RemoveBgms(true);
    }

    private void RemoveBgms(bool _exceptPlayingBgm) {
        if (null != curSceneBgmList) {
            for (int i = 0; i < curSceneBgmList.Count; i++) {
                // The currently playing track is skipped when requested, but the list is still
                // cleared, so that track is no longer referenced by the playlist.
                if (_exceptPlayingBgm && curSceneBgmList[i] == curBgmSound) { continue; }
                RemoveSound(curSceneBgmList[i]);
            }
            curSceneBgmList.Clear();
        }
    }

    private bool IsInGame(TYPE_SCENE _sceneType) {
        // This has the same scene set as IsGameScene.
        return (_sceneType == TYPE_SCENE.GameAdventure || _sceneType == TYPE_SCENE.GameRace || TYPE_SCENE.GameCrazy == _sceneType);
    }

    /// <summary>
    /// 게임씬 로딩 완료시.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnCompleteInGameStageLoad(EGameEvent _e) {
        inGameAs = CreateAmbientSound();
        // The game BGM is created now but started only in OnGameStart. It is also stored in
        // StageSetting.bgm.
        inGameBgm = CreateGameBGM(GetBgmName(sceneType));
    }

    /// <summary>
    /// 큐비 생성시.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnSolvonorInit(EGameEvent _e) {
        carCtrl = _e.carActor;

        inGameSfxRepositoryBase = InGameSfxRepositoryBase.Create();

        solvonorSfxRepository = carCtrl.sfxRepository;
    }

    /// <summary>
    /// 게임 시작 시.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnGameStart(EGameEvent _e) {
        PlaySound_Ambient(inGameAs);
        PlaySound_GameBGM(inGameBgm);
    }

    /// <summary>
    /// 씬이 다음 스테이지로 변경될 경우.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnChangeStage(EGameEvent _e) {
        PlaySound_SFX_Solvonor(SoundType.ScenePortal);
    }

    /// <summary>
    /// 차량 캐릭터 점프.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnJump(EJumpEvent _e) {
        if (_e.isMulti) {
            PlaySound_SFX_Solvonor(SoundType.DoubleJump);
        } else {
            PlaySound_SFX_Solvonor(SoundType.Jump);
        }
    }

    /// <summary>
    /// 유저가 설정한 배경음의 볼륨값 재설정 및 현재 볼륨에 반영.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnChangeBgmVolume(EUIEvent _e) {
        baseVolumeBgm = UserStorage.Setting.bgmVolume;
        if (null != curBgmSound) {
            curBgmSound.volume = GetBgmVolume();
        }
    }

    /// <summary>
    /// 유저가 설정한 효과음의 볼륨값 재설정 및 현재 볼륨에 반영.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnChangeSfxVolume(EUIEvent _e) {
        baseVolumeSfx = UserStorage.Setting.sfxVolume;
        AudioListener.volume = baseVolumeSfx;
        if (null != curAs) {
            curAs.volume = GetAmbientSoundVolume();
        }
    }

    /// <summary>
    /// 인게임 진행중 인게임을 나갔을 경우.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnClickExitInGame(EUIEvent _e) {
        RemoveAllSfx();
        loopingSounds.Clear();
        oldItemUsingSound = SoundType.None;
    }

    /// <summary>
    /// 텔레포트 사운드 재생.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnTeleportStart(EActionEvent _e) {
        // The list is replaced on each start, but the volume list is added to and cleared only on
        // end. Two starts without an end leave volumes out of line with the sounds.
        teleportSoundList = PlaySound_SFX_Solvonor(SoundType.Teleport);

        for (int i = 0; i < teleportSoundList.Count; i++) {
            teleportSoundSourceVolumeList.Add(teleportSoundList[i].volume);
        }
    }

    /// <summary>
    /// 텔레포트 사운드 정지.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnTeleportEnd(EActionEvent _e) {
        for (int i = 0; i < teleportSoundList.Count; i++) {
            // This relies on OnTeleportStart having filled both lists in the same order.
            float originVolume = teleportSoundSourceVolumeList[i];
            teleportSoundList[i].volume = originVolume;
            // The fade does not destroy the sound. Update recycles it once it stops playing.
            FadeOut(teleportSoundList[i], originVolume, false);
        }

        teleportSoundSourceVolumeList.Clear();
    }

    /// <summary>
    /// 팻말 획득 시에 사운드 제어.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnPauseStart(EActionEvent _e) {
        PlaySound_SFX_Solvonor(SoundType.SignPause);
        PlayLoopingSound(SoundType.Pause);
    }

    /// <summary>
    /// 팻말 획득 끝난 시 사운드 제어.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnPauseEnd(EActionEvent _e) {
        StopLoopingSound(SoundType.Pause);
    }

    /// <summary>
    /// 니트로 시작, 끝.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnNitro(EFeverEvent _e) {

        switch (_e.type) {
            case (int)SolvonorEventType.FEVER_START:
                PlaySound_SFX_Solvonor(SoundType.FeverStart);
                PlayItemUsingSound(SoundType.UsingFever);
                break;
            case (int)SolvonorEventType.FEVER_END:
                StopItemUsingSound();
                break;
        }
    }

    /// <summary>
    /// 게임오버 시.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnDamage(EGameEvent _e) {
        switch (_e.gameoverType) {
            case TYPE_GAMEOVER.falling:
                PlaySound_SFX_Solvonor(SoundType.StageFailFall);
                break;
            case TYPE_GAMEOVER.emptyEnergy:
                PlaySound_SFX_Solvonor(SoundType.StageFailOilEmpty);
                break;
            case TYPE_GAMEOVER.hitWall:
            case TYPE_GAMEOVER.wrongRoad:
                PlaySound_SFX_Solvonor(SoundType.StageFailCrash);
                break;
        }
    }

    /// <summary>
    /// 차량 체크포인트 자동 횡이동.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnCheckPoint(EActionEvent _e) {
        PlaySound_SFX_Solvonor(SoundType.CheckPoint);
    }

    /// <summary>
    /// 차량 체크포인트(왼쪽) 차량 통과(result: 결과 값).
    /// </summary>
    /// <param name="_e">.</param>
    private void OnCheckPointLeftOn(EActionEvent _e) {
        PlaySound_SFX_Solvonor(SoundType.CheckPointLeftOn);
    }

    /// <summary>
    /// 차량 체크포인트(오른쪽) 차량 통과(result: 결과 값).
    /// </summary>
    /// <param name="_e">.</param>
    private void OnCheckPointRightOn(EActionEvent _e) {
        PlaySound_SFX_Solvonor(SoundType.CheckPointRightOn);
    }

    /// <summary>
    /// 차량 캐릭터 팻말(result: 결과 값).
    /// </summary>
    /// <param name="_e">.</param>
    private void OnTurn(EActionEvent _e) {
        switch (_e.result) {
            case 1:
                PlaySound_SFX_Solvonor(SoundType.SignBad);
                break;
            case 2:
                PlaySound_SFX_Solvonor(SoundType.SignNormal);
                break;
            case 3:
                PlaySound_SFX_Solvonor(SoundType.SignBest);
                break;
        }
    }

    /// <summary>
    /// 첫번째 팻말이 아닐 경우(result: 결과 값).
    /// </summary>
    /// <param name="_e">.</param>
    private void OnTurnNotFirst(EActionEvent _e) {
        switch (_e.result) {
            case 1:
                PlaySound_SFX_Solvonor(SoundType.SignBadNotFirst);
                break;
            case 2:
                PlaySound_SFX_Solvonor(SoundType.SignNormalNotFirst);
                break;
            case 3:
                PlaySound_SFX_Solvonor(SoundType.SignBestNotFirst);
                break;
        }
    }

    /// <summary>
    /// 콤보.
    /// </summary>
    /// <param name="_e">.</param>
    public void OnCombo(EActionEvent _e) {
        PlaySound_SFX_Combo(_e.combo);
    }

    /// <summary>
    /// 큐비 코인 획득.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnGetCoin(EHitItemEvent _e) {
        PlaySound_SFX_Solvonor(SoundType.GettingCoin);
    }

    /// <summary>
    /// 큐비 큰코인 획득.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnGetBigCoin(EHitItemEvent _e) {
        PlaySound_SFX_Solvonor(SoundType.GettingBigCoin);
    }

    /// <summary>
    /// 점수 획득.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnGetScore(EHitItemEvent _e) {
        PlaySound_SFX_Solvonor(SoundType.GettingScoreItem);
    }

    /// <summary>
    /// 점수 큰 점수 획득.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnGetBigScore(EHitItemEvent _e) {
        PlaySound_SFX_Solvonor(SoundType.GettingBigScoreItem);
    }

    /// <summary>
    /// 배터리 획득.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnGetBattery(EHitItemEvent _e) {
        PlaySound_SFX_Solvonor(SoundType.GettingHeart);
    }

    /// <summary>
    /// 필드 아이템 획득 사운드 재생.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnGetItem(EHitItemEvent _e) {
        PlaySound_SFX_Solvonor(SoundType.GettingFieldItem);
        switch (_e.itemType) {

            case TYPE_ITEM.magnet:
                PlaySound_SFX_Solvonor(SoundType.GettingMagnet);
                break;
            case TYPE_ITEM.score2x:
                PlaySound_SFX_Solvonor(SoundType.GettingScore2X);
                break;
            case TYPE_ITEM.giant:
                PlaySound_SFX_Solvonor(SoundType.GettingGiant);
                break;
            case TYPE_ITEM.shield:
                PlaySound_SFX_Solvonor(SoundType.GettingShield);
                break;
        }
    }

    /// <summary>
    /// 차량 연료가 모두 소모했을 경우.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnEnergyEmpty(EGameEvent _e) {
        PlaySound_SFX_Solvonor(SoundType.OutOfGas);
    }

    /// <summary>
    /// 장애물 무시.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnEvent_IgnoreObstacle(EHitObstacleEvent _e) {
        PlaySound_SFX_Solvonor(SoundType.IgnoreObstacle);
    }

    /// <summary>
    /// 장애물 폭발.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnEvent_ExplosionObstacle(EHitObstacleEvent _e) {
        // ExplosionObstacle(){} 함수에서 처리.
    }

    /// <summary>
    /// 장애물과 만났을 경우.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnEvent_HitObstacle(EHitObstacleEvent _e) {
        // 닿았을 경우 (때려부수었을 경우)는 제외
        if (TYPE_OBSTACLE_GFX.none != _e.gfx) {
            PlaySound_SFX_Solvonor(SoundType.ObstacleHit);
        }
    }

    /// <summary>
    /// 장애물 부딪혔을 경우.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnEvent_CrashObstacle(EHitObstacleEvent _e) {
        if (_e.fever) {
            PlaySound_SFX_Solvonor(SoundType.FeverHit);
        }
    }

    /// <summary>
    /// 장애물과 부딫혔을 경우.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnEvent_PressObstacle(EHitObstacleEvent _e) {
        PlaySound_SFX_Obstacle(_e.soundType);
    }

    /// <summary>
    /// 게임모드별(패스권) 연료 남는 거 표시될 때.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnBatteryReviveShow(EGameEvent _e) {
        PlaySound_SFX_Solvonor(SoundType.CheckPointApper);
    }

    /// <summary>
    /// 차량 캐릭터의 유니크 사운드 재생.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnPlayAniSound(EGameEvent _e) {
        SoundType sType = GetSoundTypeFromAniSoundType(_e.aniSoundType);
        PlaySound_SFX_Solvonor(sType);
    }

    /// <summary>
    /// 장애물의 유니크 사운드 재생.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnPlayAniSoundObstacle(EGameEvent _e) {
        PlaySound_SFX_Obstacle(_e.soundType, _e.trans);
    }

    /// <summary>
    /// 차량 캐릭터의 기본 발 구르는 소리 재생.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnPlayFootStepSound(EGameEvent _e) {
        PlaySound_SFX_Solvonor(SoundType.FootStep);
    }

    /// <summary>
    /// 차량 캐릭터 스텝 돌리기.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnPlayFootStepLeftSound(EGameEvent _e) {
        // This needs carCtrl, which is set on CAR_INIT, to have been received before step events
        // arrive.
        if (carCtrl.ctlParam.isGiantMode) {
            PlaySound_SFX_Solvonor(SoundType.FootStep_L_Giant);
        }
        else {
            PlaySound_SFX_Solvonor(SoundType.FootStep_L);
        }
    }

    /// <summary>
    /// 차량 캐릭터 스텝 주기.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnPlayFootStepRightSound(EGameEvent _e) {
        if (carCtrl.ctlParam.isGiantMode) {
            PlaySound_SFX_Solvonor(SoundType.FootStep_R_Giant);
        }
        else {
            PlaySound_SFX_Solvonor(SoundType.FootStep_R);
        }
    }

    /// <summary>
    /// 팻말결과 적용.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnFireSignResult(EGameEvent _e) {
        PlaySound_SFX_Solvonor(SoundType.SignResult);
    }

    private void OnFireSignResultFanfare(EGameEvent _e) {
        PlaySound_SFX_Solvonor(SoundType.SignResultFanfare);
    }

    /// <summary>
    /// 플라잉 방지벽 페널티.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnStartFlyingByObstacle(EGameEvent _e) {
        PlaySound_SFX_Solvonor(SoundType.StartFlyingByObstacle);
    }

    /// <summary>
    /// 게임에 들어오는 장애물 레파지토리에 SoundType list 저장.
    /// </summary>
    /// <param name="_e"></param>
    private void OnInitObstacle(EGameEvent _e) {
        var list = _e.soundTypeList;
        ObstacleSfxRepository.instance.AddSfx(list);
    }

    /// <summary>
    /// 게임에 들어오는 기믹 레파지토리에 SoundType list 저장.
    /// </summary>
    /// <param name="_e"></param>
    private void OnInitGimmick(EGameEvent _e) {
        var list = _e.soundTypeList;
        GimmickSfxRepository.instance.AddSfx(list);
    }

    /// <summary>
    /// 클리어 UI 나왔을 때.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnInGameClear(EGameEvent _e) {
        StopAllLoopingSound();
    }

    /// <summary>
    /// 실패했을 때.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnInGameFail(EGameEvent _e) {
        StopAllLoopingSound();
    }

    /// <summary>
    /// 변형 장애물이 아이템으로 변경되어 끝났을 때.
    /// </summary>
    /// <param name="_e"></param>
    private void OnEndChangingObstacleIntoItem(EGameEvent _e) {
        PlaySound_SFX_Solvonor(SoundType.ObstacleToItem);
    }

    /// <summary>
    /// UI 사운드 재생은 통합으로 처리.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnPlaySfx_UI(EUIEvent _e) {
        PlaySound_SFX_UI(_e.soundType);
    }

    /// <summary>
    /// 팝업이 처음 생성된 시점에 TweenAnimation이 플레이될 때를 감지.
    /// </summary>
    /// <param name="_e">이벤트 객체. 팝업 타입 확인용.</param>
    private void OnStartOpeningPopup(EUIEvent _e) {

        // OpeningAnimation을 사용하는 팝업의 리스트가 정해지기 전 까지 예외처리
        if (false == CanPlayingSfxPopupOpenClose(_e.popupType)) { return; }

        // 오픈 팝업 SFX_UI 사용
        PlaySound_SFX_UI(GetPopupOpenSfx(_e.popupType));
    }

    /// <summary>
    /// 팝업이 사라질 때의 플레이될 TweenAnimation이 플레이될 시점 감지.
    /// </summary>
    /// <param name="_e">이벤트 객체.</param>
    private void OnStartClosingPopup(EUIEvent _e) {

        // ClosingAnimation을 사용하는 팝업의 리스트가 정해지기 전 까지 예외처리
        if (false == CanPlayingSfxPopupOpenClose(_e.popupType)) { return; }

        // 팝업 사라지는 SFX_UI 사용
        PlaySound_SFX_UI(SoundType.PopupClose);
    }

    /// <summary>
    /// 아이템 정보 보여줄 때.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnItemInfoOpen(EUIEvent _e) {
        PlaySound_SFX_UI(SoundType.ItemInfoOpen);
    }

    /// <summary>
    /// 아이템 정보 숨길 때.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnItemInfoClose(EUIEvent _e) {
        PlaySound_SFX_UI(SoundType.ItemInfoClose);
    }

    /// <summary>
    /// 돌아가는 버튼 클릭.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnClickObjectButton(EUIEvent _e) {
        PlaySound_SFX_UI(SoundType.ObjectButton);
    }

    /// <summary>
    /// 챕터 스테이지 선택.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnClickLobbyAdvStage(EUIEvent _e) {
        PlaySound_SFX_UI(SoundType.LobbyAdvStageSelection);
    }

    /// <summary>
    /// 스핀 화살표 이동.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnHitSpinArrow(EUIEvent _e) {
        PlaySound_SFX_UI(SoundType.HitSpinArrow);
    }

    /// <summary>
    /// 안드로이드 기기 뒤로가기 버튼.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnClickAndroidBackButton(EUIEvent _e) {
        PlaySound_SFX_UI(SoundType.AndroidBackButton);
    }

    /// <summary>
    /// 챕터 포커스 변경.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnChangeChapterFocus(EUIEvent _e) {
        PlaySound_SFX_UI(SoundType.ChangeChapterFocus);
    }
    

    /// <summary>
    /// 튜토리얼 스킵 버튼.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnClickTutorial(EUIEvent _e) {
        PlaySound_SFX_UI(SoundType.TutorialClick);
    }

    private void OnEnergyOneRemain(EBatteryEvent _e) {
        PlaySound_SFX_Solvonor(SoundType.EnergyOneRemain);
    }

    private void PlayItemUsingSound(SoundType _soundType) {
        // Only one item loop sound plays at a time. Starting a new item stops the previous one,
        // and any END event stops whichever is current.
        StopItemUsingSound();

        PlayLoopingSound(_soundType);

        oldItemUsingSound = _soundType;
    }

    private void StopItemUsingSound() {
        if (SoundType.None != oldItemUsingSound) {
            StopLoopingSound(oldItemUsingSound);
            oldItemUsingSound = SoundType.None;
        }
    }

    #region 아이템 실제 동작 했을 때 시작.

    /// <summary>
    /// 실드 아이템 사운드 재생.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnStartShield(EParamEvent _e) {
        PlayItemUsingSound(SoundType.UsingShield);
    }

    /// <summary>
    /// 실드 아이템 사운드 정지.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnEndShield(EParamEvent _e) {
        StopItemUsingSound();
    }

    /// <summary>
    /// 자이언트 아이템 사운드 재생.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnStartGiant(EParamEvent _e) {
        PlayItemUsingSound(SoundType.UsingGiant);
    }

    /// <summary>
    /// 자이언트 아이템 사운드 정지.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnEndGiant(EParamEvent _e) {
        StopItemUsingSound();
    }

    /// <summary>
    /// 2배 아이템 사운드 재생.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnStartScore2x(EParamEvent _e) {
        PlayItemUsingSound(SoundType.UsingScore2x);
    }

    /// <summary>
    /// 2배 아이템 사운드 정지.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnEndScore2x(EParamEvent _e) {
        StopItemUsingSound();
    }

    /// <summary>
    /// 자석.
    /// </summary>
    /// <param name="_e">.</param>
    private void OnStartMagnet(EParamEvent _e) {
        PlayItemUsingSound(SoundType.UsingMagnet);
    }

    private void OnEndMagnet(EParamEvent _e) {
        StopItemUsingSound();
    }

    #endregion

    private SoundType GetPopupOpenSfx(TYPE_POPUP _popupType) {
        SoundType soundType;

        switch (_popupType) {
            // Maps each popup type to its opening sound. Every type not listed here uses the
            // standard PopupOpen sound.
            case TYPE_POPUP.gameRetry:
                soundType = SoundType.GetCubistal;
                break;
            case TYPE_POPUP.adError:
            case TYPE_POPUP.purchaseError:
                soundType = SoundType.Move;
                break;
            case TYPE_POPUP.normalConfirm:
                soundType = SoundType.PopupDrop;
                break;
            case TYPE_POPUP.eventsRewardConfirm:
            case TYPE_POPUP.monthlyReward:
            case TYPE_POPUP.achievementReward:
            case TYPE_POPUP.adRewardConfirm:
            case TYPE_POPUP.keyPurchaseConfirm:
            case TYPE_POPUP.spinRewardConfirm:
            case TYPE_POPUP.gatchaOverlapResult:
            case TYPE_POPUP.advClearReward:
            case TYPE_POPUP.advChapterClearReward:
            case TYPE_POPUP.crazyRewardView:
            case TYPE_POPUP.messageReward:
            case TYPE_POPUP.randomBoxPurchaseResult:
            case TYPE_POPUP.clearRewardRace5:
                soundType = SoundType.PopupReward;
                break;
            default:
                soundType = SoundType.PopupOpen;
                break;
        }

        return soundType;
    }

    /// <summary>
    /// 현재 열리는 팝업이 정해진 리스트인지 확인
    /// </summary>
    /// <param name="_popupType">팝업 타입.</param>
    /// <returns></returns>
    private bool CanPlayingSfxPopupOpenClose(TYPE_POPUP _popupType) {
        // Popups listed below play no open or close sound. Every other type does.
        bool isValid = true;

        // ingame UI previewMenu 는 예외처리. TYPE_POPUP 참고
        switch (_popupType) {
            case TYPE_POPUP.gameClearShow:
            case TYPE_POPUP.gameShare:
            case TYPE_POPUP.gameLoadingTutorial:
            case TYPE_POPUP.gameUiTutorial:
            case TYPE_POPUP.gameLoadingStage:
            case TYPE_POPUP.gameUiStage:
            case TYPE_POPUP.gameClearStage:
            case TYPE_POPUP.gameFailStage:
            case TYPE_POPUP.gameLoadingStage10:
            case TYPE_POPUP.gameUiStage10:
            case TYPE_POPUP.gameLoadingCrazy:
            case TYPE_POPUP.gameUiCrazy:
            case TYPE_POPUP.gameFailCrazy:
            case TYPE_POPUP.gameLoadingRace5:
            case TYPE_POPUP.gameUiRace:
            case TYPE_POPUP.gameClearRace5:
            case TYPE_POPUP.gameFailRace5:
            case TYPE_POPUP.gameLoadingRace2:
            case TYPE_POPUP.gameClearRace2:
            case TYPE_POPUP.gameFailRace2:
            case TYPE_POPUP.gameLoadingRaceReplay:
            case TYPE_POPUP.gameUiRaceReplay:

            case TYPE_POPUP.agreement:
            case TYPE_POPUP.login:
            case TYPE_POPUP.loginBan:
            case TYPE_POPUP.loginBanCancelDone:
            case TYPE_POPUP.loginUnregistCancelDone:
            case TYPE_POPUP.loginSanctionP:
            case TYPE_POPUP.loginSanctionE:
            case TYPE_POPUP.loginSleep:
            case TYPE_POPUP.loginSleepCancelDone:
            case TYPE_POPUP.unregistDone:
            case TYPE_POPUP.update:
            case TYPE_POPUP.webview:
            case TYPE_POPUP.credit:
            case TYPE_POPUP.coinShop:
            case TYPE_POPUP.cubeShop:
            case TYPE_POPUP.buyComplete:
            case TYPE_POPUP.eventShop:
            case TYPE_POPUP.packagePurchaseResult:
            case TYPE_POPUP.buyCompleteEventShop:
            case TYPE_POPUP.rewardSpin:
            case TYPE_POPUP.gatcha:
            case TYPE_POPUP.carCardpackResult:
            case TYPE_POPUP.petCardpackResult:
            case TYPE_POPUP.stageWorld:
            case TYPE_POPUP.crazyWorld:
            case TYPE_POPUP.newLeagueOpen:
                isValid = false;
                break;
        }

        return isValid;
    }

    #endregion
}
