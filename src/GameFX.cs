/*
 * Plays pooled visual effects and score popups in response to gameplay events, and lets other code
 * attach timed trails and alerts to a transform. Init must run first: it sets the skybox, reads
 * the saved quality level, subscribes the handlers to the G.ED dispatcher, and builds the pools
 * that every play call later looks up by FxType. Each event handler maps its event to an effect
 * type, a position offset and a lifetime, and many skip the effect unless the current quality is
 * high enough. Trails are tracked per parent transform, so adding a new trail recycles the one it
 * replaces.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameFX : MonoBehaviour
{
    /// <summary>
    /// Cast to int to key the normals and itemComboScores dictionaries; with None at -1, SignBest
    /// is 0 and each following member is one higher.
    /// </summary>
    private enum FxType
    {
        None = -1,

        SignBest,
        SignNormal,
        SignBad,
        SignPerfectAction,

        JumpDouble,
        InstantDeath,
        GetCoin,

        Fever,
        FeverHit,

        TrailFever,
        TrailFeverGhost,
        TrailShield,
        TrailScore2x,
        TrailMagnet,
        TrailGiant,

        NpcPress,

        ObstacleHit,
        ObstacleIgnore,
        ObstacleExplosion,
        ObstacleToItem,

        CheckPointApper,
        CheckPoint,

        ItemNormalScore,
        ItemBigScore,
        ItemComboScore,

        ItemComboMessage,
        ItemBatteryLoss,
        ItemAlert,

        StageChange,

        SignResult
    }

    /// <summary>
    /// Per-parent record of the item trail currently attached, used by AddTrail and RemoveTrail to
    /// find and recycle it.
    /// </summary>
    private class TrailInfo
    {
        public TYPE_ITEM type;
        public Transform parent;
        public AutoRecycleAfterSecond trail;
    }

    [SerializeField] private GameObject gfxSignBest;
    [SerializeField] private GameObject gfxSignNormal;
    [SerializeField] private GameObject gfxSignBad;
    [SerializeField] private GameObject gfxPerfectAction;
    [SerializeField] private GameObject gfxJumpDouble;
    [SerializeField] private GameObject gfxInstantDeath;
    [SerializeField] private GameObject gfxGetCoin;
    [SerializeField] private GameObject gfxFever;
    [SerializeField] private GameObject gfxFeverHit;
    [SerializeField] private GameObject gfxTrailFever;
    [SerializeField] private GameObject gfxTrailFeverGhost;
    [SerializeField] private GameObject gfxTrailShield;
    [SerializeField] private GameObject gfxTrailScore2x;
    [SerializeField] private GameObject gfxTrailMagnet;
    [SerializeField] private GameObject gfxTrailGiant;
    [SerializeField] private GameObject gfxNpcPress;
    [SerializeField] private GameObject gfxObstacleHit;
    [SerializeField] private GameObject gfxObstacleIgnore;
    [SerializeField] private GameObject gfxObstacleExplosion;
    [SerializeField] private GameObject gfxObstacleToItem;

    [SerializeField] private GameObject gfxCheckPointApper;
    [SerializeField] private GameObject gfxCheckPoint;

    [SerializeField] private GameObject gfxStageChange;

    [SerializeField] private GameObject gfxSignResult;

    [SerializeField] private ItemComboScore gfxItemNormalScore;
    [SerializeField] private ItemComboScore gfxItemBigScore;
    [SerializeField] private ItemComboScore gfxItemComboScore;

    [SerializeField] private ItemComboMessage gfxItemComboMessage;
    [SerializeField] private ItemBatteryLoss gfxItemBatteryLoss;
    [SerializeField] private ItemEffectAlerts gfxItemAlert;

    [SerializeField] private Material gfxSkyBoxMat;

    private ObjectPoolInstance<ItemComboMessage> itemComboMessages;
    private ObjectPoolInstance<ItemBatteryLoss> itemBatteryLosses;
    private ObjectPoolInstance<ItemEffectAlerts> itemEffectAlerts;

    /// <summary>
    /// One TrailInfo per parent transform, so each parent carries at most one tracked item trail at
    /// a time.
    /// </summary>
    private Dictionary<Transform, TrailInfo> trailInfos = new Dictionary<Transform, TrailInfo>();
    /// <summary>
    /// Kept apart from trailInfos so a ghost fever trail and an item trail can exist on the same
    /// parent; after removal a key may map to null.
    /// </summary>
    private Dictionary<Transform, AutoRecycleAfterSecond> ghostFeverTrailInfos = new Dictionary<Transform, AutoRecycleAfterSecond>();
    private Dictionary<int, List<AutoRecycleAfterSecond>> autoRecycles = new Dictionary<int, List<AutoRecycleAfterSecond>>();
    /// <summary>
    /// Pools for the plain timed effects, filled by InitNormalFX and read by both PlayNormalFX
    /// overloads.
    /// </summary>
    private Dictionary<int, ObjectPoolInstance<AutoRecycleAfterSecond>> normals = new Dictionary<int, ObjectPoolInstance<AutoRecycleAfterSecond>>();
    /// <summary>
    /// Pools for the three score popup kinds, keyed by FxType.ItemNormalScore, ItemBigScore or
    /// ItemComboScore.
    /// </summary>
    private Dictionary<int, ObjectPoolInstance<ItemComboScore>> itemComboScores = new Dictionary<int, ObjectPoolInstance<ItemComboScore>>();
    /// <summary>
    /// Alerts shown through ShowItemAlert, oldest first, so index 0 is the one dropped when the cap
    /// is hit.
    /// </summary>
    private List<ItemEffectAlerts> ctlAlerts = new List<ItemEffectAlerts>();

    /// <summary>
    /// Stays high until Init reads the stored setting; later changes arrive through
    /// OnChangeGameQuality.
    /// </summary>
    private float gameQuality = UserStorage.QUALITY_HIGH;

    #region BASE

    /// <summary>
    /// Dictionary.Add in the pool setup throws on a duplicate key, so a second call to Init fails
    /// partway instead of rebuilding the pools.
    /// </summary>
    public void Init()
    {
        RenderSettings.skybox = this.gfxSkyBoxMat;

        this.gameQuality = UserStorage.Setting.gameQuality;

        AddListeners();
        PreparePool();
    }

    /// <summary>
    /// Creates one unpooled copy of each prefab in the list and returns them for the caller to own;
    /// the pools built by Init are separate from these copies.
    /// </summary>
    public List<GameObject> Instantiate()
    {
        List<GameObject> l_list = new List<GameObject>();
        List<GameObject> prefabs = new List<GameObject>
        {
            gfxSignBest, gfxSignNormal, gfxSignBad, gfxPerfectAction,

            gfxJumpDouble, gfxInstantDeath, gfxGetCoin, gfxFever, gfxFeverHit,

            gfxTrailFever, gfxTrailFeverGhost, gfxTrailShield, gfxTrailScore2x, gfxTrailMagnet, gfxTrailGiant,

            gfxNpcPress, gfxObstacleHit, gfxObstacleIgnore, gfxObstacleExplosion,

            gfxCheckPointApper, gfxCheckPoint,

            gfxItemNormalScore.gameObject, gfxItemBigScore.gameObject, gfxItemComboScore.gameObject,

            gfxItemComboMessage.gameObject, gfxItemBatteryLoss.gameObject, gfxItemAlert.gameObject,

            gfxStageChange,

            gfxSignResult
        };

        for (int i = 0; i < prefabs.Count; i++)
        {
            // With one argument this resolves to Unity's Object.Instantiate, not to this
            // parameterless method.
            GameObject l_go = Instantiate(prefabs[i]) as GameObject;
            // Makes each copy a scene root regardless of where Instantiate placed it.
            l_go.transform.parent = null;
            l_list.Add(l_go);
        }
        return l_list;
    }

    #endregion BASE

    #region NORMAL FX

    #region PUBLIC FUNC NORMAL FX
    /// <summary>
    /// Untracked: this trail is only removed by its own timer, unlike the ghost and item trails.
    /// </summary>
    public void AddTrail_Fever(Transform _trailParent, float _timeLimit)
    {
        this.PlayNormalFX(FxType.TrailFever, _trailParent, Vector3.zero, Constants.ROTATIONS[1], _timeLimit);
    }

    /// <summary>
    /// Keeps at most one tracked ghost trail per parent; a second call for the same parent recycles
    /// the first before spawning the new one.
    /// </summary>
    public void AddTrail_FeverGhost(Transform _trailParent, float _timeLimit)
    {
        this.RemoveTrail_FeverGhost(_trailParent);

        // Keeping the returned component lets RemoveTrail_FeverGhost recycle it before its timer
        // runs out.
        AutoRecycleAfterSecond trail = this.PlayNormalFX(FxType.TrailFeverGhost, _trailParent, Vector3.zero, Constants.ROTATIONS[1], _timeLimit);
        if (this.ghostFeverTrailInfos.ContainsKey(_trailParent))
        {
            this.ghostFeverTrailInfos[_trailParent] = trail;
        }
        else
        {
            this.ghostFeverTrailInfos.Add(_trailParent, trail);
        }
    }

    /// <summary>
    /// Does nothing for a parent that never had a ghost trail, or whose stored trail is null or no
    /// longer active.
    /// </summary>
    public void RemoveTrail_FeverGhost(Transform _trailParent)
    {
        if (!this.ghostFeverTrailInfos.ContainsKey(_trailParent))
        {
            return;
        }

        AutoRecycleAfterSecond trail = this.ghostFeverTrailInfos[_trailParent];
        // An inactive object is skipped, so only a trail that is still showing is recycled here;
        // the key is kept with a null value, and the next add overwrites it through the indexer.
        if (null != trail && trail.gameObject.activeSelf)
        {
            trail.ResetAndRecycle();
            this.ghostFeverTrailInfos[_trailParent] = null;
        }
    }

    public void AddTrail_Giant(Transform _trailParent, float _timeLimit)
    {
        this.PlayNormalFX(FxType.TrailGiant, _trailParent, Vector3.zero, Constants.ROTATIONS[1], _timeLimit);
    }

    /// <summary>
    /// Only shield, score2x and magnet spawn a trail; any other type is still stored as the
    /// parent's type, but with no trail object.
    /// </summary>
    public void AddTrail(TYPE_ITEM _type, Transform _trailParent, float _timeLimit)
    {
        // Passes the wildcard type, so any older trail on this parent is recycled before the
        // TrailInfo below is overwritten.
        this.RemoveTrail(TYPE_ITEM.none, _trailParent);

        if (!this.trailInfos.ContainsKey(_trailParent))
        {
            this.trailInfos.Add(_trailParent, new TrailInfo());
        }

        TrailInfo ctlTrail = this.trailInfos[_trailParent];
        ctlTrail.parent = _trailParent;

        // Example: AddTrail(shield, p, 5) and then AddTrail(magnet, p, 5) recycles the shield
        // trail, spawns a magnet trail and leaves the type as magnet.
        switch (_type)
        {
            case TYPE_ITEM.shield: ctlTrail.trail = this.PlayNormalFX(FxType.TrailShield, _trailParent, Vector3.zero, Constants.ROTATIONS[1], _timeLimit); break;
            case TYPE_ITEM.score2x: ctlTrail.trail = this.PlayNormalFX(FxType.TrailScore2x, _trailParent, Vector3.zero, Constants.ROTATIONS[1], _timeLimit); break;
            case TYPE_ITEM.magnet: ctlTrail.trail = this.PlayNormalFX(FxType.TrailMagnet, _trailParent, Vector3.zero, Constants.ROTATIONS[1], _timeLimit); break;
        }

        ctlTrail.type = _type;
    }

    /// <summary>
    /// Recycles the parent's trail only if it matches _type; passing TYPE_ITEM.none matches any
    /// type.
    /// </summary>
    public void RemoveTrail(TYPE_ITEM _type, Transform _trailParent)
    {
        if (!this.trailInfos.ContainsKey(_trailParent))
        {
            return;
        }

        TrailInfo ctlTrail = this.trailInfos[_trailParent];
        if (null == ctlTrail.trail)
        {
            return;
        }

        // Example: after a magnet trail is added, RemoveTrail(shield, p) returns here and leaves
        // the magnet trail in place, while RemoveTrail(none, p) removes it.
        if (ctlTrail.type != _type && _type != TYPE_ITEM.none)
        {
            return;
        }

        // A trail whose timer already returned it is inactive and is not recycled again, but the
        // record is still cleared below.
        if (ctlTrail.trail.gameObject.activeSelf)
        {
            ctlTrail.trail.ResetAndRecycle();
        }

        ctlTrail.trail = null;
        ctlTrail.type = TYPE_ITEM.none;
    }

    /// <summary>
    /// The popup pools come from PreparePool, so these calls fail if Init has not run.
    /// </summary>
    public void PlayBatteryLoss(int _score, Transform _parent)
    {
        this.itemBatteryLosses.Spawn(_parent).Init(_score);
    }

    /// <summary>
    /// Each score kind has its own pool, chosen by the FxType cast to int, and Init receives the
    /// score and the position the popup uses.
    /// </summary>
    public void PlayNormalScores(int _score, Transform _parent, Vector3 _pos)
    {
        this.itemComboScores[(int)FxType.ItemNormalScore].Spawn(_parent).Init(_score, _pos);
    }

    public void PlayBigScores(int _score, Transform _parent, Vector3 _pos)
    {
        this.itemComboScores[(int)FxType.ItemBigScore].Spawn(_parent).Init(_score, _pos);
    }

    public void PlayComboScores(int _score, Transform _parent, Vector3 _pos)
    {
        this.itemComboScores[(int)FxType.ItemComboScore].Spawn(_parent).Init(_score, _pos);
    }

    public void PlayComboMessage(int _combo, Transform _parent)
    {
        this.itemComboMessages.Spawn(_parent).Init(_combo);
    }

    /// <summary>
    /// Shows at most three tracked alerts at once: it drops expired ones, evicts the oldest if
    /// three remain, adds the new one and re-stacks them all.
    /// </summary>
    public void ShowItemAlert(TYPE_ITEM _type, Transform _parent, float _effDuration)
    {
        // Alerts that timed out through RecycleAfter are no longer spawned, so rebuilding the list
        // without them keeps the count and positions accurate.
        if (!ctlAlerts.IsNullOrEmpty())
        {
            List<ItemEffectAlerts> _chlidAlerts = new List<ItemEffectAlerts>();
            for (int i = 0; i < ctlAlerts.Count; i++)
            {
                if (ctlAlerts[i] != null && ObjectPool.IsSpawned(ctlAlerts[i].gameObject))
                {
                    _chlidAlerts.Add(ctlAlerts[i]);
                }
            }

            ctlAlerts = _chlidAlerts;
        }

        // Pruning leaves at most three entries, so this check is enough to stop a fourth from
        // joining the list.
        if (ctlAlerts.Count == 3)
        {
            ctlAlerts[0].gameObject.Recycle();
            ctlAlerts.RemoveAt(0);
        }

        ItemEffectAlerts alert = this.itemEffectAlerts.Spawn(_parent);
        alert.Init(_type);
        // A zero or negative duration falls back to 5 seconds.
        alert.RecycleAfter(_effDuration > 0 ? _effDuration : 5);
        ctlAlerts.Add(alert);

        // The newest alert gets slot 1 and older ones get higher slots. Example: with B, C and D
        // tracked, D gets 1, C gets 2 and B gets 3.
        int j = 0;
        for (int i = ctlAlerts.Count - 1; i > -1; i--)
        {
            j++;
            ctlAlerts[i].SetPos(j);
        }
    }

    /// <summary>
    /// Recycles every tracked alert and empties the list; alerts from PlayAlert are not in the list
    /// and keep running.
    /// </summary>
    public void HideItemAlert()
    {
        if (ctlAlerts.IsNullOrEmpty())
        {
            return;
        }

        // Walking backwards lets RemoveAt drop each entry without shifting the ones not yet
        // visited.
        for (int i = ctlAlerts.Count - 1; i > -1; i--)
        {
            if (ctlAlerts[i] != null && ctlAlerts[i].gameObject != null)
            {
                ctlAlerts[i].gameObject.Recycle();
            }

            ctlAlerts.RemoveAt(i);
        }
    }

    /// <summary>
    /// Spawns an alert that recycles after _timeLimit seconds, without tracking it in ctlAlerts, so it is not
    /// capped by ShowItemAlert and not cleared by HideItemAlert.
    /// </summary>
    public void PlayAlert(TYPE_ITEM _type, Transform _parent, float _timeLimit)
    {
        ItemEffectAlerts alert = this.itemEffectAlerts.Spawn(_parent);
        alert.Init(_type);
        alert.RecycleAfter(_timeLimit > 0 ? _timeLimit : 5);
    }
    #endregion PUBLIC FUNC NORMAL FX

    #region PRIVATE FUNC NORMAL FX
    /// <summary>
    /// Several events share one handler: both game-over events, SCORE and BIG_SCORE, COIN and
    /// BIG_COIN, and both fever events, which are told apart by the event's type field.
    /// </summary>
    private void AddListeners()
    {
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.GAME_READY, this.OnEvent_GameReady);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.GAME_PAUSE, this.OnEvent_GamePause);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.GAME_RESUME, this.OnEvent_GameResume);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.GAME_OVER, this.OnEvent_GameOver);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.GAME_OVER_FX, this.OnEvent_GameOver);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.GAME_END, this.OnEvent_GameEnd);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.REVIVE_GHOST, this.OnEvent_ReviveGhost);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.BATTERY_REVIVE_SHOW, this.OnEvent_BatteryReviveShow);

        G.ED.AddEventListener<EJumpEvent>(SolvonorEventType.JUMP, this.OnEvent_ActionJump);

        G.ED.AddEventListener<EFeverEvent>(SolvonorEventType.FEVER_START, this.OnEvent_ActionFever);
        G.ED.AddEventListener<EFeverEvent>(SolvonorEventType.FEVER_END, this.OnEvent_ActionFever);

        G.ED.AddEventListener<EActionEvent>(SolvonorEventType.TURN, this.OnEvent_ActionTurn);
        G.ED.AddEventListener<EActionEvent>(SolvonorEventType.CHECK_POINT, this.OnCheckPoint);

        G.ED.AddEventListener<EHitItemEvent>(SolvonorEventType.SCORE, this.OnEvent_GetScore);
        G.ED.AddEventListener<EHitItemEvent>(SolvonorEventType.BIG_SCORE, this.OnEvent_GetScore);
        G.ED.AddEventListener<EHitItemEvent>(SolvonorEventType.COIN, this.OnEvent_GetCoin);
        G.ED.AddEventListener<EHitItemEvent>(SolvonorEventType.BIG_COIN, this.OnEvent_GetCoin);
        G.ED.AddEventListener<EHitItemEvent>(SolvonorEventType.BATTERY, this.OnEvent_GetBattery);

        G.ED.AddEventListener<EHitObstacleEvent>(SolvonorEventType.IGNORE_OBSTACLE, this.OnEvent_IgnoreObstacle);
        G.ED.AddEventListener<EHitObstacleEvent>(SolvonorEventType.EXPLOSION_OBSTACLE, this.OnEvent_ExplosionObstacle);
        G.ED.AddEventListener<EHitObstacleEvent>(SolvonorEventType.HIT_OBSTACLE, this.OnEvent_HitObstacle);
        G.ED.AddEventListener<EHitObstacleEvent>(SolvonorEventType.CRASH_OBSTACLE, this.OnEvent_CrashObstacle);
        G.ED.AddEventListener<EHitObstacleEvent>(SolvonorEventType.PRESS_OBSTACLE, this.OnEvent_PressObstacle);

        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.CHANGE_OBSTACLE_INTO_ITEM, this.OnChangeObstacleIntoItem);

        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_GAME_QUALITY, this.OnChangeGameQuality);
    }

    /// <summary>
    /// One pool per FxType; Dictionary.Add throws if the same type is registered twice.
    /// </summary>
    private void InitNormalFX(GameObject _prefab, FxType _type, int _poolSize)
    {
        ObjectPoolInstance<AutoRecycleAfterSecond> pool = _prefab.CreateObjectPoolInstance<AutoRecycleAfterSecond>(_poolSize);
        this.normals.Add((int)_type, pool);
    }

    private void InitComboScores(GameObject _prefab, FxType _type, int _poolSize)
    {
        ObjectPoolInstance<ItemComboScore> pool = _prefab.CreateObjectPoolInstance<ItemComboScore>(_poolSize);
        this.itemComboScores.Add((int)_type, pool);
    }

    private void InitComboMessages(GameObject _prefab, FxType _type, int _poolSize)
    {
        this.itemComboMessages = _prefab.CreateObjectPoolInstance<ItemComboMessage>(_poolSize);
    }

    private void InitBatteryLosses(GameObject _prefab, FxType _type, int _poolSize)
    {
        this.itemBatteryLosses = _prefab.CreateObjectPoolInstance<ItemBatteryLoss>(_poolSize);
    }

    private void InitEffectAlerts(GameObject _prefab, FxType _type, int _poolSize)
    {
        this.itemEffectAlerts = _prefab.CreateObjectPoolInstance<ItemEffectAlerts>(_poolSize);
    }

    private AutoRecycleAfterSecond GetAutoRecycle(FxType _type, GameObject _instance)
    {
        int l_fxType = (int)_type;
        if (!this.autoRecycles.ContainsKey(l_fxType))
        {
            return null;
        }

        return this.autoRecycles[l_fxType].Find(e => e.gameObject == _instance);
    }

    /// <summary>
    /// The numbers are the initial pool sizes for each effect, and every type passed to
    /// PlayNormalFX or the popup methods must be registered here first.
    /// </summary>
    private void PreparePool()
    {
        this.InitNormalFX(gfxSignBest, FxType.SignBest, 5);
        this.InitNormalFX(gfxSignNormal, FxType.SignNormal, 5);
        this.InitNormalFX(gfxSignBad, FxType.SignBad, 5);
        this.InitNormalFX(gfxPerfectAction, FxType.SignPerfectAction, 2);

        this.InitNormalFX(gfxJumpDouble, FxType.JumpDouble, 5);
        this.InitNormalFX(gfxInstantDeath, FxType.InstantDeath, 1);
        this.InitNormalFX(gfxGetCoin, FxType.GetCoin, 15);

        this.InitNormalFX(gfxFever, FxType.Fever, 5);
        this.InitNormalFX(gfxFeverHit, FxType.FeverHit, 10);
        this.InitNormalFX(gfxTrailFever, FxType.TrailFever, 2);
        this.InitNormalFX(gfxTrailFeverGhost, FxType.TrailFeverGhost, 4);
        this.InitNormalFX(gfxTrailShield, FxType.TrailShield, 3);
        this.InitNormalFX(gfxTrailScore2x, FxType.TrailScore2x, 3);
        this.InitNormalFX(gfxTrailMagnet, FxType.TrailMagnet, 3);
        this.InitNormalFX(gfxTrailGiant, FxType.TrailGiant, 3);

        this.InitNormalFX(gfxNpcPress, FxType.NpcPress, 5);
        this.InitNormalFX(gfxObstacleHit, FxType.ObstacleHit, 5);
        this.InitNormalFX(gfxObstacleIgnore, FxType.ObstacleIgnore, 2);
        this.InitNormalFX(gfxObstacleExplosion, FxType.ObstacleExplosion, 2);
        this.InitNormalFX(gfxObstacleToItem, FxType.ObstacleToItem, 20);

        this.InitNormalFX(gfxCheckPointApper, FxType.CheckPointApper, 1);
        this.InitNormalFX(gfxCheckPoint, FxType.CheckPoint, 2);

        this.InitNormalFX(gfxStageChange, FxType.StageChange, 1);

        this.InitNormalFX(gfxSignResult, FxType.SignResult, 15);

        this.InitComboScores(gfxItemNormalScore.gameObject, FxType.ItemNormalScore, 15);
        this.InitComboScores(gfxItemBigScore.gameObject, FxType.ItemBigScore, 3);
        this.InitComboScores(gfxItemComboScore.gameObject, FxType.ItemComboScore, 5);

        this.InitComboMessages(gfxItemComboMessage.gameObject, FxType.ItemComboMessage, 5);
        this.InitBatteryLosses(gfxItemBatteryLoss.gameObject, FxType.ItemBatteryLoss, 5);
        this.InitEffectAlerts(gfxItemAlert.gameObject, FxType.ItemAlert, 4);
    }

    #endregion PRIVATE FUNC NORMAL FX

    #region EVENT NORMAL FX
    private void OnEvent_GameReady(EGameEvent _e)
    {
    }

    private void OnEvent_GamePause(EGameEvent _e)
    {
    }

    private void OnEvent_GameResume(EGameEvent _e)
    {
    }

    /// <summary>
    /// Not gated by quality: the four listed game-over types play the same death effect half a unit
    /// above the position for 3 seconds, and exit or any other type plays nothing.
    /// </summary>
    private void OnEvent_GameOver(EGameEvent _e)
    {
        switch (_e.gameoverType)
        {
            case TYPE_GAMEOVER.wrongRoad: this.PlayNormalFX(FxType.InstantDeath, _e.pos + Constants.VEC_UP_0d5, 3.0f); break;
            case TYPE_GAMEOVER.falling: this.PlayNormalFX(FxType.InstantDeath, _e.pos + Constants.VEC_UP_0d5, 3.0f); break;
            case TYPE_GAMEOVER.hitWall: this.PlayNormalFX(FxType.InstantDeath, _e.pos + Constants.VEC_UP_0d5, 3.0f); break;
            case TYPE_GAMEOVER.instanceDeath: this.PlayNormalFX(FxType.InstantDeath, _e.pos + Constants.VEC_UP_0d5, 3.0f); break;
            case TYPE_GAMEOVER.exit: break;
            default: break;
        }
    }

    private void OnEvent_GameEnd(EGameEvent _e)
    {
    }

    /// <summary>
    /// Same effect as a battery revive, but removed after 0.6 seconds instead of 2.
    /// </summary>
    private void OnEvent_ReviveGhost(EGameEvent _e)
    {
        this.PlayNormalFX(FxType.CheckPointApper, _e.pos + Constants.VEC_UP_0d05, 0.6f);
    }

    private void OnEvent_BatteryReviveShow(EGameEvent _e)
    {
        this.PlayNormalFX(FxType.CheckPointApper, _e.pos + Constants.VEC_UP_0d05, 2f);
    }

    /// <summary>
    /// Only high quality shows it, and only for a multi-jump; a single jump plays nothing.
    /// </summary>
    private void OnEvent_ActionJump(EJumpEvent _e)
    {
        if (UserStorage.QUALITY_HIGH != this.gameQuality)
        {
            return;
        }

        if (_e.isMulti)
        {
            // The fixed offset is added straight to the event position, with no parent or rotation
            // applied.
            this.PlayNormalFX(FxType.JumpDouble, new Vector3(0.2f, 0.2f, 0) + _e.pos, 0.5f);
        }
    }

    /// <summary>
    /// Only type 400 plays the fever burst; 401 and any other value play nothing.
    /// </summary>
    private void OnEvent_ActionFever(EFeverEvent _e)
    {
        switch (_e.type)
        {
            case 400: this.PlayNormalFX(FxType.Fever, _e.pos, 0.5f); break;
            case 401: break;
            default: break;
        }
    }

    /// <summary>
    /// Spawns with a position only and no parent, then starts the recycle timer; the component is
    /// returned so callers can keep track of it.
    /// </summary>
    private AutoRecycleAfterSecond PlayNormalFX(FxType _type, Vector3 _localPos, float _recycleAfter)
    {
        AutoRecycleAfterSecond l_autoRecycleAfterSecond = this.normals[(int)_type].Spawn(_localPos);
        l_autoRecycleAfterSecond.RecycleAfter(_recycleAfter);

        return l_autoRecycleAfterSecond;
    }

    /// <summary>
    /// Used for trails: it spawns under the parent with a local position and rotation, so the
    /// effect moves with that transform until the timer recycles it.
    /// </summary>
    private AutoRecycleAfterSecond PlayNormalFX(FxType _type, Transform _parent, Vector3 _localPos, Quaternion _rotation, float _recycleAfter)
    {
        AutoRecycleAfterSecond l_autoRecycleAfterSecond = this.normals[(int)_type].Spawn(_parent, _localPos, _rotation);
        l_autoRecycleAfterSecond.RecycleAfter(_recycleAfter);

        return l_autoRecycleAfterSecond;
    }

    /// <summary>
    /// Result 1 shows the bad sign for 2 seconds, result 2 shows the normal sign for 0.5 seconds,
    /// and result 3 shows the perfect-action or best sign; any other result shows nothing.
    /// </summary>
    private void OnEvent_ActionTurn(EActionEvent _e)
    {
        switch (_e.result)
        {
            case 1: this.PlayNormalFX(FxType.SignBad, _e.pos + Constants.VEC_UP_1d0, 2f); break;
            case 2: this.PlayNormalFX(FxType.SignNormal, _e.pos + Constants.VEC_UP_1d0, 0.5f); break;
            case 3:
            {
                if (_e.isPerfectAction)
                {
                    this.PlayNormalFX(FxType.SignPerfectAction, _e.pos + Constants.VEC_UP_1d0, 1.2f);
                }
                else
                {
                    this.PlayNormalFX(FxType.SignBest, _e.pos + Constants.VEC_UP_1d0, 1f);
                }
                break;
            }
        }
    }

    private void OnCheckPoint(EActionEvent _e)
    {
        if (UserStorage.QUALITY_HIGH != this.gameQuality)
        {
            return;
        }

        this.PlayNormalFX(FxType.CheckPoint, _e.pos, 4.0f);
    }

    /// <summary>
    /// Score, coin and battery pickups all reuse the GetCoin effect and its pool of 15, and only at
    /// high quality.
    /// </summary>
    private void OnEvent_GetScore(EHitItemEvent _e)
    {
        if (UserStorage.QUALITY_HIGH != this.gameQuality)
        {
            return;
        }

        this.PlayNormalFX(FxType.GetCoin, _e.pos + Constants.VEC_UP_0d2, 0.4f);
    }

    private void OnEvent_GetCoin(EHitItemEvent _e)
    {
        if (UserStorage.QUALITY_HIGH != this.gameQuality)
        {
            return;
        }

        this.PlayNormalFX(FxType.GetCoin, _e.pos + Constants.VEC_UP_0d2, 0.4f);
    }

    private void OnEvent_GetBattery(EHitItemEvent _e)
    {
        if (UserStorage.QUALITY_HIGH != this.gameQuality)
        {
            return;
        }

        this.PlayNormalFX(FxType.GetCoin, _e.pos + Constants.VEC_UP_0d2, 0.4f);
    }

    /// <summary>
    /// Unlike the handlers that require high quality, this check lets normal quality and anything
    /// above it play the effect.
    /// </summary>
    private void OnEvent_IgnoreObstacle(EHitObstacleEvent _e)
    {
        if (this.gameQuality < UserStorage.QUALITY_NORMAL)
        {
            return;
        }

        this.PlayNormalFX(FxType.ObstacleIgnore, _e.pos + Constants.VEC_UP_0d5, 1.2f);
    }

    private void OnEvent_ExplosionObstacle(EHitObstacleEvent _e)
    {
        if (UserStorage.QUALITY_HIGH != this.gameQuality)
        {
            return;
        }

        this.PlayNormalFX(FxType.ObstacleExplosion, _e.pos + Constants.VEC_UP_0d5, 2.6f);
    }

    private void OnEvent_HitObstacle(EHitObstacleEvent _e)
    {
        if (UserStorage.QUALITY_HIGH != this.gameQuality)
        {
            return;
        }

        switch (_e.gfx)
        {
            case TYPE_OBSTACLE_GFX.commonHit: this.PlayNormalFX(FxType.ObstacleHit, _e.pos + Constants.VEC_UP_0d5, 3f); break;
            case TYPE_OBSTACLE_GFX.commonDeath: this.PlayNormalFX(FxType.InstantDeath, _e.pos + Constants.VEC_UP_0d5, 3f); break;
        }
    }

    /// <summary>
    /// Plays only when the crash happened during fever; otherwise nothing is shown even at high
    /// quality.
    /// </summary>
    private void OnEvent_CrashObstacle(EHitObstacleEvent _e)
    {
        if (this.gameQuality < UserStorage.QUALITY_NORMAL)
        {
            return;
        }

        if (_e.fever) this.PlayNormalFX(FxType.FeverHit, _e.pos + Constants.VEC_UP_0d5, 1.2f);
    }

    private void OnEvent_PressObstacle(EHitObstacleEvent _e)
    {
        if (this.gameQuality < UserStorage.QUALITY_NORMAL)
        {
            return;
        }

        this.PlayNormalFX(FxType.NpcPress, _e.pos + Constants.VEC_UP_0d5, 1f);
    }

    private void OnChangeObstacleIntoItem(EGameEvent _e)
    {
        if (UserStorage.QUALITY_HIGH != this.gameQuality)
        {
            return;
        }

        this.PlayNormalFX(FxType.ObstacleToItem, _e.pos + Constants.VEC_UP_0d5, 2.6f);
    }

    /// <summary>
    /// Only effects spawned after this change are affected; effects that are already playing are
    /// left alone.
    /// </summary>
    private void OnChangeGameQuality(EUIEvent _e)
    {
        this.gameQuality = _e.quality;
    }

    #endregion EVENT NORMAL FX

    #endregion NORMAL FX
}
