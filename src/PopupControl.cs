/*
 * Opens popup panels from Resources prefabs under a UI root and keeps the shared overlays: block
 * screens, loading indicators, error panels and notifications. A popup's prefab path comes from
 * GetPanelResourcePath, its parent from FindRootUI, and lookups and stacking go through one shared
 * PopupDepthControl whose list is filled only through AddPopup. Overlays live in static fields,
 * are mostly created on first use, are then reused by toggling them active, and sit at a fixed z
 * of -20000. All state is static, so it outlives any single panel, and Clear resets only the popup
 * stack and the mini-loading cancel task.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public sealed class PopupControl
{
	#region CONSTRUCTOR
	/// <summary>
	/// Fills the list of shop types that OpenPopup_Shop closes before it opens another shop.
	/// </summary>
	static PopupControl()
	{
		shopTypeList = new List<TYPE_POPUP>()
		{
			TYPE_POPUP.coinShop, TYPE_POPUP.cubeShop, TYPE_POPUP.eventShop,
		};
	}
    #endregion
    #region FIELD
    static private List<TYPE_POPUP> shopTypeList;

	/// <summary>
	/// One block screen per type, created by OpenBlockPopup and reused afterwards; Unity's null
	/// comparison makes a destroyed entry compare as null, so the checks below treat it as missing.
	/// </summary>
	static private Dictionary<TYPE_BLOCK_SCREEN, GameObject> blockScreens = new Dictionary<TYPE_BLOCK_SCREEN, GameObject>();
	static private GameObject blockScreenRes = null;
	static private GameObject blockScreenBlackPrefab = null;
	
	/// <summary>
	/// Stack shared by every popup lookup in this class; it holds only panels that were passed to
	/// AddPopup.
	/// </summary>
	static private PopupDepthControl depthControl = new PopupDepthControl();
	/// <summary>
	/// Error panels in the order they were opened; GetTopErrorPopup returns the last one.
	/// </summary>
	static private List<CommonErrorPanel> errorPanels = new List<CommonErrorPanel>();
	static private CommonLoadingPanel sceneloading = null;
	static private GameObject miniLoading = null;
	static private List<TweenAlpha> miniLoadingTweens = null;
	static private Task miniLoadingCancelTask = null;
	static private GameObject storeLoading = null;
	static private GameObject adLoading = null;
	/// <summary>
	/// At most one game notification is kept here; the close callback sets it back to null.
	/// </summary>
	static private CommonNotificationGame lastGameNotification = null;
	#endregion

	#region POPUP_METHOD
	/// <summary>
	/// Tries "UI Root" first and falls back to "_GamePlayUI". GameObject.Find only sees active
	/// objects, so this returns null when neither is active.
	/// </summary>
	public static GameObject FindRootUI()
	{
		GameObject _uiRoot = GameObject.Find("UI Root");
		if (_uiRoot != null)
		{
			return _uiRoot;
		}

		_uiRoot = GameObject.Find("_GamePlayUI");
		return _uiRoot;
	}

	public static BasePanel OpenPopup(TYPE_POPUP type)
	{
		return OpenPopup(type, FindRootUI());
	}

	/// <summary>
	/// A tracked popup of the same type is destroyed at once, without its closing tween, before the
	/// new one is built. normalConfirm is exempt, so several confirm popups can be open together.
	/// FindPopup returns only the first match, so only one existing panel is removed per call.
	/// </summary>
	public static BasePanel OpenPopup(TYPE_POPUP type, GameObject uiRoot)
	{
		BasePanel panel = depthControl.FindPopup(type);
		if( panel != null && type != TYPE_POPUP.normalConfirm)
		{
			panel.DestroyWithoutTween();
			panel = null;
		}

        // Popups get the gray backdrop by default; the game screens, shops, worlds, login and
        // update types listed below are built without one.
        bool isUseBackdrop = true;
        switch( type)
        {
            case TYPE_POPUP.inGameTutorialMessage:
            case TYPE_POPUP.inGameTutorialAction:
            case TYPE_POPUP.gameClearShow:
            case TYPE_POPUP.gameLoadingTutorial:
            case TYPE_POPUP.gameUiTutorial:
            case TYPE_POPUP.gameUiStage:
            case TYPE_POPUP.gameClearStage:
            case TYPE_POPUP.gameFailStage:
            case TYPE_POPUP.gameUiStage10:
            case TYPE_POPUP.gameUiCrazy:
            case TYPE_POPUP.gameClearCrazy:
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
            case TYPE_POPUP.coinShop:
            case TYPE_POPUP.cubeShop:
            case TYPE_POPUP.eventShop:
            case TYPE_POPUP.rewardSpin:
            case TYPE_POPUP.gatcha:
            case TYPE_POPUP.stageWorld:
            case TYPE_POPUP.crazyWorld:
            case TYPE_POPUP.login:
            case TYPE_POPUP.update:
                isUseBackdrop = false;
                break;
            default:
                break;
        }

        // Types with no configured path reach CreatePopup with string.Empty as the resource path.
        return CreatePopup(type, GetPanelResourcePath(type), isUseBackdrop, uiRoot);
	}

	/// <summary>
	/// Closes an open panel of each shop type before it opens the requested type. Close is used
	/// here, not DestroyWithoutTween, so whether the old shop leaves the stack at once depends on
	/// BasePanel.
	/// </summary>
	public static BasePanel OpenPopup_Shop(TYPE_POPUP type)
	{
		for( int i=0; i<shopTypeList.Count; i++)
		{
			BasePanel shopPanel = depthControl.FindPopup( shopTypeList[i]);
			if (shopPanel != null)
			{
				shopPanel.Close();
			}
		}
		return OpenPopup( type, FindRootUI());
	}
	
	/// <summary>
	/// A per-config override from CDSettings wins over the Constants.PANELS table; string.Empty is
	/// returned when neither has the type.
	/// </summary>
	public static string GetPanelResourcePath(TYPE_POPUP type)
	{
		if(CDSettings.config.HasSpecificPanel(type) == true)
		{
			return CDSettings.config.GetSpecificPanel(type);
		}
		else if(Constants.PANELS.ContainsKey(type) == true)
		{
			return Constants.PANELS[type];
		}
		else
		{
			return string.Empty;
		}
	}

    public static BasePanel CreatePopup(TYPE_POPUP type, string res, bool useBackdrop)
    {
        return CreatePopup(type, res, useBackdrop, FindRootUI());
    }

    /// <summary>
    /// Logs a warning and returns null when the prefab is not found. The prefab must carry a
    /// BasePanel, because the component is used without a null check. popupType is set before
    /// Initialize is called.
    /// </summary>
    public static BasePanel CreatePopup(TYPE_POPUP type, string res, bool useBackdrop, GameObject uiRoot)
	{
		GameObject prefab = Resources.Load<GameObject>(res);
		if(prefab == null)
		{
			Debug.LogWarning("PopupControl:: not found [" + res + "]");
			return null;
		}

		GameObject panelObject = NGUITools.AddChild(uiRoot, prefab);
		BasePanel panel = panelObject.GetComponent<BasePanel>();
		panel.popupType = type;
		panel.Initialize();

		if (useBackdrop)
		{
            GameObject _prefab = Resources.Load<GameObject>("Scene/SprBackdropGray");
            GameObject _backDrop = NGUITools.AddChild( panelObject, _prefab);
            // Anchors the backdrop 10 units beyond each edge of the panel, so it stretches
            // slightly past it.
            _backDrop.GetComponent<UIRect>().SetAnchor( panelObject, -10, -10, 10, 10);
        }

		// The open event goes out only when the event dispatcher G.ED exists.
		if(G.ED != null)
		{
			G.ED.DispatchEvent<EUIEvent>(EventCreator.OpenPopup(type, panel.transform));
		}

		// Each popup creation is followed by unloading unused assets and a full garbage
		// collection.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		return panel;
	}
    #endregion POPUP_METHOD

    #region BLOCK
    /// <summary>
    /// Checks the five block types in turn and returns true as soon as one exists and is active
    /// itself (activeSelf, not activeInHierarchy).
    /// </summary>
    public static bool IsBlockOpened()
	{
		if (blockScreens.Has(TYPE_BLOCK_SCREEN.normal) &&
            blockScreens[TYPE_BLOCK_SCREEN.normal] != null && blockScreens[TYPE_BLOCK_SCREEN.normal].activeSelf)
		{
			return true;
		}
		if (blockScreens.Has(TYPE_BLOCK_SCREEN.panel) &&
            blockScreens[TYPE_BLOCK_SCREEN.panel] != null && blockScreens[TYPE_BLOCK_SCREEN.panel].activeSelf)
		{
			return true;
		}
		if (blockScreens.Has(TYPE_BLOCK_SCREEN.udw) &&
            blockScreens[TYPE_BLOCK_SCREEN.udw] != null && blockScreens[TYPE_BLOCK_SCREEN.udw].activeSelf)
		{
			return true;
		}
		if (blockScreens.Has(TYPE_BLOCK_SCREEN.game) &&
            blockScreens[TYPE_BLOCK_SCREEN.game] != null && blockScreens[TYPE_BLOCK_SCREEN.game].activeSelf)
		{
			return true;
		}
		if (blockScreens.Has(TYPE_BLOCK_SCREEN.black) &&
            blockScreens[TYPE_BLOCK_SCREEN.black] != null && blockScreens[TYPE_BLOCK_SCREEN.black].activeSelf)
		{
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Creates the block screen when it is missing or destroyed, otherwise just reactivates it. The
	/// black type uses its own prefab; every other type uses the transparent prefab and is named
	/// after the type, for example blockScreen_normal.
	/// </summary>
	public static void OpenBlockPopup(TYPE_BLOCK_SCREEN _type = TYPE_BLOCK_SCREEN.normal)
	{
		if (blockScreens.Has(_type) == false || blockScreens[_type] == null)
		{
			if (TYPE_BLOCK_SCREEN.black == _type)
			{
				blockScreens[_type] = CreateBlockScreenBlack();
			}
			else
			{
				blockScreens[_type] = CreateBlockScreen($"blockScreen_{_type}");
			}
		}

		NGUITools.SetActive(blockScreens[_type], true);
	}
	
	/// <summary>
	/// Only deactivates the screen; the object stays in the dictionary for reuse. Calling this for
	/// a missing or hidden screen does nothing.
	/// </summary>
	public static void CloseBlockPopup(TYPE_BLOCK_SCREEN _type = TYPE_BLOCK_SCREEN.normal)
	{
		if (blockScreens.Has(_type) && blockScreens[_type] != null && blockScreens[_type].activeSelf)
		{
			NGUITools.SetActive(blockScreens[_type], false);
		}
	}
	
	/// <summary>
	/// The transparent prefab is loaded once and cached for every non-black block screen.
	/// </summary>
	static GameObject CreateBlockScreen(string _name)
	{
		if (null == blockScreenRes)
		{
			blockScreenRes = Resources.Load<GameObject>(GetPanelResourcePath(TYPE_POPUP.commonBlockTransparent));
		}

		return CreateBlockScreen(blockScreenRes, _name);
	}
	
	static GameObject CreateBlockScreenBlack()
	{
		if (null == blockScreenBlackPrefab)
		{
			blockScreenBlackPrefab = Resources.Load<GameObject>(GetPanelResourcePath(TYPE_POPUP.commonBlockBlack));
		}

		return CreateBlockScreen(blockScreenBlackPrefab, $"blockScreen_Black");
	}

	static GameObject CreateBlockScreen(GameObject _prefab, string _name)
	{
		GameObject block = NGUITools.AddChild(FindRootUI(), _prefab);
		block.name = _name;
		// Uses the same z as the error, loading and notification overlays. Stacked popups step by
		// -1500 from 0, so the fourteenth reaches -19500.
		block.transform.localPosition = new Vector3(0f, 0f, -20000f);
		return block;
	}
    #endregion BLOCK

    #region POPUP_CONTROL
    public static BasePanel GetTopPopup()
	{
		return depthControl.GetTopPopup();
	}
	
	/// <summary>
	/// Empties the stack and resets popup ids without destroying any panel. Error panels, block
	/// screens and loading overlays are untouched.
	/// </summary>
	public static void Clear()
	{
		depthControl.Clear();
		ClearMiniLoadingCancelTask();
	}
	
	/// <summary>
	/// OpenPopup and CreatePopup do not call this, so a created panel is tracked only once it is
	/// passed here.
	/// </summary>
	public static void AddPopup(BasePanel panel)
	{
		depthControl.AddPopup(panel);
	}

	public static bool Empty()
	{
		return depthControl.Empty();
	}
	#endregion POPUP_CONTROL

	#region ERROR
	public static CommonErrorPanel OpenErrorPopup()
	{
		return OpenErrorPopup(FindRootUI());
	}
	/// <summary>
	/// Each call creates a new error panel; error panels are tracked only in errorPanels and never
	/// go into the depth stack.
	/// </summary>
	public static CommonErrorPanel OpenErrorPopup(GameObject _uiRoot)
	{
		GameObject panelObject = NGUITools.AddChild(_uiRoot, Resources.Load<GameObject>(GetPanelResourcePath(TYPE_POPUP.commonError)));
		panelObject.transform.localPosition = new Vector3(panelObject.transform.localPosition.x, panelObject.transform.localPosition.y, -20000f);
		CommonErrorPanel errorPanel = panelObject.GetComponent<CommonErrorPanel>();
		errorPanels.Add(errorPanel);
		return errorPanel;
	}
	
	/// <summary>
	/// A _destroyed value of true means the panel is already going away, so it is only dropped from
	/// the list; false destroys it here first.
	/// </summary>
	public static void CloseErrorPopup(CommonErrorPanel _panel, bool _destroyed = true)
	{
		if (false == _destroyed)
		{
			_panel.DestroyWithoutTween();
		}
		errorPanels.Remove(_panel);
	}
	
	public static void CloseErrorPopups()
	{
		if (errorPanels.IsNullOrEmpty())
		{
			return;
		}
		
		// Walks the list backwards, destroying each panel that still exists, then empties the
		// list.
		for (int i = errorPanels.Count - 1; i > -1; --i)
		{
			if (errorPanels[i] != null)
			{
				errorPanels[i].DestroyWithoutTween();
			}
			errorPanels[i] = null;
		}
		
		errorPanels.Clear();
	}

	public static bool HasRetryConfirmPopup()
	{
		if (errorPanels.IsNullOrEmpty())
		{
			return false;
		}
		
		foreach (CommonErrorPanel _panel in errorPanels)
		{
			if (_panel != null && _panel.isConfirmPopup)
			{
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Returns the most recently opened error panel. This can be a destroyed panel if it was never
	/// passed to CloseErrorPopup.
	/// </summary>
	public static CommonErrorPanel GetTopErrorPopup()
	{
		if (errorPanels.IsNullOrEmpty())
		{
			return null;
		}

		return errorPanels[errorPanels.Count - 1];
	}
	#endregion ERROR
	
	#region LOADING
	public static bool IsLoading()
	{
		return IsSceneLoadingOpened()||
			IsMiniLoadingOpened() ||
			IsStoreLoadingOpened() ||
			IsAdLoadingOpened();
	}

	public static CommonLoadingPanel OpenLoadingPopup()
	{
		// Finds the root through the UIRoot component instead of FindRootUI.
		return OpenLoadingPopup(GameObject.FindObjectOfType<UIRoot>().gameObject);
	}
	/// <summary>
	/// The scene loading panel is created once, so _uiRoot matters only on the first call. Later
	/// calls reactivate the same panel, and every call picks a new random style.
	/// </summary>
	public static CommonLoadingPanel OpenLoadingPopup(GameObject _uiRoot)
	{
		if (null == sceneloading)
		{
			GameObject panelObject = NGUITools.AddChild(_uiRoot, Resources.Load<GameObject>(GetPanelResourcePath(TYPE_POPUP.commonLoading)));
			panelObject.transform.localPosition = new Vector3(panelObject.transform.localPosition.x, panelObject.transform.localPosition.y, -20000f);
			sceneloading = panelObject.GetComponent<CommonLoadingPanel>();
		}
		else
		{
			NGUITools.SetActive(sceneloading.gameObject, true);
		}

		sceneloading.SetRandomStyle();

		return sceneloading;
	}
	
	/// <summary>
	/// Hides the panel without destroying it, so the next open reuses it.
	/// </summary>
	public static void CloseLoadingPopup()
	{
		if (null == sceneloading)
		{
			return;
		}
		
		NGUITools.SetActive(sceneloading.gameObject, false);
	}
	
	static bool IsSceneLoadingOpened()
	{
		return null != sceneloading && sceneloading.gameObject.activeSelf;
	}
	#endregion LOADING

	#region MINI_LOADING
	/// <summary>
	/// Stops any pending cancel task on every toggle, whether showing or hiding. When showing, each
	/// alpha tween restarts from its beginning.
	/// </summary>
	public static void ToggleMiniLoadingPopup(bool _b)
	{
		ClearMiniLoadingCancelTask();

		if (null == miniLoading)
		{
			 InitMiniLoadingPopup();
		}

		NGUITools.SetActive(miniLoading, _b);

		if (_b)
		{
			for (int i = 0; i < miniLoadingTweens.Count; i++)
			{
				miniLoadingTweens[i].ResetToBeginning();
				miniLoadingTweens[i].PlayForward();
			}
		}
	}

	public static void InitMiniLoadingPopup()
	{
		if (miniLoading != null)
		{
			return;
		}

		miniLoading = NGUITools.AddChild(FindRootUI(), Resources.Load<GameObject>(GetPanelResourcePath(TYPE_POPUP.commonLoadingMini)));
		miniLoading.transform.localPosition = new Vector3(miniLoading.transform.localPosition.x, miniLoading.transform.localPosition.y, -20000f);
		// Called right after creation while the object is still active. GetComponentsInChildren
		// without includeInactive skips children that are inactive in the prefab.
		miniLoadingTweens = new List<TweenAlpha>(miniLoading.GetComponentsInChildren<TweenAlpha>());
		NGUITools.SetActive(miniLoading, false);
	}

	static bool IsMiniLoadingOpened()
	{
		return null != miniLoading && miniLoading.activeSelf;
	}

	/// <summary>
	/// Replaces the stored task without stopping the previous one; only ClearMiniLoadingCancelTask
	/// stops a running task.
	/// </summary>
	public static void AddMiniLoadingCancelTask(Task _miniLoadingCancelTask)
	{
		miniLoadingCancelTask = _miniLoadingCancelTask;
	}

	public static void ClearMiniLoadingCancelTask()
	{
		if (null != miniLoadingCancelTask)
		{
			if (miniLoadingCancelTask.Running)
			{
				miniLoadingCancelTask.Stop();
			}
			miniLoadingCancelTask = null;
		}
	}
	#endregion MINI_LOADING

	#region STORE_LOADING
	public static void ToggleStoreLoadingPopup(bool _b)
	{
		if (null == storeLoading)
		{
			 InitStoreLoadingPopup();
		}
		
		NGUITools.SetActive(storeLoading, _b);
	}

	public static void InitStoreLoadingPopup()
	{
		if (storeLoading != null)
		{
			return;
		}

		storeLoading = NGUITools.AddChild(FindRootUI(), Resources.Load<GameObject>(GetPanelResourcePath(TYPE_POPUP.commonLoadingStore)));
		storeLoading.transform.localPosition = new Vector3(storeLoading.transform.localPosition.x, storeLoading.transform.localPosition.y, -20000f);
		NGUITools.SetActive(storeLoading, false);
	}

	static bool IsStoreLoadingOpened()
	{
		return null != storeLoading && storeLoading.activeSelf;
	}
	#endregion STORE_LOADING

	#region AD_LOADING
	public static void ToggleAdLoadingPopup(bool _enabled)
	{
		if (null == adLoading)
		{
			 InitAdLoadingPopup();
		}
		
		NGUITools.SetActive(adLoading, _enabled);
	}

	/// <summary>
	/// Unlike the other Init methods, this has no existing-object guard, so it must only run when
	/// adLoading is null.
	/// </summary>
	static void InitAdLoadingPopup()
	{
		adLoading = NGUITools.AddChild(FindRootUI(), Resources.Load<GameObject>(GetPanelResourcePath(TYPE_POPUP.commonLoadingAd)));
		adLoading.transform.localPosition = new Vector3(adLoading.transform.localPosition.x, adLoading.transform.localPosition.y, -20000f);
		NGUITools.SetActive(adLoading, false);
	}

	static bool IsAdLoadingOpened()
	{
		return null != adLoading && adLoading.gameObject.activeSelf;
	}
	#endregion AD_LOADING
	
	#region NOTI
	public static CommonNotificationGame ShowGameNotification(string _msg, float _waitDuration = 2f)
	{
		return ShowGameNotification(FindRootUI(), _msg, _waitDuration);
	}

	/// <summary>
	/// Any notification still shown is destroyed first, so only one game notification is visible at
	/// a time.
	/// </summary>
	public static CommonNotificationGame ShowGameNotification(GameObject _uiRoot, string _msg, float _waitDuration = 2f)
	{
		if (lastGameNotification != null)
		{
			lastGameNotification.DestroyWithoutTween();
		}

		GameObject panelObject = NGUITools.AddChild(_uiRoot, Resources.Load<GameObject>(GetPanelResourcePath(TYPE_POPUP.commonNoticeMessage)));
		panelObject.transform.localPosition = new Vector3(panelObject.transform.localPosition.x, panelObject.transform.localPosition.y, -20000f);
		CommonNotificationGame panel = panelObject.GetComponent<CommonNotificationGame>();
		lastGameNotification = panel;
		// The close callback is attached before Init so that closing clears lastGameNotification.
		panel.OnClosePanel = ShowGameNotification_Close;
		panel.Init(_msg, _waitDuration);
		return panel;
	}

	static void ShowGameNotification_Close()
	{
		lastGameNotification = null;
	}
	
	public static CommonNotificationSocial ShowSocialNotification(int _msgId, float _waitDuration = 2f)
	{
		return ShowSocialNotification(FindRootUI(), _msgId, null, _waitDuration);
	}

	public static CommonNotificationSocial ShowSocialNotification(int _msgId, string[] _params, float _waitDuration = 2f)
	{
		return ShowSocialNotification(FindRootUI(), _msgId, _params, _waitDuration);
	}
	
	/// <summary>
	/// Social notifications are not tracked, so several can be on screen at once.
	/// </summary>
	public static CommonNotificationSocial ShowSocialNotification(GameObject _uiRoot, int _msgId, string[] _params = null, float _waitDuration = 2f)
	{
		GameObject _panelObject = NGUITools.AddChild(_uiRoot, 
            Resources.Load<GameObject>(GetPanelResourcePath(TYPE_POPUP.commonSocialMessage)));
		_panelObject.transform.localPosition = 
            new Vector3(_panelObject.transform.localPosition.x, _panelObject.transform.localPosition.y, -20000f);
		CommonNotificationSocial _panel = _panelObject.GetComponent<CommonNotificationSocial>();
		_panel.Init(_msgId, _params, _waitDuration);
		return _panel;
	}
	#endregion NOTI
}
