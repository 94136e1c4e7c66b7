/*
 * Opens the league-restart info popup during the lobby's opening sequence and signals completion.
 * The popup is given two callbacks. The first dispatches navigation to the Race scene, and
 * completion then waits for the CHANGE_LOBBY_SCENE event that Init subscribes to. The second
 * completes directly. The leagueRestarted flag links the popup to that later scene event.
 */
using System;
using UnityEngine;

public class LobbyLeagueRestartOpener : MonoBehaviour
{
	private bool leagueRestarted;

	private Action onComplete = delegate
	{
	};

	public void Open(Action _onComplete)
	{
		onComplete = _onComplete;
		// The restart popup is skipped when race is locked or no restart is pending. In that
		// case the flow completes at once.
		if (TG.IsLocked(LOCK_NAV.RaceBronze) || !G.leagueRestart)
		{
			OpenLeagueRestart_End();
			return;
		}
		// Set so that only the Race scene change following this popup ends the flow. Clearing the
		// global flag keeps the popup from showing again.
		leagueRestarted = true;
		G.leagueRestart = false;
		PanelLeagueRestartInfo panelLeagueRestartInfo = PopupControl.OpenPopup(TYPE_POPUP.leagueRestart) as PanelLeagueRestartInfo;
		// First callback: play race, so completion is deferred to OnChangeLobbyScene. Second
		// callback: finish now.
		panelLeagueRestartInfo.Init(delegate
		{
			OnClick_PlayRace();
		}, delegate
		{
			OpenLeagueRestart_End();
		});
	}

	private void OpenLeagueRestart_End()
	{
		onComplete();
		// Replacing the callback with a no-op means a second finish cannot reach the caller again.
		onComplete = delegate
		{
		};
	}

	public void Init()
	{
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
	}

	private void OnDestroy()
	{
		if (G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
		}
	}

	private void OnClick_PlayRace()
	{
		G.ED.DispatchEvent(EventCreator.ClickLobbyNavigation(LobbySceneType.Race));
	}

	private void OnChangeLobbyScene(EUIEvent _e)
	{
		// Only a switch to Race after this opener showed the popup completes the flow. The flag is
		// cleared first so the next Race switch does nothing.
		if (_e.lobbySceneType == LobbySceneType.Race && leagueRestarted)
		{
			leagueRestarted = false;
			OpenLeagueRestart_End();
		}
	}
}
