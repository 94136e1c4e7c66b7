/*
 * Runs the in-game tutorial popups. A CREATE_ACTION_TUTORIAL event lazily builds one hidden action
 * panel, plus one TutorialArrow for each arrow type. OpenActionPopup then shows that cached panel
 * with the sign's arrow. CloseActionPopup hides it, runs the one-shot close callback and may
 * dispatch a tutorial click. isOpened tracks whether the action popup is showing, and a
 * CLOSE_TUTORIAL_POPUP event also clears it. Init must run before these events arrive, and a
 * per-run id counter numbers the analytics events.
 */
using UnityEngine;
using System.Collections.Generic;


public class InGameTutorialControl : SingletonMB2<InGameTutorialControl> {
	/// <summary>
	/// Panel cache keyed by popup type; only inGameTutorialAction is ever added, by
	/// OnCreateActionPopup.
	/// </summary>
	private Dictionary<TYPE_POPUP, BasePanel> tutorialPopups = new Dictionary<TYPE_POPUP, BasePanel>();
	
	private GameModeBase gameModeBase;
	/// <summary>
	/// One arrow per arrow type, shared by every sign using that type; the value is null for the
	/// none type because CreateArrow returns null.
	/// </summary>
	private Dictionary<TYPE_TUTORIAL_ARROW, TutorialArrow> arrows = new Dictionary<TYPE_TUTORIAL_ARROW, TutorialArrow>();
	
	private bool isOpened;

	/// <summary>
	/// End action of the most recently opened sign, read by CloseActionPopup to decide whether to
	/// dispatch the tutorial click.
	/// </summary>
	private TYPE_GAME_TUTORIAL_ACTION tutorialEndAction;
	/// <summary>
	/// GetNextId pre-increments, so the first id after ResetId is 1.
	/// </summary>
	private int id = 0;
	/// <summary>
	/// Replaced on every OpenActionPopup and reset to a no-op after each close, so each callback
	/// runs at most once.
	/// </summary>
	private System.Action onClosePanel = () => {};
	
	
	
	public void ResetId()
	{
		id = 0;
	}


	public int GetNextId()
	{
		id ++;
		
		return id;
	}

	
	public void Init(GameModeBase _gameModeBase)
	{
		gameModeBase = _gameModeBase;

		G.ED.AddEventListener<EGameEvent>(SolvonorEventType.CREATE_ACTION_TUTORIAL, OnCreateActionPopup);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLOSE_TUTORIAL_POPUP, OnClosePopup);
	}
	
	
	public bool IsOpen()
	{
		return isOpened;
	}


	public GameObject OpenTutorial(int _type)
	{
		return OpenTutorial(_type, FindRootUI());
	}

	public GameObject OpenTutorial(int _type, GameObject _uiRoot)
	{
		// The {0:0000} format zero-pads to four digits: type 7 gives "PanelTutoIngameMsg_0007",
		// while 12345 keeps all five digits.
		string _panelPath = string.Format("Scene/Panels/Tutorial/PanelTutoIngameMsg_{0:0000}", _type);
		return PopupControl.CreatePopup(TYPE_POPUP.gameTutorial, _panelPath, false, _uiRoot).gameObject;
	}



	/// <summary>
	/// Prefers "UI Root", falls back to "_GamePlayUI", and returns null if neither object exists.
	/// </summary>
	private GameObject FindRootUI()
	{
		GameObject _uiRoot = GameObject.Find("UI Root");
		if(_uiRoot != null)
			return _uiRoot;

		_uiRoot = GameObject.Find("_GamePlayUI");
		return _uiRoot;
	}
	
	
	public PanelTutorialInGameMessage OpenMessagePopup(SignTutorialMessage _sign)
	{
		PanelTutorialInGameMessage panel = PopupControl.OpenPopup(TYPE_POPUP.inGameTutorialMessage) as PanelTutorialInGameMessage;
		panel.Init(_sign);
		
		AnalyticService.impl.TrackInGameTutorial(G.stageId, GetNextId());
		
		return panel;
	}


	public PanelTutorialInGameAction OpenActionPopup(SignTutorial2 _sign)
	{
		return OpenActionPopup(_sign, () => {});
	}

	/// <summary>
	/// Requires that OnCreateActionPopup already ran for this sign's arrow type; otherwise the
	/// dictionary lookups throw KeyNotFoundException.
	/// </summary>
	public PanelTutorialInGameAction OpenActionPopup(SignTutorial2 _sign, System.Action _onClose)
	{
		isOpened = true;
		tutorialEndAction = _sign.endAction;

		onClosePanel = _onClose;

		PanelTutorialInGameAction panel = tutorialPopups[TYPE_POPUP.inGameTutorialAction] as PanelTutorialInGameAction;
		panel.Show();
		panel.Set(_sign, arrows[_sign.arrowType]);
		
		// The start event takes a fresh id; CloseActionPopup reports the end with the current id
		// without incrementing, so both match unless another id was taken in between.
		AnalyticService.impl.TrackInGameTutorialStart(G.stageId, GetNextId());

		return panel;
	}


	public void CloseActionPopup()
	{
		PanelTutorialInGameAction panel = tutorialPopups[TYPE_POPUP.inGameTutorialAction] as PanelTutorialInGameAction;
		panel.Hide();
		isOpened = false;
		
		AnalyticService.impl.TrackInGameTutorialEnd(G.stageId, id);

		// The close callback runs before the optional click dispatch below.
		onClosePanel();
		onClosePanel = () => {};

		// Only the none and resetJump end actions dispatch ClickTutorial; every other end action
		// closes silently.
		if((tutorialEndAction == TYPE_GAME_TUTORIAL_ACTION.none) || 
		   (tutorialEndAction == TYPE_GAME_TUTORIAL_ACTION.resetJump))
		{
			G.ED.DispatchEvent<EUIEvent>(EventCreator.ClickTutorial());
		}
	}


	private void OnCreateActionPopup(EGameEvent _e)
	{
		// The panel is created once and hidden until OpenActionPopup shows it.
		if(!tutorialPopups.ContainsKey(TYPE_POPUP.inGameTutorialAction))
		{
			PanelTutorialInGameAction _actionPopup = PopupControl.OpenPopup(TYPE_POPUP.inGameTutorialAction) as PanelTutorialInGameAction;
			_actionPopup.Init(gameModeBase);
			NGUITools.SetActive(_actionPopup.gameObject, false);
			tutorialPopups.Add(TYPE_POPUP.inGameTutorialAction, _actionPopup);
		}

		SignTutorial2 _sign = _e.signTutorial2;
		// Each arrow type is built once and bound to the shared action panel.
		if(!arrows.ContainsKey(_sign.arrowType))
		{
			PanelTutorialInGameAction _panel = tutorialPopups[TYPE_POPUP.inGameTutorialAction] as PanelTutorialInGameAction;
			arrows.Add(_sign.arrowType, CreateArrow(_sign.arrowType, _panel));
		}
	}


	private TutorialArrow CreateArrow(TYPE_TUTORIAL_ARROW _arrowType, PanelTutorialInGameAction panel)
	{
		TutorialArrow _arrow = null;

		if(_arrowType != TYPE_TUTORIAL_ARROW.none)
		{
			// Spawned with a null parent.
			_arrow = ResourceAssetService.CreateGameObject(null, PrefabUtil.GetTutorialArrow(_arrowType)).GetComponent<TutorialArrow>();
			_arrow.Init(panel);
		}

		return _arrow;
	}


	
	private void OnClosePopup(EUIEvent _e)
	{
		// Only clears the flag; it neither hides the panel nor runs the close callback.
		isOpened = false;
	}
}
