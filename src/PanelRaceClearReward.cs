/*
 * Close does nothing while the close button is disabled; otherwise it stops the reward tweens
 * before the base close runs.
 */
using UnityEngine;

public class PanelRaceClearReward : PanelRewardConfirmWithTween
{
    public override void Close()
    {
        if (IsCloseBtnEnabled() == false)
            return;

        StopRewardTweens();
        base.Close();
    }
}
