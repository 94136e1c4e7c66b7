/*
 * Runs the Home lobby scene. Init finds the Home UI root and map, sets up the scene model, the
 * Center orientation and the reward pot items, then calls InitLock. InitLock creates the object
 * buttons, disabled when Home is locked, and in that case Init stops. Otherwise Init subscribes to
 * character and pet change events and spawns both models on their placement points. CreateCP
 * copies each model's BoxCollider onto the matching button's collider and disables the model's
 * collider, so the raycasts in OnPress and OnClick reach the button. Button clicks open popups,
 * and the pot click claims rewards from the server.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// LobbySceneMgr 안에서 Home 을 담당한다.
/// </summary>
public class LobbyHomeMgr : LobbySceneMgrBase
{
    /// <summary>
    /// Entries can be null, because InitObjectBtn returns null when the 3D object is missing or the
    /// button is disabled.
    /// </summary>
    private List<ObjectButton> objectButtons;
    /// <summary>
    /// Kept so CreateCP can copy collider bounds onto it; it is null when Home is locked, but
    /// CreateCP is reached only when Home is unlocked.
    /// </summary>
    private ObjectButton characterButton;
    private ObjectButton petButton;
    private GameObject homeRoot;
    private Transform  homeMap;
    private Camera     cam;

    private GameObject character;
    private GameObject pet;

    private SkillRewardItems skillRewardItems;

    private GameObject uilock;

    /// <summary>
    /// Found in Awake, which runs before Init, so InitLock can already hide them.
    /// </summary>
    private GameObject mySolvonorShadow;
    private GameObject myPetShadow;

    public void Init(Transform _uiRoot, Camera _cam)
    {
        homeRoot = _uiRoot.Find("Home").gameObject;
        homeMap = this.transform.Find("LobbyPart_MyHome");

        SetSceneModel(this.transform);

        cam = _cam;

        InitCenter();
        // Runs before InitLock, so the pot items exist even when Home is locked.
        InitSkillRewardItems();

        // When Home is locked, no listeners are added and no models are spawned.
        if(InitLock())
        {
            return;
        }

        AddListeners();

        CreateCharacter();
        CreatePet();
    }

    /// <summary>
    /// The shadows and button states follow _enabled only while Home is open.
    /// </summary>
    public override void SetActive(bool _enabled)
    {
        homeRoot.SetActive(_enabled);
        ShowModel(!_enabled);

        if(!TG.IsLocked(LOCK_NAV.Home))
        {
            // The shadows are shown with the Home UI and hidden while the 3D model is shown.
            SetMyCharacterShadow(_enabled);

            for(int i = 0; i < objectButtons.Count; ++i)
            {
                if(null == objectButtons[i])
                {
                    continue;
                }

                objectButtons[i].SetActive(_enabled);
            }
        }
    }

    public Transform GetCenter()
    {
        return this.transform.parent.Find("Center");
    }

    public void OnPress(UnityEngine.Vector2 _screenPos, bool _isDown)
    {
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

    private void Awake()
    {
        mySolvonorShadow = this.transform.Find("LobbyPart_MyHome/UI/ProShadow_Solvonor").gameObject;
        myPetShadow = this.transform.Find("LobbyPart_MyHome/UI/ProShadow_Pet").gameObject;
    }

    private void OnDestroy()
    {
        // Called whether or not AddListeners ran.
        RemoveListeners();
    }

    private void AddListeners()
    {
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_SOLVONOR_ON_UI, OnChangeMyCharacterOnUI);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_PET_ON_UI, OnChangeMyPetOnUI);
    }

    private void RemoveListeners()
    {
        // When the dispatcher is gone, removal is skipped.
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_SOLVONOR_ON_UI, OnChangeMyCharacterOnUI);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_PET_ON_UI, OnChangeMyPetOnUI);
        }
    }

    private void InitCenter()
    {
        Transform center = GetCenter();
        center.LookAt(UnityEngine.Vector3.zero);
    }

    #region InitObjectButtons
    private void InitObjectButtons(bool _enabled)
    {
        objectButtons = new List<ObjectButton>();

        // The offsets shift each 2D button below its object, for example 40 units for the shop and
        // 20 for gacha.
        objectButtons.Add(
            InitObjectBtn<EventShopObjButton>("UI/P_a00_Btn_Shop"        // 3D Object 경로
                                             ,"Center/BtnShop"           // 2D UIButton 경로
                                             ,new UnityEngine.Vector2(0f, -40f)  // 2D UIButton 자동으로 위치할 Offset
                                             ,OnClick_Shop               // OnClick 이벤트
                                             ,_enabled                   // Lock상태인지?
            )
        );

        objectButtons.Add(
            InitObjectBtn<GatchaObjButton>("UI/P_a00_Btn_Gatcha"
                                          ,"Center/BtnGacha"
                                          ,new UnityEngine.Vector2(0f, -20f)
                                          ,OnClick_Gacha
                                          ,_enabled
                            )
        );

        objectButtons.Add(
            InitObjectBtn<AchievementObjButton>("UI/P_a00_Btn_Achievement"
                                               ,"Center/BtnAchievement"
                                               ,new UnityEngine.Vector2(0f, 0f)
                                               , OnClick_Achievement
                                               , _enabled
                            )
        );

        // Uses the overload without an offset, so the offset is zero.
        objectButtons.Add(
            InitObjectBtn<LuckySpinObjButton>("UI/P_a00_Btn_DailySpin"
                                             ,"Center/BtnDailyReward"
                                             , OnClick_DailyReward
                                             , _enabled
                            )
        );

        objectButtons.Add(
            InitObjectBtn<ObjectButton>("UI/P_a00_Btn_DecoHome"
                                       ,"Center/BtnHome"
                                       ,new UnityEngine.Vector2(0f, -20f)
                                       , OnClick_Home
                                       , _enabled
                            )
        );

        // The button is attached to the placement node that the spawned character model is
        // parented to.
        characterButton = InitObjectBtn<InvenSolvonorObjButton>("UI/Solvonor_Placement"    // 3D Object 경로 *여기서는 real instance의 경로를 가리킨다
                                                            ,"Center/BtnCharacter"   // 2D UIButton 경로
                                                            ,new UnityEngine.Vector2(0f, 0f)  // 2D UIButton 자동으로 위치할 Offset
                                                            ,OnClick_Character       // OnClick 이벤트
                                                            ,_enabled  // Lock상태인지?
        );
        objectButtons.Add(characterButton);

        petButton = InitObjectBtn<InvenPetObjButton>("UI/Pet_Placement"    // 3D Object 경로 *여기서는 real instance의 경로를 가리킨다
                                                    ,"Center/BtnPet"   // 2D UIButton 경로
                                                    ,new UnityEngine.Vector2(0f, 0f)  // 2D UIButton 자동으로 위치할 Offset
                                                    , OnClick_Pet       // OnClick 이벤트
                                                    , _enabled  // Lock상태인지?
        );
        objectButtons.Add(petButton);

        // The empty 2D path means this button has no UIButton, and ObjectButton.Init receives
        // null.
        objectButtons.Add(
            InitObjectBtn<ObjectButton>("RewardItemPlace"
                                       , string.Empty
                                       , OnClick_SkillRewardItems
                                       , _enabled
                           )
        );
    }

    /// <summary>
    /// Returns whether Home is locked; its lock is then shown and its buttons are disabled.
    /// </summary>
    private bool InitLock()
    {
        var enabled = TG.IsLocked(LOCK_NAV.Home);

        uilock = homeRoot.transform.Find("Lock").gameObject;
        NGUITools.SetActive(uilock, enabled);

        // Buttons are created disabled when Home is locked.
        InitObjectButtons(!enabled);

        if(enabled)
        {
            SetMyCharacterShadow(false);
        }

        return enabled;
    }

    private ObjectButton InitObjectBtn<T>(string _objectPath, string btn2DPath, System.Action _onClick, bool _enabled) where T : ObjectButton
    {
        return InitObjectBtn<T>(_objectPath, btn2DPath, UnityEngine.Vector2.zero, _onClick, _enabled);
    }

    private ObjectButton InitObjectBtn<T>(string _objectPath, string btn2DPath, UnityEngine.Vector2 _offset, System.Action _onClick, bool _enabled) where T : ObjectButton
    {
        UIButton uiButton = null;

        // With an empty path the 2D lookup is skipped and uiButton stays null.
        if (string.Empty != btn2DPath)
        {
            uiButton = homeRoot.transform.Find(btn2DPath).GetComponent<UIButton>();
        }

        Transform objectTrm = homeMap.Find(_objectPath);
        // A disabled or missing button also has its "Show_New" badge hidden, and null is returned.
        if (null == objectTrm || false == _enabled)
        {
            if (null != uiButton)
            {
                uiButton.gameObject.SetActive(false);
            }

            if (null != objectTrm)
            {
                Transform tranShowNew = objectTrm.transform.Find("Show_New");
                if (null != tranShowNew)
                {
                    tranShowNew.gameObject.SetActive(false);
                }
            }

            return null;
        }

        // AddComponent<T> attaches the requested ObjectButton subtype.
        ObjectButton btn = objectTrm.gameObject.AddComponent<T>();
        btn.Init(uiButton, _offset, cam, _onClick);

        return btn;
    }
    #endregion

    #region CreateCharacter
    private void CreateCharacter()
    {
        // Calls the load handler directly with success set to true.
        CreateCharacter_OnLoad(true);
    }

    private void CreateCharacter_OnLoad(bool success)
    {
        if (!success) return;

        // The previous model is destroyed before a replacement is spawned when the selection
        // changes.
        GameObject.Destroy(character);

        character = CreateCP(PrefabUtil.GetCarModel(G.ME.car.mid, TYPE_CP_MODEL.panel)
                            , "UI/Solvonor_Placement"
                            , characterButton
        );

        // Announces the new model to listeners, tagged with the Home scene.
        G.DispatchEvent<EUIEvent>(EventCreator.CreateLobbySolvonor(LobbySceneType.Home, character));
    }

    private void CreatePet()
    {
        CreatePet_OnLoad(true);
    }

    private void CreatePet_OnLoad(bool success)
    {
        if (!success) return;

        GameObject.Destroy(pet);

        pet = CreateCP(PrefabUtil.GetPetModel(G.ME.pet.mid, TYPE_CP_MODEL.panel)
                      , "UI/Pet_Placement"
                      , petButton
        );

        G.DispatchEvent<EUIEvent>(EventCreator.CreateLobbyPet(LobbySceneType.Home, pet));
    }

    private void InitSkillRewardItems()
    {
        var skillRewardItemTrms = new List<Transform>();
        // Every direct child of "RewardItemPlace" becomes one reward item.
        var parentTrm = homeMap.Find("RewardItemPlace");

        for (int i = 0; i < parentTrm.childCount; ++i)
        {
            skillRewardItemTrms.Add(parentTrm.GetChild(i));
        }

        skillRewardItems = parentTrm.gameObject.AddComponent<SkillRewardItems>();
        skillRewardItems.Init(skillRewardItemTrms);
    }

    private void SetMyCharacterShadow(bool _enabled)
    {
        mySolvonorShadow.SetActive(_enabled);
        myPetShadow.SetActive(_enabled);
    }
    #endregion

    private GameObject CreateCP(string _path, string _parentPath, ObjectButton _btn)
    {
        // Spawned under the placement node, using the asset bundle that matches the model path.
        var cp = ResourceAssetService.CreateGameObject(homeMap.Find(_parentPath),_path, AssetBundleSettings.instance.GetUnitBundleName(_path));

        // The model sits at the placement's origin with no rotation or scale, so its collider
        // values hold in the button's local space.
        cp.transform.localPosition = Vector3.zero;
        cp.transform.localRotation = Quaternion.identity;
        cp.transform.localScale = Vector3.one;
        // Layer 5 is Unity's built-in UI layer.
        cp.SetLayer(5);

        var boxCollider = cp.GetComponent<BoxCollider>();
        var btnBoxCllider = _btn.GetComponent<BoxCollider>();

        // The button's collider takes the model's bounds, so taps on the model's shape reach the
        // button.
        btnBoxCllider.center = boxCollider.center;
        btnBoxCllider.size = boxCollider.size;

        // The model's own collider is disabled so that raycasts hit the button's collider instead.
        boxCollider.enabled = false;

        return cp;
    }

    #region Event handler
    /// <summary>
    /// Rebuilds only while Home is open, the same state in which the buttons exist.
    /// </summary>
    private void OnChangeMyCharacterOnUI(EUIEvent _e)
    {
        // The buttons exist only while Home is unlocked, so the model is rebuilt only then.
        if(TG.IsLocked(LOCK_NAV.Home))
        {
            return;
        }

        CreateCharacter();
    }

    private void OnChangeMyPetOnUI(EUIEvent _e)
    {
        if (TG.IsLocked(LOCK_NAV.Home))
        {
            return;
        }

        CreatePet();
    }

    private void OnClick_Shop()
    {
        PopupControl.OpenPopup_Shop(TYPE_POPUP.eventShop);
    }

    private void OnClick_Achievement()
    {
        PopupControl.OpenPopup(TYPE_POPUP.achievement);
    }

    private void OnClick_Character()
    {
        PanelInvenSolvonor panel = PopupControl.OpenPopup(TYPE_POPUP.invenSolvonor) as PanelInvenSolvonor;
        panel.Init(G.ME.car.group, true);
    }

    private void OnClick_Pet()
    {
        PanelInvenPet panel = PopupControl.OpenPopup(TYPE_POPUP.invenPet) as PanelInvenPet;
        panel.Init(G.ME.pet.group, true);
    }

    private void OnClick_SkillRewardItems()
    {
        // Blocks the screen until the server replies; both the success and the error handler close
        // the blocker.
        G.DispatchEvent<EUIEvent>(EventCreator.StartSkillRewardAct());
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

        GSApi.impl.ClaimPotRewards(OnSuccess_GetSkillRewardItems, OnError_GetSkillRewardItems);
    }

    private void OnClick_Gacha()
    {
        PanelGatcha panel = PopupControl.OpenPopup(TYPE_POPUP.gatcha) as PanelGatcha;
        panel.Init(OnSelectGatchaResult);
    }

    /// <summary>
    /// Passed to the gacha panel, but this handler does nothing.
    /// </summary>
    private void OnSelectGatchaResult(GatchaType _gatchaType, int _gatchaItemID)
    {
    }
    
    private void OnClick_DailyReward()
    {
        PopupControl.OpenPopup(TYPE_POPUP.rewardSpin);
    }

    private void OnClick_Home()
    {
        PanelFriendInfo panel = PopupControl.OpenPopup(TYPE_POPUP.friendInfo) as PanelFriendInfo;
        panel.Init(G.ME);
    }

    private void OnClick_Collection()
    {

    }

    private void OnSuccess_GetSkillRewardItems(Dictionary<string, object> _json)
    {
        // Records one pot use for analytics, then plays the collect animation.
        AnalyticService.impl.TrackUse("POT", 1, string.Empty);
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

        skillRewardItems.PlayGettingAct();
    }

    private void OnError_GetSkillRewardItems(TYPE_ERROR_MSG _type)
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
        // Any claim error sends the game back to the title scene.
        SceneChanger.ChangeToTitle();
    }
    #endregion
}
