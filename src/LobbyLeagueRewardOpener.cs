using System;
using UnityEngine;

public class LobbyLeagueRewardOpener : MonoBehaviour
{
	private Action onComplete = delegate
	{
	};

	public void Open(Action _onComplete)
	{
		onComplete = _onComplete;
		// Like the restart opener, this runs only when race is open and a reward is pending. The
		// flag is cleared before the popup opens, so the popup shows once.
		if (TG.IsLocked(LOCK_NAV.RaceBronze) || !G.leagueRewardOpen)
		{
			OpenLeagueReward_End();
			return;
		}
		G.leagueRewardOpen = false;
		PanelLeagueReward panelLeagueReward = PopupControl.OpenPopup(TYPE_POPUP.leagueReward) as PanelLeagueReward;
		panelLeagueReward.Init(delegate
		{
			OpenLeagueReward_End();
		});
	}

	private void OpenLeagueReward_End()
	{
		onComplete();
		// Cleared after use so a second end call does nothing.
		onComplete = delegate
		{
		};
	}
}
