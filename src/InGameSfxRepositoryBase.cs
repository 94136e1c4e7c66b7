/*
 * Holds the in-game sound effect prefabs set in the inspector and registers each set under a
 * SoundType key with a pool size. Create loads the repository prefab from its resource path and
 * keeps its component in a static field, destroying any previously created one first. InitAllPool
 * overrides the base class hook: it replaces soundPrefabList with a new dictionary and fills it
 * through AddSound and InitPool, one call per serialized array. Combo sounds stay out of that
 * dictionary and are read straight from comboList by combo number.
 */
using UnityEngine;

public class InGameSfxRepositoryBase : SoundRepositoryBase
{
    /// <summary>
    /// Each array is set in the inspector on the prefab that Create loads; InitAllPool pairs it
    /// with a SoundType and a pool size, so a new array needs both a field here and an AddSound
    /// line below.
    /// </summary>
    [SerializeField]
    GameObject[] jump;
    [SerializeField]
    GameObject[] doubleJump;
    [SerializeField]
    GameObject[] feverStart;
    [SerializeField]
    GameObject[] feverHit;
    [SerializeField]
    GameObject[] teleport;
    [SerializeField]
    GameObject[] obstacleHit;
    [SerializeField]
    GameObject[] breakableHit;
    [SerializeField]
    GameObject[] stageClear;
    [SerializeField]
    GameObject[] stageFailOilEmpty;	// <- 오일 소진
    [SerializeField]
    GameObject[] stageFailFall;
    [SerializeField]
    GameObject[] stageFailCrash;
    [SerializeField]
    GameObject[] checkPoint;
    [SerializeField]
    GameObject[] checkPointLeftOn;
    [SerializeField]
    GameObject[] checkPointRightOn;
    [SerializeField]
    GameObject[] signBest;
    [SerializeField]
    GameObject[] signBestNotFirst;
    [SerializeField]
    GameObject[] signNormal;
    [SerializeField]
    GameObject[] signNormalNotFirst;
    [SerializeField]
    GameObject[] signBad;
    [SerializeField]
    GameObject[] signBadNotFirst;
    [SerializeField]
    GameObject[] signJump;
    [SerializeField]
    GameObject[] signPause;
    [SerializeField]
    GameObject[] gettingBigCoin;
    [SerializeField]
    GameObject[] gettingCoin;
    [SerializeField]
    GameObject[] gettingScoreItem;
    [SerializeField]
    GameObject[] gettingHeart;
    [SerializeField]
    GameObject[] gettingBigScoreItem;
    [SerializeField]
    GameObject[] gettingFieldItem;
    [SerializeField]
    GameObject[] gettingMagnet;
    [SerializeField]
    GameObject[] gettingScore2X;
    [SerializeField]
    GameObject[] gettingGiant;
    [SerializeField]
    GameObject[] gettingShield;
    [SerializeField]
    GameObject[] outOfGas;
    [SerializeField]
    GameObject[] gettingMissionItem;
    [SerializeField]
    GameObject[] checkPointApper;
    [SerializeField]
    GameObject[] scenePortal;
    [SerializeField]
    GameObject[] signResult;
    [SerializeField]
    GameObject[] signResultFanfare;
    /// <summary>
    /// Ordered by combo count: entry 0 plays for combo 1, entry 1 for combo 2, and any combo past
    /// the end reuses the last entry (see GetComboSfxPrefab).
    /// </summary>
    [SerializeField]
    GameObject[] comboList;
    [SerializeField]
    GameObject[] startFlyingByObstacle;             // 사운드 : 장애물에 맞아서 비행 시작
    [SerializeField]
    GameObject[] energyOneRemain;                   // 사운드 : 연료 1칸 남았습니다
    [SerializeField]
    GameObject[] usingShield;                       // 사운드 : 실드 사용
    [SerializeField]
    GameObject[] usingGiant;                        // 사운드 : 거대화  사용
    [SerializeField]
    GameObject[] usingScore2x;                      // 사운드 : 2배스코어 사용
    [SerializeField]
    GameObject[] usingMagnet;                       // 사운드 : 전부빨아들이기 사용
    [SerializeField]
    GameObject[] usingFever;                        // 사운드 : 피버 사용
    [SerializeField]
    GameObject[] ignoreObstacle;                        // 사운드 : 장애물 무시
    [SerializeField]
    GameObject[] obstacleToItem;                        // 사운드 : 장애물 아이템화

    /// <summary>
    /// Static so that Create can find and destroy the object made by an earlier call; it refers to
    /// the most recently created repository.
    /// </summary>
    static InGameSfxRepositoryBase instance = null;

    public InGameSfxRepositoryBase() { }

    public static InGameSfxRepositoryBase Create()
    {
        // Destroying the old object keeps one repository per Create call; Unity's Destroy takes
        // effect at the end of the frame, so the old object still exists until then.
        if (null != instance)
        {
            Destroy(instance.gameObject);
        }

        // The prefab at this path must carry this component, since its GetComponent result becomes
        // both the static instance and the return value.
        var obj = ResourceAssetService.CreateGameObject("Sound/SFX/InGameSfxRepositoryBase");
        instance = obj.GetComponent<InGameSfxRepositoryBase>();
        return instance;
    }

    public GameObject GetComboSfxPrefab(int _comboNum)
    {
        // Combo numbers start at 1 while the array starts at 0. With five entries, combo 3 gives
        // index 2 and combo 9 gives index 8, which the check below clamps to 4, so the highest
        // combos all share the last clip.
        var index = _comboNum - 1;
        if (comboList.Length <= index)
        {
            index = comboList.Length - 1;
        }
        return comboList[index];
    }

    protected override void InitAllPool()
    {
        // A fresh dictionary drops any registrations from an earlier run of this method, so every
        // sound type is added again below.
        soundPrefabList = new System.Collections.Generic.Dictionary<int, GameObject[]>();

        // Each line builds a pool from one serialized array and registers it under its SoundType;
        // sizes come from base class constants, and the NotFirst sign variants reuse the size
        // constant of their matching sign.
        AddSound(SoundType.Jump, InitPool(jump, JUMP_SIZE));
        AddSound(SoundType.DoubleJump, InitPool(doubleJump, DOUBLE_JUMP_SIZE));
        AddSound(SoundType.FeverStart, InitPool(feverStart, FEVER_START_SIZE));
        AddSound(SoundType.FeverHit, InitPool(feverHit, FEVER_HIT_SIZE));
        AddSound(SoundType.Teleport, InitPool(teleport, TELEPORT_SIZE));
        AddSound(SoundType.ObstacleHit, InitPool(obstacleHit, OBSTACLE_HIT_SIZE));
        AddSound(SoundType.BreakableHit, InitPool(breakableHit, BREAKABLE_HIT_SIZE));
        AddSound(SoundType.StageClear, InitPool(stageClear, STAGE_CLEAR_SIZE));
        AddSound(SoundType.StageFailOilEmpty, InitPool(stageFailOilEmpty, STAGE_FAIL_OIL_EMPTY_SIZE));
        AddSound(SoundType.StageFailFall, InitPool(stageFailFall, STAGE_FAIL_FALL_SIZE));
        AddSound(SoundType.StageFailCrash, InitPool(stageFailCrash, STAGE_FAIL_CRASH_SIZE));
        AddSound(SoundType.CheckPoint, InitPool(checkPoint, CHECK_POINT_SIZE));
        AddSound(SoundType.CheckPointLeftOn, InitPool(checkPointLeftOn, DEFAULT_SIZE));
        AddSound(SoundType.CheckPointRightOn, InitPool(checkPointRightOn, DEFAULT_SIZE));
        AddSound(SoundType.SignBest, InitPool(signBest, SIGN_BEST_SIZE));
        AddSound(SoundType.SignBestNotFirst, InitPool(signBestNotFirst, SIGN_BEST_SIZE));
        AddSound(SoundType.SignNormal, InitPool(signNormal, SIGN_NORMAL_SIZE));
        AddSound(SoundType.SignNormalNotFirst, InitPool(signNormalNotFirst, SIGN_NORMAL_SIZE));
        AddSound(SoundType.SignBad, InitPool(signBad, SIGN_BAD_SIZE));
        AddSound(SoundType.SignBadNotFirst, InitPool(signBadNotFirst, SIGN_BAD_SIZE));
        AddSound(SoundType.SignJump, InitPool(signJump, SIGN_JUMP_SIZE));
        AddSound(SoundType.SignPause, InitPool(signPause, DEFAULT_SIZE));
        AddSound(SoundType.GettingBigCoin, InitPool(gettingBigCoin, GETTING_BIG_COIN_SIZE));
        AddSound(SoundType.GettingCoin, InitPool(gettingCoin, GETTING_COIN_SIZE));
        AddSound(SoundType.GettingScoreItem, InitPool(gettingScoreItem, GETTING_SCORE_ITEM_SIZE));
        AddSound(SoundType.GettingHeart, InitPool(gettingHeart, DEFAULT_SIZE));
        AddSound(SoundType.GettingBigScoreItem, InitPool(gettingBigScoreItem, GETTING_BIG_SCORE_ITEM_SIZE));
        AddSound(SoundType.GettingFieldItem, InitPool(gettingFieldItem, GETTING_FIELD_ITEM_SIZE));
        AddSound(SoundType.GettingMagnet, InitPool(gettingMagnet, DEFAULT_SIZE));
        AddSound(SoundType.GettingScore2X, InitPool(gettingScore2X, DEFAULT_SIZE));
        AddSound(SoundType.GettingGiant, InitPool(gettingGiant, DEFAULT_SIZE));
        AddSound(SoundType.GettingShield, InitPool(gettingShield, DEFAULT_SIZE));
        AddSound(SoundType.OutOfGas, InitPool(outOfGas, OUT_OF_GAS_SIZE));
        AddSound(SoundType.GettingMissionItem, InitPool(gettingMissionItem, GETTING_MISSION_ITEM_SIZE));
        AddSound(SoundType.CheckPointApper, InitPool(checkPointApper, CHECK_POINT_APPER_SIZE));
        AddSound(SoundType.ScenePortal, InitPool(scenePortal, SCENE_PORTAL_SIZE));
        AddSound(SoundType.SignResult, InitPool(signResult, SIGN_RESULT_SIZE));
        AddSound(SoundType.SignResultFanfare, InitPool(signResultFanfare, SIGN_RESULT_FANFARE_SIZE));
        AddSound(SoundType.StartFlyingByObstacle, InitPool(startFlyingByObstacle, DEFAULT_SIZE));
        AddSound(SoundType.EnergyOneRemain, InitPool(energyOneRemain, DEFAULT_SIZE));
        AddSound(SoundType.UsingShield, InitPool(usingShield, DEFAULT_SIZE));
        AddSound(SoundType.UsingGiant, InitPool(usingGiant, DEFAULT_SIZE));
        AddSound(SoundType.UsingScore2x, InitPool(usingScore2x, DEFAULT_SIZE));
        AddSound(SoundType.UsingMagnet, InitPool(usingMagnet, DEFAULT_SIZE));
        AddSound(SoundType.UsingFever, InitPool(usingFever, DEFAULT_SIZE));
        AddSound(SoundType.IgnoreObstacle, InitPool(ignoreObstacle, DEFAULT_SIZE));
        AddSound(SoundType.ObstacleToItem, InitPool(obstacleToItem, 1));  // ObstacleToItem은 SFX가 2개라서 풀사이즈를 다르게 한다.

        // Combo clips get pools through the size-less InitPool overload but are not passed to
        // AddSound, so they are absent from soundPrefabList and reached only through
        // GetComboSfxPrefab.
        InitPool(comboList);
    }
}
