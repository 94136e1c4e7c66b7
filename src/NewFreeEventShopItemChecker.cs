/*
 * After each completed network request or lobby initialisation, counts the player's tbox1D items
 * and dispatches that count as the number of new free event shop items. Init subscribes to both
 * events and OnDestroy unsubscribes.
 */
using UnityEngine;

public class NewFreeEventShopItemChecker : MonoBehaviour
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
        // No event is sent while there is no player data.
        if (null != G.ME)
        {
            int newItemNum = G.ME.GetItemCount(TYPE_REWARD.tbox1D);
            G.DispatchEvent(EventCreator.ChangeNewFreeEventShopItemNum(newItemNum));
        }
    }
}
