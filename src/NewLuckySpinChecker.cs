/*
 * After each completed network request or lobby initialisation, dispatches the player's lucky spin
 * count for badge display. Init subscribes and OnDestroy unsubscribes.
 */
using UnityEngine;

public class NewLuckySpinChecker : MonoBehaviour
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
        var curSpinCount = G.SPIN.info.count;

        // When spins are paid for with ads, the count is reported as 0, so no spin badge number is
        // shown.
        if (G.SPIN.moneyType == TYPE_MONEY.ad)
        {
            curSpinCount = 0;
        }

        G.DispatchEvent(EventCreator.ChangeLuckySpinNum(curSpinCount));
    }
}
