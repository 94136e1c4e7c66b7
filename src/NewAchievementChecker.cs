/*
 * Subscribes, once Init is called, to the network-request-complete and lobby-init-complete events.
 * Either event rebroadcasts the current quest badge count as a new-achievement-count event.
 */
using UnityEngine;

public class NewAchievementChecker : MonoBehaviour
{
	public void Init()
	{
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.COMPLETE_NETWORK_REQUEST, OnCompleteNetworkRequest);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.COMPLETE_LOBBY_INIT, OnCompleteNetworkRequest);
	}

	private void OnDestroy()
	{
		// Unsubscribing is skipped when the dispatcher no longer exists.
		if(G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.COMPLETE_NETWORK_REQUEST, OnCompleteNetworkRequest);
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.COMPLETE_LOBBY_INIT, OnCompleteNetworkRequest);
		}
	}

	private void OnCompleteNetworkRequest(EUIEvent _e)
	{
		G.DispatchEvent<EUIEvent>(EventCreator.ChangeNewAchievementNum(G.BADGE.quest));
	}
}
