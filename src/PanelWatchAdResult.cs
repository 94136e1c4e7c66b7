/*
 * Shows the amount granted after an ad once the tween delay has passed, for example "+ 50" for 50,
 * and closes with a tween when dismissed.
 */
using UnityEngine;

public class PanelWatchAdResult : BasePanel
{
    public UILabel  lblAmount;

    protected override void InitPanel()
    {
        autoStartTween = false;

        base.InitPanel();
    }

    public void Init(int _amount)
    {
        StartTweenDelay(() =>
        {
            lblAmount.text = string.Format("+ {0}", _amount);
        });
    }

    //////////////////////////////////////////////////

    public void OnClick_Close()
    {
        DestroyWithTween();
    }
}
