/*
 * Routes the Escape key, which Unity also reports for the Android back button, to a handler picked
 * per scene type. The handler either opens the exit-app popup, pauses the game, or closes the top
 * popup. Awake builds the scene-to-handler map and subscribes to the lobby-ready event. Init must
 * run after Awake, because it looks up that map. Each handler first checks whether an error popup,
 * block screen or loading screen is up, and then what the top popup is.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BackButtonControl : MonoBehaviour {
    /// <summary>
    /// Built in Awake. Calling Init before Awake would read a null dictionary.
    /// </summary>
    private Dictionary<TYPE_SCENE, Action> backBtnHandlers;
    /// <summary>
    /// Becomes true only when COMPLETE_LOBBY_INIT_ALL arrives, and is never reset. Until then the
    /// lobby never offers the exit popup.
    /// </summary>
    private bool lobbyInitEnd           = false;

    private Action backBtnHandler       = () => { };

    /// <summary>
    /// A scene type missing from the map gets a no-op, so Escape does nothing there.
    /// </summary>
    public void Init(TYPE_SCENE _sceneType) {
        if (backBtnHandlers.ContainsKey(_sceneType)) {
            backBtnHandler = backBtnHandlers[_sceneType];
        } else {
            backBtnHandler = () => { };
        }
    }

    private void Awake() {
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.COMPLETE_LOBBY_INIT_ALL, OnCompleteLobbyInitAll);
        InitBackBtnHandlers();
    }

    private void OnDestroy() {
        if (G.ED != null) {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.COMPLETE_LOBBY_INIT_ALL, OnCompleteLobbyInitAll);
        }
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            backBtnHandler();
        }
    }

    private void InitBackBtnHandlers() {
        backBtnHandlers = new Dictionary<TYPE_SCENE, Action>();
        backBtnHandlers.Add(TYPE_SCENE.Title, HandleBackBtn_Title);
        backBtnHandlers.Add(TYPE_SCENE.Lobby, HandleBackBtn_Lobby);
        // All three game modes share one handler, so they behave the same.
        backBtnHandlers.Add(TYPE_SCENE.GameAdventure, HandleBackBtn_InGame);
        backBtnHandlers.Add(TYPE_SCENE.GameCrazy, HandleBackBtn_InGame);
        backBtnHandlers.Add(TYPE_SCENE.GameRace, HandleBackBtn_InGame);
    }

    private void HandleBackBtn_Title() {
        if (CanExitFromTitle()) {
            PopupControl.OpenPopup(TYPE_POPUP.exitApp);
        } else {
            CloseTopPopup();
        }
    }

    private void HandleBackBtn_Lobby() {
        if (CanExitFromLobby()) {
            PopupControl.OpenPopup(TYPE_POPUP.exitApp);
        } else {
            CloseTopPopup();
        }
    }

    private void HandleBackBtn_InGame() {
        if (CanExitFromInGame()) {
            // The cast relies on CanExitFromInGame having just confirmed that the top popup is one
            // of the in-game UI types.
            var _topPopup   = PopupControl.GetTopPopup() as PanelGameUiBase;
            _topPopup.OnClickPause();
        } else {
            CloseTopPopup();
        }
    }

    private void CloseTopPopup() {
        if (IsScreenBlocked()) return;

        var _popup          = PopupControl.GetTopPopup();
        // Only a popup that has finished its open tween, is not already closing and is of a
        // closable type gets closed. Repeated presses during a tween are ignored.
        if (_popup != null && _popup.isTweenCompleted == true && _popup.isClosing == false && CanClose(_popup.popupType)) {
            // The back-button event is dispatched before Close, while the popup is still on top.
            G.DispatchEvent<EUIEvent>(EventCreator.ClickAndroidBackButton());
            _popup.Close();
        }
    }

    private bool CanClose(TYPE_POPUP _popupType) {
        // Purchase-complete, agreement, push-agreement and login popups ignore the back key.
        return !(_popupType == TYPE_POPUP.buyComplete ||
            _popupType == TYPE_POPUP.agreement ||
            _popupType == TYPE_POPUP.agreementPush ||
            _popupType == TYPE_POPUP.login);
    }

    private bool CanExitFromTitle() {
        if (IsScreenBlocked()) return false;

        var _topPopup   = PopupControl.GetTopPopup();
        // On the title screen, the exit prompt appears only while the login popup is on top. Any
        // other popup is closed instead.
        if (_topPopup != null && _topPopup.popupType == TYPE_POPUP.login) {
            return true;
        } 
        return false;
    }

    private bool CanExitFromLobby() {
        if (lobbyInitEnd == false) return false;
        if (IsScreenBlocked()) return false;

        // The lobby offers exit only when no popup is open. Otherwise the first press closes the
        // top popup.
        if (PopupControl.GetTopPopup() == null) {
            return true;
        }
        return false;
    }

    private bool IsScreenBlocked() {
        return PopupControl.GetTopErrorPopup() != null || PopupControl.IsBlockOpened() || PopupControl.IsLoading();
    }

    private bool CanExitFromInGame() {
        if (IsScreenBlocked()) return false;

        var _topPopup   = PopupControl.GetTopPopup();
        if (_topPopup != null) {
            if (_topPopup.popupType == TYPE_POPUP.gameUiStage ||
                _topPopup.popupType == TYPE_POPUP.gameUiStage10 ||
                _topPopup.popupType == TYPE_POPUP.gameUiCrazy ||
                _topPopup.popupType == TYPE_POPUP.gameUiRace ||
                _topPopup.popupType == TYPE_POPUP.gameUiRaceReplay) {
                return true;
            }
        }
        return false;
    }

    private void OnCompleteLobbyInitAll(EUIEvent _e) {
        lobbyInitEnd    = true;
    }
}
