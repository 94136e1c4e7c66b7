/*
 * Marks a stage-map object as the boss target for the thrown stone, and flashes it when the stone
 * arrives.
 */
using UnityEngine;

public class BossOnStageMap : MonoBehaviour
{
	/// <summary>
	/// The collider and "boss" tag let SolvonorStoneOfPumpkin's trigger detect the hit.
	/// </summary>
	public void Init ()
	{
		gameObject.GetComponent<BoxCollider>().enabled = true;
		gameObject.tag = "boss";
	
		// Subscribed in Init rather than Awake, so only a boss that has been initialized reacts to
		// the hit event.
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.COMPLETE_SOLVONOR_STONE_SEND_TO_BOSS, OnCompleteSolvonorStoneSendToBoss);
	}
	
	void OnDestroy ()
	{
        if (G.ED != null) {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.COMPLETE_SOLVONOR_STONE_SEND_TO_BOSS, OnCompleteSolvonorStoneSendToBoss);
        }
	}

	void OnCompleteSolvonorStoneSendToBoss (EUIEvent _e)
	{
		GetComponent<WhiteColorChanger>().Play(0.4f);
	}
}
