/*
 * Base reward view panel: after the tween delay it wires the close button and fills itemInfo from
 * the subclass's GetRewardInfo.
 */
using UnityEngine;

public abstract class PanelRewardViewBase : BasePanel
{
    [SerializeField]
    UIButton btnClose;
    [SerializeField]
    ItemInfo itemInfo;

    protected abstract DReward GetRewardInfo();

    public override void Close()
    {
        // Close does nothing while the close button is inactive.
        if (this.btnClose.gameObject.activeSelf)
        {
            this.DestroyWithTween();
        }
    }

    protected override void InitPanel()
    {
        this.autoStartTween = false;

        base.InitPanel();

        StartTweenDelay(() =>
        {
            // The click is wired only after the delay, so earlier clicks do nothing.
            EventDelegate.Set(btnClose.onClick, OnClick_Close);

            itemInfo.Init(this.GetRewardInfo());
        });
    }

    void OnClick_Close()
    {
        this.Close();
    }
}
