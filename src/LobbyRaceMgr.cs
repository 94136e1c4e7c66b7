/*
 * Drives the race corner of the lobby, a 3D scene paired with a 2D UI root. The scene holds
 * clickable models, podiums for the top three racers, and the player's own car and pet. Init
 * relies on Awake having run, because Awake registers the car and pet change listeners and caches
 * the pivots that the lock handling toggles. Init aims Center at the origin and fills the podiums.
 * It then builds the object buttons according to the Race lock and, only when unlocked, spawns the
 * player's car and pet. Screen presses and clicks are raycast through the camera to whichever
 * ObjectButton was hit, and SetActive swaps between the 2D root and the model and replays the
 * podium animations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LobbyRaceMgr : LobbySceneMgrBase
{
    private GameObject raceRoot;

    private Camera cam;

    /// <summary>
    /// The model built from G.ME.car.mid; it is destroyed and replaced each time
    /// CreateMySolvonor_OnLoad runs, and stays null while the Race area is locked.
    /// </summary>
    private GameObject mySolvonor;
    private GameObject myPet;
    /// <summary>
    /// Found by the same paths as mySolvonorShadow and myPetShadow, so toggling the shadows also
    /// hides or shows the car and pet spawned beneath them.
    /// </summary>
    private Transform mySolvonorParent;
    private Transform myPetParent;

    /// <summary>
    /// Always holds three entries in a fixed order (rank, Pvp2, Pvp5); an entry is null when its
    /// button was disabled or its model is missing, hence the null checks in SetActive.
    /// </summary>
    private List<ObjectButton> objectButtons;
    private GameObject uilock;

    private GameObject mySolvonorShadow;
    private GameObject myPetShadow;

    private GameObject objPvp;
    private GameObject objPumpkinRace;

    /// <summary>
    /// Number of podiums; rankerPath in InitTopRankCubies has exactly this many paths.
    /// </summary>
    private readonly int TOP_RANK_COUNT = 3;
    private GameObject objBtnPvp;

    /// <summary>
    /// Clip each podium Animation was started with, kept so RevertTopRankerAni can restart it.
    /// </summary>
    private Dictionary<Animation, string> topRankerAniInfos = new Dictionary<Animation, string>();

    public void Init(Transform _uiRoot, Camera _cam)
    {
        // raceRoot must be set first because InitLock and InitObjectBtn look up the Lock overlay
        // and the 2D buttons under it.
        this.raceRoot = _uiRoot.Find("Race").gameObject;
        SetSceneModel(transform);
        cam = _cam;

        InitCenter();
        // The top-rank podiums are filled only when the race area is open.
        InitTopRankCubies(!TG.IsLocked(LOCK_NAV.Race));
        // When locked, Init stops here, so the car and pet are never created and mySolvonor and
        // myPet remain null.
        if (InitLock())
            return;

        InitMySolvonorAndPet();
    }

    public override void SetActive(bool _enabled)
    {
        raceRoot.SetActive(_enabled);
        ShowModel(!_enabled);
        // Shadows, 3D buttons and ranker animations are toggled only when the area is open,
        // matching the state in which the buttons were created.
        if (TG.IsLocked(LOCK_NAV.Race))
            return;

        SetMyCharacterShadow(_enabled);
        for (int i = 0; i < objectButtons.Count; ++i)
        {
            if (null == objectButtons[i])
                continue;
            objectButtons[i].SetActive(_enabled);
        }

        // Only on showing; hiding leaves the podium animations as they are.
        if (_enabled)
            RevertTopRankerAni();
    }

    public Transform GetCenter()
    {
        return transform.parent.Find("Center");
    }

    public void OnPress(Vector2 _screenPos, bool _isDown)
    {
        // Casts from the camera through the screen point and hands the press state to an
        // ObjectButton on the closest collider hit; hits without one are ignored.
        Ray ray = cam.ScreenPointToRay(new Vector2(_screenPos.x, _screenPos.y));
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            var btn = hit.transform.GetComponent<ObjectButton>();
            if (null != btn)
                btn.OnPress(_isDown);
        }
    }

    public void OnClick(Vector2 _screenPos)
    {
        // Same raycast as OnPress, but triggers the button's click instead.
        Ray ray = cam.ScreenPointToRay(new Vector2(_screenPos.x, _screenPos.y));
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            var btn = hit.transform.GetComponent<ObjectButton>();
            if (null != btn)
                btn.OnClick();
        }
    }
    
    void Awake()
    {
        // Removed again in OnDestroy.
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_SOLVONOR_ON_UI, OnChangeMySolvonorOnUI);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_PET_ON_UI, OnChangeMyPetOnUI);

        // InitLock calls SetMyCharacterShadow when locked, so these must already be cached before
        // Init runs.
        mySolvonorShadow = transform.Find("LobbyPart_Race/UI/P_RaceSolvonorPet/AniBase/Dummy_Cha/PivotSolvonor").gameObject; 
        myPetShadow = transform.Find("LobbyPart_Race/UI/P_RaceSolvonorPet/AniBase/Dummy_Pet001/PivotPet").gameObject; 

        objPvp = transform.Find("LobbyPart_Race/UI/P_a00_Btn_Pvp2").gameObject;
        objPumpkinRace = transform.Find("LobbyPart_Race/UI/P_a00_Pumpkin_Race").gameObject;
        // The Pvp2 model stays hidden, and InitObjectButtons likewise always creates its button
        // disabled.
        objPvp.SetActive(false);
        objPumpkinRace.SetActive(true);

        NGUITools.SetActive(objBtnPvp, false);
    }

    void OnDestroy()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_SOLVONOR_ON_UI, OnChangeMySolvonorOnUI);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_PET_ON_UI, OnChangeMyPetOnUI);
        }
    }

    private void InitCenter()
    {
        var center = GetCenter();
        // Turns the Center object, found under this object's parent, to face the world origin.
        center.LookAt(Vector3.zero);
    }

    private void InitObjectButtons(bool _enabled)
    {
        // Replaces the list on each call. Pvp2 is always passed false, so its slot is always null
        // and its 2D button hidden; the other two follow _enabled.
        objectButtons = new List<ObjectButton>();
        objectButtons.Add(InitObjectBtn<ObjectButton>("LobbyPart_Race/UI/P_a00_Btn_PvpRank", 
            "Center/BtnPvpRank",
            OnClick_Rank, _enabled));
        objectButtons.Add(InitObjectBtn<Race2ObjButton>("LobbyPart_Race/UI/P_a00_Btn_Pvp2",
            "Center/BtnPvp2",
            OnClick_Vs, false));
        objectButtons.Add(InitObjectBtn<ObjectButton>("LobbyPart_Race/UI/P_a00_Btn_Pvp5",
            "Center/BtnPvp5",
            OnClick_Race, _enabled));
    }

    private bool InitLock()
    {
        var isLocked = TG.IsLocked(LOCK_NAV.Race);

        uilock = raceRoot.transform.Find("Lock").gameObject;
        // The Lock overlay is shown while the area is locked, and the other buttons are then enabled
        // with the opposite flag.
        NGUITools.SetActive(uilock, isLocked);

        InitObjectButtons(!isLocked);

        // Hides the pivots holding the car and pet; SetActive never re-enables them while locked.
        if (isLocked)
            SetMyCharacterShadow(false);

        return isLocked;
    }

    private void InitMySolvonorAndPet()
    {
        mySolvonorParent = transform.Find("LobbyPart_Race/UI/P_RaceSolvonorPet/AniBase/Dummy_Cha/PivotSolvonor");
        myPetParent = transform.Find("LobbyPart_Race/UI/P_RaceSolvonorPet/AniBase/Dummy_Pet001/PivotPet");

        CreateMySolvonor();
        CreateMyPet();
    }

    private void InitTopRankCubies(bool _isOpen)
    {
        // Rank i is placed on the podium at index i, so index 0 is first place.
        var rankerPath = new List<string>() {
            "LobbyPart_Race/UI/P_a00_Btn_PvpRank/AniModel/Podium02/001/Pivot",
            "LobbyPart_Race/UI/P_a00_Btn_PvpRank/AniModel/Podium03/002/Pivot",
            "LobbyPart_Race/UI/P_a00_Btn_PvpRank/AniModel/Podium/003/Pivot"
        };
        var rankerTrans = new List<Transform>();
        for (int i = 0; i < TOP_RANK_COUNT; i++)
        {
            var path = rankerPath[i];
            var trans = transform.Find(path);
            // Every podium starts hidden and is shown only when a ranker fills it, so with fewer
            // than three ranks the rest stay empty.
            trans.gameObject.SetActive(false);
            rankerTrans.Add(trans);
        }

        if (false == _isOpen)
            return;

        // With no ranks the info manager is still initialised, with null, so that it hides all its
        // pivots.
        if (G.LOBBY_RAC.ranks.IsNullOrEmpty())
        {
            GetComponent<RaceTopRankInfoManager>().Init(null, cam);
            return;
        }

        var users = new List<DUser>();
        var animationDic = new Dictionary<int, List<Animation>>();
        for (int i = 0; i < G.LOBBY_RAC.ranks.Count; i++)
        {
            // Caps at TOP_RANK_COUNT ranks even when the list is longer.
            if (TOP_RANK_COUNT <= i)
                break;

            users.Add(G.LOBBY_RAC.ranks[i] as DUser);

            var carMid = G.LOBBY_RAC.ranks[i].carMid;
            var carModelPath = PrefabUtil.GetCarModel(carMid, TYPE_CP_MODEL.panel);

            var ranker = rankerTrans[i];
            ranker.gameObject.SetActive(true);

            var go = CreateCP(ranker, carModelPath);
            var animation = go.GetComponentInChildren<Animation>();

            // Groups animations by car mid so that ranks sharing a car get different clips in the
            // loop below.
            if (false == animationDic.ContainsKey(carMid))
                animationDic.Add(carMid, new List<Animation>());

            animationDic[carMid].Add(animation);
        }

        GetComponent<RaceTopRankInfoManager>().Init(users, cam);


        // The clip lists are indexed by position within a car mid group, not by rank. For mids [7,
        // 7, 35], the two 7 podiums get Clear and Pause, and the 35 podium gets Pause. A group
        // never exceeds three, so the index stays within each three-entry list.
        rankerPath = new List<string>() { "Clear", "Pause", "Run" };
        var pumpkinClearAni = rankerPath;

        rankerPath = new List<string>() { "Pause", "Run", "Run" };
        var sugarClearAni = rankerPath;

        foreach (var kvp in animationDic)
        {
            for (int i = 0; i < kvp.Value.Count; i++)
            {
                var ani = kvp.Value[i];

                // Mid 35 uses the second clip list; every other mid uses the first.
                if (kvp.Key == 35)
                {
                    ani.Play(sugarClearAni[i]);
                    topRankerAniInfos.Add(ani, sugarClearAni[i]);
                }
                else
                {
                    ani.Play(pumpkinClearAni[i]);
                    topRankerAniInfos.Add(ani, pumpkinClearAni[i]);
                }
            }
        }
    }

    private void RevertTopRankerAni()
    {
        foreach (var animationInfo in topRankerAniInfos)
        {
            var animation = animationInfo.Key;
            var aniName = animationInfo.Value;
            animation.Play(aniName);
        }    
    }

    /// <summary>
    /// Overload that passes a zero offset.
    /// </summary>
    private ObjectButton InitObjectBtn<T>(string _objectPath, string btn2DPath, Action _onClick, bool _enabled) where T : ObjectButton
    {
        return InitObjectBtn<T>(_objectPath, btn2DPath, Vector2.zero, _onClick, _enabled);
    }

    private ObjectButton InitObjectBtn<T>(string _objectPath, string btn2DPath, Vector2 _offset, Action _onClick, bool _enabled) where T : ObjectButton
    {
        // The 2D button is looked up under raceRoot, while the 3D model is looked up under this
        // object.
        var button2D = raceRoot.transform.Find(btn2DPath).GetComponent<UIButton>();

        var obj = transform.Find(_objectPath);
        // A missing model or a false _enabled both hide the 2D button and return null, which is
        // why callers must expect null entries.
        if (null == obj || false == _enabled)
        {
            button2D.gameObject.SetActive(false);
            if (null != obj)
            {
                // Disable "New" animation
                var newTrans = obj.transform.Find("Show_New");
                if (null != newTrans)
                    newTrans.gameObject.SetActive(false);
            }
            return null;
        }

        // Adds a new T component on every call; Init links it to its 2D button, offset, camera and
        // click action.
        var btn = (ObjectButton)obj.gameObject.AddComponent<T>();
        btn.Init(button2D, _offset, cam, _onClick);
        return btn;
    }

    private void SetMyCharacterShadow(bool _enabled)
    {
        mySolvonorShadow.SetActive(_enabled);
        myPetShadow.SetActive(_enabled);
    }

    private void CreateMySolvonor()
    {
        // Calls the load callback directly with true, so the model is built at once and the
        // failure branch is not taken from here.
        CreateMySolvonor_OnLoad(true);
    }

    private void CreateMySolvonor_OnLoad(bool success)
    {
        if (false == success)
            return;

        // Destroys the previous model first, so repeated change events leave only one instance;
        // the new one is announced with the Race scene type.
        GameObject.Destroy(mySolvonor);
        mySolvonor = CreateCP(mySolvonorParent, PrefabUtil.GetCarModel(G.ME.car.mid, TYPE_CP_MODEL.panel));
        G.DispatchEvent(EventCreator.CreateLobbySolvonor(LobbySceneType.Race, mySolvonor));
    }

    private void CreateMyPet()
    {
        CreateMyPet_OnLoad(true);
    }

    private void CreateMyPet_OnLoad(bool success)
    {
        if (false == success)
            return;

        GameObject.Destroy(myPet);
        // Mirrors CreateMySolvonor_OnLoad for the pet, using G.ME.pet.mid.
        myPet = CreateCP(myPetParent, PrefabUtil.GetPetModel(G.ME.pet.mid, TYPE_CP_MODEL.panel));
        G.DispatchEvent(EventCreator.CreateLobbyPet(LobbySceneType.Race, myPet));
    }

    private GameObject CreateCP(Transform _parent, string _path)
    {
        // Loads from the bundle AssetBundleSettings names for the path, then resets the local
        // transform so the model sits exactly on the pivot, and moves it to the UI layer.
        var cp = ResourceAssetService.CreateGameObject(_parent, _path, AssetBundleSettings.instance.GetUnitBundleName(_path));

        cp.transform.localPosition = Vector3.zero;
        cp.transform.localRotation = Quaternion.identity;
        cp.transform.localScale = Vector3.one;
        cp.SetLayer((int)Layer.UI);

        return cp;
    }

    private void OnClick_Vs()
    {
        PopupControl.OpenPopup(TYPE_POPUP.gameReadyRace2);
    }

    private void OnClick_Race()
    {
        // Opens race selection directly when the race battery can be used; otherwise opens the
        // battery popup and hands it the same opening action as its callback.
        if (G.BATTERY.CanUse(TYPE_BATTERY.race))
        {
            PanelGameReadyControl.OpenRace5Select();
        }
        else
        {
            var panel = PopupControl.OpenPopup(TYPE_POPUP.batteryRace) as PanelKeyBase;
            panel.Init(() => PanelGameReadyControl.OpenRace5Select());
        }
    }

    private void OnClick_Rank()
    {
        PopupControl.OpenPopup(TYPE_POPUP.gameRaceRank);
    }

    void OnChangeMySolvonorOnUI(EUIEvent _e)
    {
        // Rebuilds on change only when the area is open, the same state in which the car and pet
        // were first created.
        if (TG.IsLocked(LOCK_NAV.Race))
            return;
        CreateMySolvonor();
    }

    void OnChangeMyPetOnUI(EUIEvent _e)
    {
        if (TG.IsLocked(LOCK_NAV.Race))
            return;
        CreateMyPet();
    }
}
