/*
 * One-button notice that closes with a tween.
 */
using UnityEngine;

public class PanelSimpleNotice : BasePanel
{
    [SerializeField]
    private UIButton btnClose;

    //////////////////////////////////////////////////

    public override void Close()
    {
        DestroyWithTween();
    }

    //////////////////////////////////////////////////

    protected override void InitPanel()
    {
        autoStartTween = false;

        base.InitPanel();

        // The field check and the close button binding wait for the tween delay, so the button
        // does nothing until that callback has run.
        StartTweenDelay(() =>
        {
            CheckField();
            EventDelegate.Set(btnClose.onClick, OnClick_Close);
        });
    }

    //////////////////////////////////////////////////

    void CheckField()
    {
        if(null == btnClose) Debug.LogError("btnClose is null");
    }

    private void OnClick_Close()
    {
        Close();
    }
}
