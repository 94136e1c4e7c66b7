/*
 * After Init, listens for popup closes. Whenever the last popup has closed and the event cache is
 * set, it reopens the events popup in auto mode.
 */
using UnityEngine;

public class LobbyEventRewardChecker : MonoBehaviour
{
	public void Init()
	{
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLOSE_POPUP, OnClosePopup);
	}

	private void OnDestroy()
	{
		if (G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLOSE_POPUP, OnClosePopup);
		}
	}

	private void OnClosePopup(EUIEvent _e)
	{
		// Requiring an empty popup stack keeps it from opening the events popup over another
		// popup.
		if (PopupControl.Empty() && G.EVENT.hasCache)
		{
			PanelEvent panelEvent = PopupControl.OpenPopup(TYPE_POPUP.events) as PanelEvent;
			panelEvent.Init(_isAutoOpen: true);
		}
	}
}
