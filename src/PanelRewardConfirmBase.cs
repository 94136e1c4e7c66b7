/*
 * Base for reward confirmation panels. After the panel's tween delay, Init fills the optional item
 * info, icon sprite and amount label from a DReward. The close button destroys the panel with a
 * tween. Subclasses can override Init and OnClick_Close.
 */
using UnityEngine;

public abstract class PanelRewardConfirmBase : BasePanel
{
    [SerializeField]
    protected UIButton btnClose;

    [SerializeField]
    protected ItemInfo itemInfo;

    [SerializeField]
    private UISprite imgRewardIcon;

    [SerializeField]
    private UILabel lbRewardNum;

    public override void Close()
    {
        this.DestroyWithTween();
    }

    public virtual void Init(DReward _reward)
    {
        // wait for a moment because we have animation assigned before the panel shows up
        this.StartTweenDelay(() =>
        {
            // Each view is optional and is skipped when unassigned.
            if (null != itemInfo)
            {
                itemInfo.Init(_reward);
            }

            if (null != imgRewardIcon)
            {
                imgRewardIcon.spriteName = _reward.icon;
            }

            if (null != lbRewardNum)
            {
                lbRewardNum.text = _reward.amount.ToString("N0");
            }
        });
    }

    protected override void InitPanel()
    {
        // Set before base.InitPanel runs so the base setup sees tweens as manual.
        this.autoStartTween = false;

        EventDelegate.Set(btnClose.onClick, OnClick_Close);

        base.InitPanel();
    }

    protected virtual void OnClick_Close()
    {
        this.Close();
    }

    protected bool IsCloseBtnEnabled()
    {
        // Reports whether the close button is currently active, which subclasses toggle.
        return btnClose.gameObject.activeSelf;
    }

    private void CheckField()
    {
        if (null == btnClose)
        {
            Debug.LogError("btnClose is null");
        }

        if (null == imgRewardIcon)
        {
            Debug.LogError("imgRewardIcon is null");
        }

        if (null == lbRewardNum)
        {
            Debug.LogError("lbRewardNum is null");
        }
    }
}
