/*
 * Republishes collection badge counts whenever a network request completes or the lobby finishes
 * initialising. It sends the car count, the pet count and their sum as separate events. Init
 * subscribes and OnDestroy unsubscribes.
 */
using UnityEngine;

public class NewCompletedCollectionChecker : MonoBehaviour
{
    public void Init()
    {
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.COMPLETE_NETWORK_REQUEST, this.OnCompleteNetworkRequest);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.COMPLETE_LOBBY_INIT, this.OnCompleteNetworkRequest);
    }

    private void OnDestroy()
    {
        // G.ED may already be gone at teardown, so removal is skipped in that case.
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.COMPLETE_NETWORK_REQUEST, this.OnCompleteNetworkRequest);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.COMPLETE_LOBBY_INIT, this.OnCompleteNetworkRequest);
        }
    }

    private void OnCompleteNetworkRequest(EUIEvent _e)
    {
        G.DispatchEvent(EventCreator.ChangeNewCompleteCollectionNumSolvonor(G.BADGE.carCollection));
        G.DispatchEvent(EventCreator.ChangeNewCompleteCollectionNumPet(G.BADGE.petCollection));
        // The total is the plain sum. For example, 2 car and 3 pet collections give 5.
        int newCompleteCollectionNum = G.BADGE.carCollection + G.BADGE.petCollection;
        G.DispatchEvent(EventCreator.ChangeNewCompleteCollectionNum(newCompleteCollectionNum));
    }
}
