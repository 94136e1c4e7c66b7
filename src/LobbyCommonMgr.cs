/*
 * Builds and runs the lobby's shared UI under the "Common" child of the given root. Init must be
 * called first, because it finds that root and every widget the other methods use. Init wires the
 * four scene-navigation buttons and the prev/next arrows, subscribes to the lobby-scene and
 * badge-count events, and sets up or hides the top-bar buttons. Badge handlers store the latest
 * count and recompute the home or race "new" dot. Scene changes move the check marker onto the
 * chosen nav button.
 */
using System.Collections.Generic;
using UnityEngine;

public class LobbyCommonMgr : LobbySceneMgrBase
{
	[SerializeField]
	private LobbyCoin coin;

	[SerializeField]
	private LobbyCubistal cube;

	private GameObject commonRoot;

	private Transform checkMark;

	/// <summary>
	/// Marker sprites for Home, Stage, Crazy and Race, in that order. Like sceneNavList and
	/// newNoticeList, this list is indexed by (int)LobbySceneType.
	/// </summary>
	private List<GameObject> checkMarkList;

	private List<Transform> sceneNavList;

	private List<GameObject> newNoticeList;

	/// <summary>
	/// The five counts below hold the latest value from their events. The home dot depends on four
	/// of them together.
	/// </summary>
	private int newAchievementNum;

	private int newCompletedCollectionNum;

	private int newLuckySpinNum;

	private int newFreeEventShopNum;

	private int newRaceChallengeNum;

	public void Init(Transform _uiRoot)
	{
		// Every Init* step below searches from commonRoot, so it must be set first.
		commonRoot = _uiRoot.Find("Common").gameObject;
		// Runs first because it creates the lists and registers the listeners that the badge
		// handlers and UpdateCheckMark use.
		InitSceneNav();
		InitBattery();
		InitCubistal();
		InitShop();
		InitSetting();
		InitCoin();
		InitMail();
		InitFriends();
		InitGameSocialButton();
		InitEventButton();
		InitNoticeButton();
	}

	/// <summary>
	/// Toggles only the shared UI root and needs Init to have run.
	/// </summary>
	public override void SetActive(bool _enabled)
	{
		commonRoot.SetActive(_enabled);
	}

	public override void ShowModel(bool _isDummy)
	{
	}

	private void OnDestroy()
	{
		// Checks the dispatcher for null before unregistering the six listeners added in
		// InitSceneNav.
		if (G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_NEW_ACHIEVEMENT_NUM, OnChangeNewAchievement);
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_NEW_COMPLETED_COLLECTION_NUM, OnChangeNewCompletedCollection);
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_LUCKY_SPIN_NUM, OnChangeNewLuckySpin);
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_NEW_FREE_EVENT_SHOP_ITEM_NUM, OnChangeNewFreeEventShop);
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_RACE_CHALLENGE_NUM, OnChangeRaceChallengeNum);
		}
	}

	private void InitSceneNav()
	{
		Transform transform = commonRoot.transform.Find("BottomCenter/SceneNav");
		transform.gameObject.SetActive(value: true);
		// The three lists get one entry per nav button in Home, Stage, Crazy, Race order.
		// UpdateCheckMark and the badge handlers rely on that order matching LobbySceneType's
		// values.
		sceneNavList = new List<Transform>();
		newNoticeList = new List<GameObject>();
		checkMarkList = new List<GameObject>();
		UIButton component = transform.Find("BtnHome").GetComponent<UIButton>();
		EventDelegate.Set(component.onClick, OnClick_Home);
		sceneNavList.Add(component.transform);
		newNoticeList.Add(transform.Find("NewNoticeHome").gameObject);
		UIButton component2 = transform.Find("BtnStage").GetComponent<UIButton>();
		EventDelegate.Set(component2.onClick, OnClick_Stage);
		sceneNavList.Add(component2.transform);
		newNoticeList.Add(transform.Find("NewNoticeAdventure").gameObject);
		UIButton component3 = transform.Find("BtnCrazy").GetComponent<UIButton>();
		EventDelegate.Set(component3.onClick, OnClick_Crazy);
		sceneNavList.Add(component3.transform);
		newNoticeList.Add(transform.Find("NewNoticeCrazy").gameObject);
		UIButton component4 = transform.Find("BtnRace").GetComponent<UIButton>();
		EventDelegate.Set(component4.onClick, OnClick_Race);
		sceneNavList.Add(component4.transform);
		newNoticeList.Add(transform.Find("NewNoticeRace").gameObject);
		// The arrow buttons only dispatch prev/next requests. The resulting scene change comes
		// back through CHANGE_LOBBY_SCENE.
		UIButton component5 = commonRoot.transform.Find("CenterLeft/BtnLeftScene").GetComponent<UIButton>();
		UIButton component6 = commonRoot.transform.Find("CenterRight/BtnRightScene").GetComponent<UIButton>();
		EventDelegate.Set(component5.onClick, OnClick_PrevScene);
		EventDelegate.Set(component6.onClick, OnClick_NextScene);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_NEW_ACHIEVEMENT_NUM, OnChangeNewAchievement);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_NEW_COMPLETED_COLLECTION_NUM, OnChangeNewCompletedCollection);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_LUCKY_SPIN_NUM, OnChangeNewLuckySpin);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_NEW_FREE_EVENT_SHOP_ITEM_NUM, OnChangeNewFreeEventShop);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_RACE_CHALLENGE_NUM, OnChangeRaceChallengeNum);
		// The marker's child sprites are added in the same order as the nav buttons, so index i
		// marks button i.
		checkMark = transform.Find("SprCheckMarker");
		checkMarkList.Add(transform.Find("SprCheckMarker/SprHome").gameObject);
		checkMarkList.Add(transform.Find("SprCheckMarker/SprStage").gameObject);
		checkMarkList.Add(transform.Find("SprCheckMarker/SprCrazy").gameObject);
		checkMarkList.Add(transform.Find("SprCheckMarker/SprRace").gameObject);
	}

	private void InitBattery()
	{
		// Adds the battery component at runtime and initializes it at once.
		commonRoot.transform.Find("TopLeft/Battery").gameObject.AddComponent<LobbyBattery>().Init();
	}

	private void InitCubistal()
	{
		cube.Init();
		// Requires an AdCubistalNumChangeReceiver on commonRoot, which starts listening here.
		commonRoot.GetComponent<AdCubistalNumChangeReceiver>().Init();
	}

	private void InitShop()
	{
		commonRoot.GetComponent<EventShopButton>().Init();
	}

	private void InitSetting()
	{
		UIButton component = commonRoot.transform.Find("TopRight/Setting").GetComponent<UIButton>();
		EventDelegate.Set(component.onClick, OnClick_Setting);
	}

	private void InitCoin()
	{
		coin.Init();
	}

	private void InitMail()
	{
		commonRoot.GetComponent<MessageButton>().Init();
	}

	private void InitFriends()
	{
		UIButton component = commonRoot.transform.Find("TopRight/Friends").GetComponent<UIButton>();
		// The friends button is hidden and not wired to a click.
		component.gameObject.SetActive(value: false);
	}

	private void InitGameSocialButton()
	{
		// The game-social menu is found on its object and then hidden.
		GameSocialButton component = commonRoot.transform.Find("TopLeft/GridButtons/_WidGooglePlay").GetComponent<GameSocialButton>();
		component.gameObject.SetActive(value: false);
	}

	private void InitEventButton()
	{
		commonRoot.GetComponent<EventButton>().Init();
	}

	private void InitNoticeButton()
	{
		UIButton component = commonRoot.transform.Find("TopLeft/GridButtons/BtnNotice").GetComponent<UIButton>();
		component.gameObject.SetActive(value: false);
		// Repositions the grid after the notice button is hidden, so the remaining buttons close
		// the gap.
		UIGrid component2 = commonRoot.transform.Find("TopLeft/GridButtons").GetComponent<UIGrid>();
		component2.Reposition();
	}

	/// <summary>
	/// True when any of the four home counts is above zero. For example, achievements 0, lucky spin
	/// 0, collections 1 gives true. All four at 0 gives false.
	/// </summary>
	private bool IsNewHomeNotice()
	{
		if (0 >= newAchievementNum)
		{
			if (0 >= newLuckySpinNum)
			{
				if (0 >= newCompletedCollectionNum)
				{
					return 0 < newFreeEventShopNum;
				}
				return true;
			}
			return true;
		}
		return true;
	}

	private bool IsNewRaceNotice()
	{
		return 0 < newRaceChallengeNum;
	}

	private void OnClick_Home()
	{
		// Marks the button locally before dispatching, so the highlight does not wait for the
		// scene-change event.
		UpdateCheckMark(LobbySceneType.Home);
		G.ED.DispatchEvent(EventCreator.ClickLobbyNavigation(LobbySceneType.Home));
	}

	private void OnClick_Stage()
	{
		UpdateCheckMark(LobbySceneType.Stage);
		G.ED.DispatchEvent(EventCreator.ClickLobbyNavigation(LobbySceneType.Stage));
	}

	private void OnClick_Crazy()
	{
		UpdateCheckMark(LobbySceneType.Crazy);
		G.ED.DispatchEvent(EventCreator.ClickLobbyNavigation(LobbySceneType.Crazy));
	}

	private void OnClick_Race()
	{
		UpdateCheckMark(LobbySceneType.Race);
		G.ED.DispatchEvent(EventCreator.ClickLobbyNavigation(LobbySceneType.Race));
	}

	private void OnClick_PrevScene()
	{
		G.ED.DispatchEvent(EventCreator.ClickPrevLobbyScene());
	}

	private void OnClick_NextScene()
	{
		G.ED.DispatchEvent(EventCreator.ClickNextLobbyScene());
	}

	private void OnChangeLobbyScene(EUIEvent _e)
	{
		// Keeps the marker in step with scene changes from any source, including the arrows and
		// other components.
		UpdateCheckMark(_e.lobbySceneType);
	}

	private void OnChangeNewAchievement(EUIEvent _e)
	{
		newAchievementNum = _e.num;
		// Index 0 is the home dot. Because all four counts are rechecked, one count dropping to 0
		// leaves the dot on while another is still positive. The dot also needs home to be opened.
		newNoticeList[0].SetActive(IsNewHomeNotice() && TG.IsOpenedHome());
	}

	private void OnChangeNewCompletedCollection(EUIEvent _e)
	{
		newCompletedCollectionNum = _e.num;
		newNoticeList[0].SetActive(IsNewHomeNotice() && TG.IsOpenedHome());
	}

	private void OnChangeNewLuckySpin(EUIEvent _e)
	{
		newLuckySpinNum = _e.num;
		newNoticeList[0].SetActive(IsNewHomeNotice() && TG.IsOpenedHome());
	}

	private void OnChangeNewFreeEventShop(EUIEvent _e)
	{
		newFreeEventShopNum = _e.num;
		newNoticeList[0].SetActive(IsNewHomeNotice() && TG.IsOpenedHome());
	}

	private void OnChangeRaceChallengeNum(EUIEvent _e)
	{
		newRaceChallengeNum = _e.num;
		// Index 3 is the race dot. It shows only while challenges are above zero and race is
		// opened.
		newNoticeList[3].SetActive(IsNewRaceNotice() && TG.IsOpenedRace());
	}

	private void OnClick_Setting()
	{
		PanelSetting panelSetting = PopupControl.OpenPopup(TYPE_POPUP.setting) as PanelSetting;
		panelSetting.Init(PanelSetting.TabType.Game);
	}

	private void OnClick_Friends()
	{
		PopupControl.OpenPopup(TYPE_POPUP.friends);
	}

	private void OnClick_Event()
	{
		// Clears the "new event" badge before opening the events popup without auto-open.
		UIWidget component = commonRoot.transform.Find("TopLeft/GridButtons/BtnEvent/NewEvent").GetComponent<UIWidget>();
		component.gameObject.SetActive(value: false);
		(PopupControl.OpenPopup(TYPE_POPUP.events) as PanelEvent).Init(_isAutoOpen: false);
	}

	private void OnClick_Notice()
	{
		string noticePopupUrl = GSStatus.impl.GetNoticePopupUrl();
		// Updates the latest notice stamp and clears the badge, then opens the notice URL in a web
		// view with a back button.
		G.NOTICE.UpdateLatestStamp();
		UIWidget component = commonRoot.transform.Find("TopLeft/GridButtons/BtnNotice/NewNotice").GetComponent<UIWidget>();
		component.gameObject.SetActive(value: false);
		(PopupControl.OpenPopup(TYPE_POPUP.webview) as PanelWebViewBase).Init(noticePopupUrl, _useBackButton: true);
	}

	private void UpdateCheckMark(LobbySceneType _lobbySceneType)
	{
		// Moves the shared marker onto the chosen button, then shows only that marker sprite and
		// hides only that nav button. For example, with Race as index 3, checkMarkList[3] is shown
		// and sceneNavList[3] is hidden; the other three buttons stay visible.
		checkMark.position = sceneNavList[(int)_lobbySceneType].position;
		for (int i = 0; i < checkMarkList.Count; i++)
		{
			NGUITools.SetActive(checkMarkList[i], (int)_lobbySceneType == i);
			NGUITools.SetActive(sceneNavList[i].gameObject, (int)_lobbySceneType != i);
		}
	}
}
