/*
 * Runs the Crazy lobby scene. Init records the static instance, finds the UI pieces, prepares the
 * character and then calls CreateCrazyMap. When Crazy is locked or no map is given, CreateCrazyMap
 * places a placeholder cube and calls back at once. Otherwise CrazyMapBuilder builds the map, and
 * OnComplete_BuildCrazyMap later finishes setup: it places the character and then sets up the
 * buttons, chapter label, block mover and unlock actor. Input arrives as screen positions that are
 * raycast into ObjectButtons. Listeners added in Awake open the ready popup, replay the
 * chapter-name tween and play the unlock sequence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LobbyCrazyMgr : LobbySceneMgrBase
{
    /// <summary>
    /// Set in Init; GetPathList and GetCharacter read through it, so they need Init to have run.
    /// GetPathList also needs a built map.
    /// </summary>
    private static LobbyCrazyMgr instance = null;
    /// <summary>
    /// The "Crazy" child of the UI root, holding the lock overlay, the chapter name and the 2D
    /// buttons that are found by path.
    /// </summary>
    private UnityEngine.GameObject crazyRoot;

    private Camera cam;
    /// <summary>
    /// Root of the built map; it stays null on the placeholder path and is replaced when the
    /// callback of each new build arrives.
    /// </summary>
    private Transform crazyMap;

    private TweenPosition chapterNameTween;

    private CharacterOnCrazyMap  character;
    private CrazyMapBlockMover   crazyMapBlockMover;
    private CrazyUnlockChecker   newUnlockChecker;
    private CrazyUnlockActor     unlockActor;

    private List<ObjectButton> objectButtons;
    /// <summary>
    /// Saved here because the character is placed only later, when the asynchronous build
    /// completes.
    /// </summary>
    private int stageIdForSolvonorPos;

    /// <summary>
    /// The only chest path that InitObjectButtons uses; GetRewardObj tries REWARD_OBJ_PATH_OLD
    /// first and falls back to this one.
    /// </summary>
    private readonly string REWARD_OBJ_PATH = "CrazyMap/_Moving/Moving_5/P_a00_Btn_CrazyChest";
    private readonly string REWARD_OBJ_PATH_OLD = "CrazyMap/_Deco/P_a00_Btn_CrazyChest";
    private readonly string CRAZY_MAP_BOTTOM_OBJ_PATH = "CrazyMap/_Deco/P_a00_Magma_Top";
    private UnityEngine.GameObject uilock;

    /// <summary>
    /// Holds the caller's callback while a build is running, and is reset to a no-op after it fires
    /// so a later completion cannot invoke it twice.
    /// </summary>
    private Action onComplete = () => { };

    public static List<ItemStageMapBlock> GetPathList()
    {
        // Collects the ItemStageMapBlocks under the map's "_Sign" child at any depth;
        // GetComponentsInChildren skips inactive objects by default.
        var list = new List<ItemStageMapBlock>(instance.crazyMap.Find("_Sign").GetComponentsInChildren<ItemStageMapBlock>());

        // Ascending by pathOrder, for example orders 3, 1, 2 become 1, 2, 3.
        list.Sort((_a, _b) => _a.pathOrder - _b.pathOrder);
        return list;
    }

    public static UnityEngine.GameObject GetCharacter()
    {
        return instance.character.GetCharacter();
    }

    public void Init(UnityEngine.Transform _uiRoot, DMap _map, int _stageIdForSolvonorPos, Camera _cam, Action _onComplete)
    {
        // Assigned first so the static accessors point at this manager before anything else runs.
        instance = this;

        crazyRoot = _uiRoot.Find("Crazy").gameObject;
        chapterNameTween = crazyRoot.transform.Find("TopRight/ChapterName").GetComponent<TweenPosition>();
        cam = _cam;

        newUnlockChecker = new CrazyUnlockChecker();

        character = this.gameObject.GetComponent<CharacterOnCrazyMap>();
        // Must come before CreateCrazyMap, because the build callback calls character.Create.
        character.Init();

        InitCenter();

        CreateCrazyMap(_map, _stageIdForSolvonorPos, _onComplete);
    }

    /// <summary>
    /// The model is shown when the UI root is hidden and the reverse. Buttons are toggled only
    /// while Crazy is open, the same state in which the built map creates them.
    /// </summary>
    public override void SetActive(bool _enabled)
    {
        crazyRoot.SetActive(_enabled);
        ShowModel(!_enabled);

        if (!TG.IsLocked(LOCK_NAV.Crazy))
        {
            // Entries can be null, because InitObjectBtn returns null when the 3D object is
            // missing or disabled.
            for (int i = 0; i < objectButtons.Count; ++i)
            {
                if (null == objectButtons[i])
                {
                    continue;
                }

                objectButtons[i].SetActive(_enabled);
            }
        }
    }

    public Transform GetCenter()
    {
        // Center is looked up under the parent, not under this object.
        return this.transform.parent.Find("Center");
    }

    public void CreateCrazyMap(DMap _map, int _stageIdForSolvonorPos, Action _onComplete)
    {
        stageIdForSolvonorPos = _stageIdForSolvonorPos;

        if (null != crazyMap)
        {
            // DestroyImmediate removes the old map within the current frame; Destroy would leave
            // it in the hierarchy until the frame ends.
            GameObject.DestroyImmediate(crazyMap.gameObject);
        }

        // InitLock runs first in every case, so the lock overlay is updated even when _map is
        // null. On this branch _onComplete runs synchronously; on the build branch it runs only
        // when the builder calls back.
        if (InitLock() || _map == null)
        {
            var crazyCube = ResourceAssetService.CreateGameObject(this.transform, PrefabUtil.GetStagePrefabPath("P_SM_CrazyCube"));
            crazyCube.transform.localPosition = Vector3.zero;
            crazyCube.transform.localScale = Vector3.one;

            SetSceneModel(this.transform);

            // No chapter label is filled on this path, so the chapter name is hidden.
            crazyRoot.transform.Find("TopRight/ChapterName").gameObject.SetActive(false);

            _onComplete();
        }
        else
        {
            onComplete = _onComplete;
            // The builder hands the map root to OnComplete_BuildCrazyMap, which finishes the
            // setup.
            CrazyMapBuilder.Build(this.transform, _map, OnComplete_BuildCrazyMap);
        }
    }

    public void HideCharacter()
    {
        character.Hide();
    }

    public void PlayGameReadyAct(Action _onEnd)
    {
        // The coroutine closes this blocker in the character's move callback.
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
        // Waits 0.2 seconds after snapping the character to the previous stage before it walks to
        // the current one.
        StartCoroutine(PlayGameReadyAct_Coroutine(0.2f, _onEnd));
    }

    public void PlayCompleteAct(Action _onEnd)
    {
        // An actor is added for each play and destroyed in its callback before _onEnd runs, so
        // repeated plays do not leave actors attached.
        var actor = this.gameObject.AddComponent<CrazyCompleteActor>();
        actor.Play(
            character,
            0.3f,
            () => {
                GameObject.Destroy(actor);
                _onEnd();
            }
        );
    }

    public void PlayFailAct(bool _gameReady, Action _onEnd)
    {
        var actor = this.gameObject.AddComponent<CrazyFailActor>();
        // The two branches differ only in that the ready popup opens first when _gameReady is
        // true.
        if(_gameReady)
        {
            actor.Play(
                character,
                crazyMapBlockMover,
                () =>
                {
                    OpenReadyPopup();
                    GameObject.Destroy(actor);
                    _onEnd();
                }
            );
        }
        else
        {
            actor.Play(
                character,
                crazyMapBlockMover,
                () =>
                {
                    GameObject.Destroy(actor);
                    _onEnd();
                }
            );
        }
    }

    public void OnPress(UnityEngine.Vector2 _screenPos, bool _isDown)
    {
        // Only the nearest hit is tested, and only if its transform carries an ObjectButton; other
        // hits are ignored.
        Ray ray = cam.ScreenPointToRay(new UnityEngine.Vector2(_screenPos.x, _screenPos.y));
        RaycastHit hitInfo;

        if (Physics.Raycast(ray, out hitInfo))
        {
            var objectButton = hitInfo.transform.GetComponent<ObjectButton>();
            if (null != objectButton)
            {
                objectButton.OnPress(_isDown);
            }
        }
    }

    public void OnClick(UnityEngine.Vector2 _screenPos)
    {
        // Same raycast as OnPress, but it forwards a click.
        Ray ray = cam.ScreenPointToRay(new UnityEngine.Vector2(_screenPos.x, _screenPos.y));
        RaycastHit hitInfo;

        if (Physics.Raycast(ray, out hitInfo))
        {
            var objectButton = hitInfo.transform.GetComponent<ObjectButton>();
            if (null != objectButton)
            {
                objectButton.OnClick();
            }
        }
    }    

    public void OpenReadyPopup()
    {
        // With battery available the ready panel opens directly; otherwise the battery popup opens
        // and its callback opens the ready panel.
        if (G.BATTERY.CanUse(TYPE_BATTERY.crazy))
        {
            PanelGameReadyControl.OpenCrazy();
        }
        else
        {
            var panelKeyBase = PopupControl.OpenPopup(TYPE_POPUP.batteryCrazy) as PanelKeyBase;
            panelKeyBase.Init(
                () =>
                {
                    PanelGameReadyControl.OpenCrazy();
                }
            );
        }
    }

    private void Awake()
    {
        // Added in Awake, before Init runs, and removed in OnDestroy, which checks for a null
        // dispatcher.
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_CHARACTER_ON_CRAZY_MAP, OnClick_Character);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLOSE_PANEL_CRAZY_WORLD, OnClosePanelCrazyWorld);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.START_CRAZY_TUTORIAL, OnStartCrazyTutorial);
    }

    private void OnDestroy()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_CHARACTER_ON_CRAZY_MAP, OnClick_Character);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLOSE_PANEL_CRAZY_WORLD, OnClosePanelCrazyWorld);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.START_CRAZY_TUTORIAL, OnStartCrazyTutorial);
        }
    }

    private void PlayUnlockAct()
    {
        // The unlock act's completion callback does nothing.
        unlockActor.Play(() => { });
    }

    private System.Collections.IEnumerator PlayGameReadyAct_Coroutine(float _delay, Action _onEnd)
    {
        character.SetPosToPrevStage();

        yield return new WaitForSeconds(_delay);

        character.MoveToCurStage(
            () =>
            {
                PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
                OpenReadyPopup();
                _onEnd();
            }
        );
    }

    private void InitCenter()
    {
        Transform center = GetCenter();
        // Turns Center to face the world origin.
        center.LookAt(UnityEngine.Vector3.zero);
    }

    #region InitObjectButtons
    private void InitObjectButtons(bool _enabled)
    {
        // A new list is made on every call, replacing the previous one.
        objectButtons = new List<ObjectButton>();

        objectButtons.Add(
            InitObjectBtn("CrazyMap/_Deco/P_a00_Btn_Crazymap"    // 3D Object 경로
                        , "Center/BtnCrazyWorld"                 // 2D UIButton 경로
                        , new UnityEngine.Vector2(0f, 0f)        // 2D UIButton 자동으로 위치할 Offset
                        , OnClick_CrazyWorld                     // OnClick 이벤트
                        , _enabled                               // Lock상태인지?
            )
        );

        // Unlike the first button, which is added even when null, the reward button is tagged and
        // added only if it was created.
        var btnCrazyReward = InitObjectBtn(REWARD_OBJ_PATH, "Center/BtnCrazyReward", new Vector2(0f, 0f), OnClick_RewardObject, _enabled);
        if(null != btnCrazyReward)
        {
            // The tag must be defined in the project's tag list, or Unity throws when it is
            // assigned.
            btnCrazyReward.tag = "CrazyRewardBox";
            objectButtons.Add(btnCrazyReward);
        }
    }

    private ObjectButton InitObjectBtn(string _objectPath, string btn2DPath, System.Action _onClick, bool _enabled)
    {
        return InitObjectBtn(_objectPath, btn2DPath, UnityEngine.Vector2.zero, _onClick, _enabled);
    }

    private ObjectButton InitObjectBtn(string _objectPath, string btn2DPath, UnityEngine.Vector2 _offset, Action _onClick, bool _enabled)
    {
        var btn = (ObjectButton)null;

        // The 2D button path must exist, since its GetComponent result is used without a check.
        var uiButton = crazyRoot.transform.Find(btn2DPath).GetComponent<UIButton>();
        var objectTrm = this.transform.Find(_objectPath);

        // When the 3D object is missing or _enabled is false, the 2D button is hidden and null is
        // returned.
        if (null != objectTrm && _enabled)
        {
            btn = objectTrm.gameObject.AddComponent<ObjectButton>();
            btn.Init(uiButton, _offset, cam, _onClick);
        }
        else
        {
            uiButton.gameObject.SetActive(false);
        }

        return btn;
    }
    #endregion

    #region Lock
    /// <summary>
    /// Returns whether Crazy is locked; callers treat true as "show placeholder, don't build the
    /// map".
    /// </summary>
    private bool InitLock()
    {
        var enabled = TG.IsLocked(LOCK_NAV.Crazy);

        // The lock overlay is active exactly when Crazy is locked.
        uilock = crazyRoot.transform.Find("Lock").gameObject;
        NGUITools.SetActive(uilock, enabled);

        if (enabled)
        {
            InitObjectButtons(enabled);
        }

        return enabled;
    }
    #endregion

    #region InitUI
    private void InitChapterName()
    {
        var chapterNameLabel = crazyRoot.transform.Find("TopRight/ChapterName/Text").GetComponent<UILabel>();
        // The label text comes from the TableCrazy chapter info for G.LOBBY_CRA.id.
        chapterNameLabel.text = Singleton<TableCrazy>.instance.GetChapterInfo(G.LOBBY_CRA.id).name;
    }
    
    private void InitCrazyMapBlockMover()
    {
        // The mover gets the holders, the chest, the map blocks and a bottom height taken from the
        // magma object.
        crazyMapBlockMover = this.GetComponent<CrazyMapBlockMover>();
        crazyMapBlockMover.Init(
            CrazyMapHolderManager.GetHolderList(),
            GetRewardObj(),
            GetMapBlockList(),
            GetCrazyMapBlockBottom()
        );
    }

    private void InitCrazyUnlockActor()
    {
        unlockActor = this.GetComponent<CrazyUnlockActor>();
        // This takes the block mover, so InitCrazyMapBlockMover has to run before it.
        unlockActor.Init(character, crazyMapBlockMover);
    }

    private List<Transform> GetMapBlockList()
    {
        var list = new List<Transform>();
        // If "_Moving" exists, only its children are used; otherwise the "_Map" and "_Road" layout
        // is read.
        var trmMoving = crazyMap.Find("_Moving");            // 새로운 맵

        if (null != trmMoving)
        {
            for (int i = 0; i < trmMoving.childCount; ++i)
            {
                list.Add(trmMoving.GetChild(i));
            }

            return list;
        }

        // On the "_Map" and "_Road" layout "_Map" is required, while "_Road" is optional.
        var trmMap = crazyMap.Find("_Map");

        for (int i = 0; i < trmMap.childCount; ++i)
        {
            list.Add(trmMap.GetChild(i));
        }

        var trmRoad = crazyMap.Find("_Road");

        if (null != trmRoad)
        {
            for (int i = 0; i < trmRoad.childCount; ++i)
            {
                list.Add(trmRoad.GetChild(i));
            }
        }

        return list;
    }

    private float GetCrazyMapBlockBottom()
    {
        // One unit below the magma top's world y, for example y = -3 gives -4.
        return (this.transform.Find(CRAZY_MAP_BOTTOM_OBJ_PATH).position.y - 1f);
    }

    private Transform GetRewardObj()
    {
        // The old chest path is checked first, and REWARD_OBJ_PATH only if that is not found.
        Transform trmChest = this.transform.Find(REWARD_OBJ_PATH_OLD);

        if(null == trmChest)
        {
            trmChest = this.transform.Find(REWARD_OBJ_PATH);
        }

        return trmChest;
    }
    #endregion

    private void ShowChapterName()
    {
        // Rewinds so the tween replays from its start each time the Crazy scene is entered.
        chapterNameTween.ResetToBeginning();
        chapterNameTween.PlayForward();
    }

    #region Event handler
    private void OnComplete_BuildCrazyMap(Transform _crazyMap)
    {
        crazyMap = _crazyMap;
        // Runs only once the map exists under this transform.
        SetSceneModel(this.transform);

        character.Create(crazyMap, stageIdForSolvonorPos, cam);

        // Always enabled here, because a map is built only when Crazy is unlocked.
        InitObjectButtons(true);
        InitChapterName();
        InitCrazyMapBlockMover();
        InitCrazyUnlockActor();

        // Fired, then reset to a no-op, so it runs once per build.
        onComplete();
        onComplete = () => { };
    }

    private void OnClick_Character(EUIEvent _e)
    {
        OpenReadyPopup();
    }

    private void OnClick_CrazyWorld()
    {
        var panelCrazyWorld = PopupControl.OpenPopup(TYPE_POPUP.crazyWorld) as PanelCrazyWorld;
        panelCrazyWorld.Init();
    }

    private void OnClick_RewardObject()
    {
        PopupControl.OpenPopup(TYPE_POPUP.crazyRewardPreview);
    }

    private void OnChangeLobbyScene(EUIEvent _e)
    {
        if (_e.lobbySceneType == LobbySceneType.Crazy)
        {
            ShowChapterName();
        }
    }

    private void OnClosePanelCrazyWorld(EUIEvent _e)
    {
        // The chapter ID from the event serves as the unlock order ID.
        var orderID = _e.chapterID;

        // When the chapter is newly unlocked, it is recorded, the blocks drop at once, the
        // character is hidden and the unlock act plays.
        if(newUnlockChecker.IsUnlock(orderID))
        {
            newUnlockChecker.AddAtUnlockList(orderID);
            crazyMapBlockMover.MoveDownAllDirectly();
            HideCharacter();
            PlayUnlockAct();
        }
    }

    /// <summary>
    /// Subscribed in Awake, but this handler does nothing.
    /// </summary>
    private void OnStartCrazyTutorial(EUIEvent _e)
    {
    }

    #endregion       
}
