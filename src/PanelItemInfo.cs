/*
 * Info popup for one reward type: after the tween delay it builds a DReward from the type with
 * both numeric fields zero and hands it to ItemInfo, and the close button is bound directly to
 * Close.
 */
using UnityEngine;

public class PanelItemInfo : BasePanel
{
    [SerializeField]
    private ItemInfo itemInfo;
    [SerializeField]
    private UIButton btnClose;

    //////////////////////////////////////////////////

    public override void Close()
    {
        DestroyWithTween();
    }


    public void Init(TYPE_REWARD _rewardType)
    {
        StartTweenDelay(() => {
            DReward _reward = new DReward(_rewardType, 0, 0);
            itemInfo.Init(_reward);
        });
    }


    //////////////////////////////////////////////////

    protected override void InitPanel()
    {
        autoStartTween = false;

        EventDelegate.Set(btnClose.onClick, Close);

        base.InitPanel();
    }
}
