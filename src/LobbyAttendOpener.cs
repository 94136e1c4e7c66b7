/*
 * Runs one step of the lobby's opening sequence. If the event cache is set, it opens the events
 * popup in auto mode under the given UI root and waits for that panel to close. Otherwise it
 * finishes at once. Finishing arms LobbyEventRewardChecker on the same GameObject and then calls
 * the caller's completion.
 */
using System;
using UnityEngine;

public class LobbyAttendOpener : MonoBehaviour
{
	private GameObject uiRoot;

	private Action onComplete = delegate
	{
	};

	public void Open(GameObject _uiRoot, Action _onComplete)
	{
		uiRoot = _uiRoot;
		onComplete = _onComplete;
		if (G.EVENT.hasCache)
		{
			PanelEvent panelEvent = PopupControl.OpenPopup(TYPE_POPUP.events, uiRoot) as PanelEvent;
			panelEvent.OnClosePanel = OpenAttend_End;
			panelEvent.Init(_isAutoOpen: true);
		}
		else
		{
			OpenAttend_End();
		}
	}

	private void OpenAttend_End()
	{
		uiRoot = null;
		// Requires a LobbyEventRewardChecker on this GameObject. From here on, later popup closes
		// can reopen the events popup.
		GetComponent<LobbyEventRewardChecker>().Init();
		onComplete();
		// Swapping in a no-op after the call means a repeated finish cannot run the caller's
		// callback twice.
		onComplete = delegate
		{
		};
	}
}
