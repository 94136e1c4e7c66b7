/*
 * Reward confirmation panel adding nothing to PanelRewardConfirmBase.
 */
using UnityEngine;


public class PanelInvenReward : PanelRewardConfirmBase {
    public PanelInvenReward() {
    }
}
