/*
 * After each completed network request or lobby initialisation, forwards the vs badge count as the
 * race challenge number. Init subscribes and OnDestroy unsubscribes.
 */
using UnityEngine;

public class RaceChallengeChecker : MonoBehaviour
{
    public void Init()
    {
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.COMPLETE_NETWORK_REQUEST, this.OnCompleteNetworkRequest);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.COMPLETE_LOBBY_INIT, this.OnCompleteNetworkRequest);
    }

    private void OnDestroy()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.COMPLETE_NETWORK_REQUEST, this.OnCompleteNetworkRequest);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.COMPLETE_LOBBY_INIT, this.OnCompleteNetworkRequest);
        }
    }

    private void OnCompleteNetworkRequest(EUIEvent _e)
    {
        // Sends the count as it is, with no filtering.
        G.DispatchEvent(EventCreator.ChangeRaceChallengeNum(G.BADGE.vs));
    }
}
