/*
 * Shows a reward confirmation either for one reward through the base Init, with the second slot
 * hidden, or for two rewards with both slots shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelAdRewardConfirm : PanelRewardConfirmBase
{
    [SerializeField]
    private UIGrid grid;

    [SerializeField]
    private ItemInfo itemInfo2;

    public override void Init(DReward _reward)
    {
        base.Init(_reward);

        itemInfo2.gameObject.SetActive(false);
    }

    public void Init(List<DReward> _rewardList)
    {
        // Runs after the base tween delay; _rewardList needs at least two entries, and both slots
        // are reparented under the grid.
        StartTweenDelay(()=>
        {
            itemInfo.Init(_rewardList[0]);
            itemInfo2.gameObject.SetActive(true);
            itemInfo2.Init(_rewardList[1]);

            itemInfo.transform.parent = grid.transform;
            itemInfo2.transform.parent = grid.transform;
        });
    }
}
