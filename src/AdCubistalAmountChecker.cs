/*
 * Publishes the count of cube4H reward ad tickets held by G.AD_TICKET whenever a network request
 * or lobby initialisation completes. Init must run to subscribe, and OnDestroy unsubscribes while
 * the dispatcher still exists.
 */
using UnityEngine;

public class AdCubistalAmountChecker : MonoBehaviour {
	public AdCubistalAmountChecker() {
	}
	public void Init() {
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.COMPLETE_NETWORK_REQUEST, OnCompleteNetworkRequest);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.COMPLETE_LOBBY_INIT, OnCompleteNetworkRequest);
	}
	private void OnDestroy() {
		if (G.ED != null) {
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.COMPLETE_NETWORK_REQUEST, OnCompleteNetworkRequest);
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.COMPLETE_LOBBY_INIT, OnCompleteNetworkRequest);
		}
	}
	private void OnCompleteNetworkRequest(EUIEvent _e) {
		int count = G.AD_TICKET.GetCount(TYPE_REWARD.cube4H);
		G.DispatchEvent(EventCreator.NoticeAdCubistalNum(count));
	}
}
