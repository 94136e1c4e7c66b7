/*
 * Reward preview that shows the current crazy lobby's reward.
 */
using UnityEngine;

public class PanelCrazyRewardPreview : PanelRewardViewBase
{
    protected override DReward GetRewardInfo()
    {
        return G.LOBBY_CRA.reward;
    }
}
