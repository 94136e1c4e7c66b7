/*
 * Drives the stage map lobby view. Init finds the UI pieces, subscribes to events, preloads a
 * selection effect and asks StageMapBuilder to build the map; the build callback stores the map
 * and its block list, sets up buttons and helpers, and only then runs the caller's completion
 * action. Taps become camera raycasts, and a hit on a usable stage block blocks the screen and
 * dispatches a character move whose end callback unblocks, records the stage and opens game ready.
 * Methods that read stageBlockList, stageMap or friendInfoManager depend on that build callback
 * having run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class LobbyStageMgr : LobbySceneMgrBase
{
    /// <summary>
    /// Set by InitObjectButtons and left null when the built map has no world map decoration, which
    /// is why SetActive checks it before use.
    /// </summary>
    private ObjectButton objBtnWorldStage;
    private TweenPosition chapterNameTween;
    private Camera cam;
    private GameObject stageRoot;
    private GameObject stageSelectionEffect;
    private Transform stageMap;
    private List<LobbyStageMapBlock> stageBlockList;
    private StageMapFriendInfoManager friendInfoManager;
    private AdvClearRewardActor advClearRewardActor;
    private ReactionObjOnStageMapMgr reactionObj;

    /// <summary>
    /// Stored by CreateStageMap before the build starts so the build callback can use it for
    /// SetStage and for the reaction objects' path order.
    /// </summary>
    private int characterStageID;

    /// <summary>
    /// Completion action for the current build; the build callback invokes it once and then swaps
    /// in a no-op, so a later invoke does nothing.
    /// </summary>
    private System.Action onComplete = () => { };

    /// <summary>
    /// Kept across the delayed move in PlayGameReadyAct and called by OnEndReadyAct after the
    /// move-end steps, including the game ready request.
    /// </summary>
    private System.Action onEndGameReadyAct = () => { };

    /// <summary>
    /// Order matters: stageRoot and cam must be set before the build callback runs, because it
    /// reads both for the buttons, chapter name and friend info.
    /// </summary>
    public void Init(int _stageID, Transform _uiRoot, DMap _map, Camera _cam, System.Action _onComplete)
    {
        stageRoot = _uiRoot.Find("Stage").gameObject;
        chapterNameTween = stageRoot.transform.Find("TopRight/ChapterName").GetComponent<TweenPosition>();

        cam = _cam;

        AddListeners();

        InitStageSelectionEffect();

        // 스테이지 맵 그리기
        CreateStageMap(_stageID, _map, _onComplete);
    }

    /// <summary>
    /// Can be called again to rebuild: the old map object is destroyed immediately rather than at
    /// frame end, and the stage is written to UserStorage as last placed before the build begins.
    /// </summary>
    public void CreateStageMap(int _characterStageID, DMap _map, System.Action _onComplete)
    {
        if (null != stageMap)
        {
            GameObject.DestroyImmediate(stageMap.gameObject);
        }

        this.characterStageID = _characterStageID;
        this.onComplete = _onComplete;

        UserStorage.Game.lastPlacedStageId = characterStageID;

        StageMapBuilder.Build(transform, _map, OnComplete_BuildStageMap);
    }

    /// <summary>
    /// Enabling shows the stage UI and hides the scene model, and disabling does the reverse;
    /// friendInfoManager must already exist, so this needs a finished build.
    /// </summary>
    public override void SetActive(bool _enabled)
    {
        stageRoot.SetActive(_enabled);
        ShowModel(!_enabled);

        friendInfoManager.SetActive(_enabled);

        if (null != objBtnWorldStage)
        {
            objBtnWorldStage.SetActive(_enabled);
        }
    }

    /// <summary>
    /// Looks up a sibling named Center under this object's parent; InitCenter turns it to face the
    /// world origin.
    /// </summary>
    public Transform GetCenter()
    {
        return transform.parent.Find("Center");
    }

    /// <summary>
    /// The screen block opened here is closed by OnCharacterMoveEnd when the move ends, and the
    /// stored _onEnd runs after that through OnEndReadyAct.
    /// </summary>
    public void PlayGameReadyAct(int _targetStageID, System.Action _onEnd)
    {
        onEndGameReadyAct = _onEnd;

        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

        // 스테이지 결과에서 게임 준비로 돌아올 때 UI 덜컹 거림 현상을 보완하기 위해
        StartCoroutine(PlayAfterDelay(0.5f, () =>
        {
            int pathOrder = GetStagePathOrder(_targetStageID);
            MoveCharacter(pathOrder, _targetStageID, OnEndReadyAct);
        }));
    }

    /// <summary>
    /// 해금 가능한 다음 스테이지가 오픈될 때 연출
    /// </summary>
    /// <param name="_targetStageID"></param>
    /// <param name="_openReadyPopup"></param>
    /// <param name="_onEnd"></param>
    public void PlayNewStageOpenAct(int _targetStageID, bool _openReadyPopup, System.Action _onEnd)
    {
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

        // Both effects go off now and back on after 0.5 s; the move starts after a further 1.0 s,
        // so 1.5 s after the call.
        MapHolderManagerBase<StageMapHolderManager>.SetLastStageEffectActive(false);
        MapHolderManagerBase<StageMapHolderManager>.SetNewStageOpenEffectActive(false);

        StartCoroutine(PlayAfterDelay(0.5f, () =>
        {
            MapHolderManagerBase<StageMapHolderManager>.SetLastStageEffectActive(true);
            MapHolderManagerBase<StageMapHolderManager>.SetNewStageOpenEffectActive(true);

            StartCoroutine(PlayAfterDelay(1.0f, () =>
            {
                int pathOrder = GetStagePathOrder(_targetStageID);
                // Default end handler: unblocks the screen, records the target as last placed and
                // announces the move end, without opening game ready.
                System.Action<int> onMoveEnd = (_stageID) =>
                {
                    PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

                    UserStorage.Game.lastPlacedStageId = _targetStageID;
                    G.DispatchEvent(EventCreator.MoveEndCharacterOnStageMap(_targetStageID));

                    _onEnd.Invoke();
                };

                // With _openReadyPopup the handler becomes OnCharacterMoveEnd, which does the same
                // steps and also opens game ready or the battery popup; _onEnd runs in both cases.
                if (_openReadyPopup)
                {
                    onMoveEnd = (_stageID) =>
                    {
                        OnCharacterMoveEnd(_stageID);
                        _onEnd.Invoke();
                    };
                }

                MoveCharacter(pathOrder, _targetStageID, onMoveEnd);
            }));
        }));
    }

    /// <summary>
    /// 월드 이동 연출
    /// </summary>
    /// <param name="_gameReady"></param>
    /// <param name="_onEnd"></param>
    public void PlayAdvChapterClearAct(bool _gameReady, System.Action _onEnd)
    {
        // A new actor component is added for each call and removed when its play ends, before
        // _onEnd runs.
        AdvNewChapterOpenActor actor = gameObject.AddComponent<AdvNewChapterOpenActor>();

        actor.Play(reactionObj, () =>
        {
            GameObject.Destroy(actor);
            _onEnd.Invoke();
        });
    }

    /// <summary>
    /// 스테이지 클리어 보상 연출
    /// </summary>
    /// <param name="_onEnd"></param>
    public void PlayAct_AdvClearReward(System.Action _onEnd)
    {
        // This act uses the last played stage from UserStorage, not characterStageID.
        int lastPlayedStageID = UserStorage.Game.lastPlayedStageId;
        advClearRewardActor.Play(lastPlayedStageID, () =>
        {
            _onEnd.Invoke();
        });
    }

    public void PlayAct_FallNextRewardBox(float _delay, System.Action _onEnd)
    {
        advClearRewardActor.FallNextRewardBox(_delay, _onEnd);
    }

    /// <summary>
    /// Press state goes only to an ObjectButton on the first object the camera ray hits; any other
    /// hit is ignored.
    /// </summary>
    public void OnPress(Vector2 _screenPos, bool _isDown)
    {
        Ray screenRay = cam.ScreenPointToRay(new Vector2(_screenPos.x, _screenPos.y));

        RaycastHit hit;
        if (Physics.Raycast(screenRay, out hit))
        {
            ObjectButton button = hit.transform.GetComponent<ObjectButton>();
            if (null != button)
            {
                button.OnPress(_isDown);
            }
        }
    }

    /// <summary>
    /// The stage move and the ObjectButton check are independent, so one hit on a transform that
    /// has both starts a move and also clicks the button.
    /// </summary>
    public void OnClick(Vector2 _screenPos)
    {
        Ray screenRay = cam.ScreenPointToRay(new Vector2(_screenPos.x, _screenPos.y));

        RaycastHit hit;
        if (Physics.Raycast(screenRay, out hit))
        {
            if (IsUsableStageBlock(hit.transform))
            {
                // This screen block is closed by OnCharacterMoveEnd when the move finishes.
                PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

                PrefabUtil.CreateGfx(stageSelectionEffect, hit.transform.position).RecycleAfter(0.5f);

                G.DispatchEvent(EventCreator.ClickLobbyAdvStage());

                ItemStageMapBlock stageBlock = GetStageBlock(hit.transform);

                MoveCharacter(stageBlock.pathOrder, stageBlock.stageNum, OnCharacterMoveEnd);
            }

            ObjectButton btn = hit.transform.GetComponent<ObjectButton>();
            if (null != btn)
            {
                btn.OnClick();
            }
        }
    }

    /// <summary>
    /// When the normal battery can't be used, the battery popup opens instead, and game ready opens
    /// only from that popup's callback.
    /// </summary>
    public void OpenPanel_GameReady()
    {
        if (G.BATTERY.CanUse(TYPE_BATTERY.normal))
        {
            PanelGameReadyControl.OpenAdv();
        }
        else
        {
            PanelKeyAdventure popup = PopupControl.OpenPopup(TYPE_POPUP.batteryNormal) as PanelKeyAdventure;
            popup.Init(() =>
            {
                PanelGameReadyControl.OpenAdv();
            });
        }
    }

    void Awake()
    {
        // The build callback and both reward acts call into this one actor, so it is added once
        // here rather than per act.
        advClearRewardActor = gameObject.AddComponent<AdvClearRewardActor>();
    }

    /// <summary>
    /// Removes the two handlers added in Init so the dispatcher stops calling into this destroyed
    /// object.
    /// </summary>
    void OnDestroy()
    {
        RemoveListeners();
    }

    private void AddListeners()
    {
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.MOVE_CHARACTER_ON_STAGE_MAP_TO, OnMoveCharacterOnStageMapTo);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
    }

    private void RemoveListeners()
    {
        if(G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.MOVE_CHARACTER_ON_STAGE_MAP_TO, OnMoveCharacterOnStageMapTo);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
        }
    }

    /// <summary>
    /// Loads the selection effect prefab once and creates a pool for it with one instance, ready
    /// before any click.
    /// </summary>
    private void InitStageSelectionEffect()
    {
        stageSelectionEffect = ResourceAssetService.Load<GameObject>("LobbyKit/Effect/CFXM4_LobbyAdvStateSelection");
        ObjectPoolExtensions.CreatePool(stageSelectionEffect, 1);
    }

    /// <summary>
    /// Callback from StageMapBuilder; every step after storing the map relies on stageMap and
    /// stageBlockList, and onComplete runs last so callers get a fully set-up map.
    /// </summary>
    private void OnComplete_BuildStageMap(Transform _stageMap, List<LobbyStageMapBlock> _stageBlockList)
    {
        // 로비로 돌아왔을 경우에만 갱신
        G.LOBBY_ADV.SetStage(characterStageID);

        stageMap = _stageMap;
        stageBlockList = _stageBlockList;

        SetSceneModel(transform);

        int pathOrder = GetStagePathOrder(characterStageID);

        reactionObj = ReactionObjOnStageMapMgr.Create(stageMap.transform, pathOrder);

        InitObjectButtons();
        InitCenter();
        InitChapterName();

        // 스테이지 정보 뷰어
        friendInfoManager = StageMapFriendInfoManager.Init(_stageMap, stageBlockList, cam, stageRoot.transform);

        advClearRewardActor.SetRewardBoxes(stageBlockList);

        onComplete.Invoke();
        onComplete = () => { };
    }

    /// <summary>
    /// Moves nothing itself: it dispatches a move event carrying the path order, stage and end
    /// callback, which reaches _onMoveEnd through that event.
    /// </summary>
    private void MoveCharacter(int _pathOrder, int _stageID, System.Action<int> _onMoveEnd)
    {
        // NOTE : ClickLogProvider에서 스테이지 ID를 구하기 위해, G 안에 stageId를 넣어주는 부분이 필수 작업입니다.
        G.stageId = _stageID;

        G.ED.DispatchEvent(EventCreator.MoveCharacterOnStageMap(_pathOrder, _stageID, true, false, _onMoveEnd));
    }

    /// <summary>
    /// True only for a block with a nonzero stageNum whose child LobbyStageMapBlock reports Usable,
    /// so a block with stageNum 0 is never clickable.
    /// </summary>
    private bool IsUsableStageBlock(Transform _target)
    {
        ItemStageMapBlock stageBlock = GetStageBlock(_target);

        if (null == stageBlock)
        {
            return false;
        }

        bool usable = stageBlock.GetComponentInChildren<LobbyStageMapBlock>().Usable;

        return 0 != stageBlock.stageNum && usable;
    }

    /// <summary>
    /// Checks the hit transform and then only its direct parent, so a collider two levels below the
    /// block yields null.
    /// </summary>
    private ItemStageMapBlock GetStageBlock(Transform _target)
    {
        ItemStageMapBlock stageBlock = _target.GetComponent<ItemStageMapBlock>();

        if (null != stageBlock)
        {
            return stageBlock;
        }

        if (null != _target.parent)
        {
            stageBlock = _target.parent.GetComponent<ItemStageMapBlock>();
        }

        return stageBlock;
    }

    private void InitChapterName()
    {
        UILabel chapterName = stageRoot.transform.Find("TopRight/ChapterName/Text").GetComponent<UILabel>();
        chapterName.text = Singleton<TableStage>.instance.GetChapterInfo(G.chapterId).chapterName;
    }

    /// <summary>
    /// Restarts the tween from its first frame each time the stage lobby scene is entered, as
    /// triggered from OnChangeLobbyScene.
    /// </summary>
    private void ShowChapterName()
    {
        chapterNameTween.ResetToBeginning();
        chapterNameTween.PlayForward();
    }

    private void InitCenter()
    {
        Transform center = GetCenter();
        center.LookAt(Vector3.zero);
    }

    /// <summary>
    /// Without the world map decoration, the UI warp button is hidden and objBtnWorldStage is
    /// cleared; otherwise the decoration is tagged and wired to that UI button and
    /// OnClick_StageWorld.
    /// </summary>
    private void InitObjectButtons()
    {
        UIButton btnObjectWarpToWorld = stageRoot.transform.Find("BtnStageWorld").GetComponent<UIButton>();

        // 버튼 오브젝트 찾기 및 예외처리
        Transform btnWorldStage = stageMap.Find("_Deco/P_a00_Btn_WorldMap");
        if (null == btnWorldStage)
        {
            objBtnWorldStage = null;
            btnObjectWarpToWorld.gameObject.SetActive(false);
            return;
        }

        btnWorldStage.tag = "StageWorldBtn";
        objBtnWorldStage = btnWorldStage.gameObject.AddComponent<ObjectButton>();
        objBtnWorldStage.Init(btnObjectWarpToWorld, new Vector2(0, 0), cam, OnClick_StageWorld);
    }

    /// <summary>
    /// Uses the first block with a matching stage ID; a PathOrder of 0 falls back to the stage ID,
    /// e.g. stage 7 with PathOrder 0 gives path order 7.
    /// </summary>
    private int GetStagePathOrder(int _stageID)
    {
        LobbyStageMapBlock block = stageBlockList.Find(e => e.StageID == _stageID);
        int pathOrder = block.PathOrder;
        if (pathOrder == 0)
        {
            pathOrder = block.StageID;
        }

        return pathOrder;
    }

    /// <summary>
    /// Out-of-chapter IDs go to the chapter's first stage, not to the nearer end: with first 11 and
    /// final 20, both 25 and 3 become 11, while 15 stays 15.
    /// </summary>
    private int ConvertToValidStageID(int _stageID)
    {
        int firstStage = SolvonorUtil.GetFirstStageID(G.chapterId);
        int finalStage = SolvonorUtil.GetFinalStageID(G.chapterId);

        int validStageID = _stageID;

        if (_stageID < firstStage || finalStage < _stageID)
        {
            validStageID = firstStage;
        }

        return validStageID;
    }

    private void OnClick_StageWorld()
    {
        PanelStageWorld popup = PopupControl.OpenPopup(TYPE_POPUP.stageWorld) as PanelStageWorld;
        popup.Init();
    }

    private System.Collections.IEnumerator PlayAfterDelay(float _delay, System.Action _do)
    {
        yield return new WaitForSeconds(_delay);

        _do();
    }

    private void OnEndReadyAct(int _stageID)
    {
        OnCharacterMoveEnd(_stageID);
        onEndGameReadyAct();
    }

    /// <summary>
    /// Shared end of a move: closes the screen block the caller opened, records the stage as last
    /// placed, announces it and opens game ready.
    /// </summary>
    private void OnCharacterMoveEnd(int _stageID)
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

        UserStorage.Game.lastPlacedStageId = _stageID;

        G.DispatchEvent(EventCreator.MoveEndCharacterOnStageMap(_stageID));

        OpenPanel_GameReady();
    }

    private void OnChangeLobbyScene(EUIEvent _e)
    {
        if (_e.lobbySceneType == LobbySceneType.Stage)
            ShowChapterName();
    }

    /// <summary>
    /// The event number is read as 1-based: num 3 uses stageBlockList[2], and that block's
    /// PathOrder is used as is, without GetStagePathOrder's zero fallback.
    /// </summary>
    private void OnMoveCharacterOnStageMapTo(EUIEvent _e)
    {
        int toStage = _e.num;
        int stageId = toStage - 1;
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
        MoveCharacter(stageBlockList[stageId].PathOrder, stageBlockList[stageId].StageID, OnCharacterMoveEnd);
    }
}
