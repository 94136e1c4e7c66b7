/*
 * Base yes/no dialog: Init stores a bool callback and, after the panel's tween delay, replaces the
 * title and description only when non-empty strings are given. The close button reports false and
 * the confirm button true, each after the closing tween has started. Subclasses hook
 * OnBeforeClosing to run just before that tween.
 */
using System;

using UnityEngine;

public class PanelConfirm2Base : BasePanel
{
    [SerializeField]
    protected UILabel lbTitle;
    [SerializeField]
    protected UILabel lbDesc;
    [SerializeField]
    protected UIButton btnClose;
    [SerializeField]
    protected UIButton btnConfirm;

    protected Action<bool> onConfirm;

    public override void Close()
    {
        OnBeforeClosing();
        DestroyWithTween();
    }

    public void Init(Action<bool> onConfirm, String title = null, String desc = null)
    {
        this.onConfirm = onConfirm;

        StartTweenDelay(() =>
        {
            if(!String.IsNullOrEmpty(title)) lbTitle.text = title;
            if(!String.IsNullOrEmpty(desc)) lbDesc.text = desc;
        });
    }

    //////////////////////////////////////////////////

    protected override void InitPanel()
    {
        autoStartTween = false;

        EventDelegate.Set(btnClose.onClick, OnClick_Close);
        EventDelegate.Set(btnConfirm.onClick, OnClick_Confirm);

        base.InitPanel();
    }

    //////////////////////////////////////////////////

    protected virtual void OnBeforeClosing() { }

    private void OnClick_Close()
    {
        Close();
        // onConfirm is invoked without a null check, so Init must have supplied a callback before
        // either button can be pressed.
        onConfirm(false);
    }

    private void OnClick_Confirm()
    {
        Close();
        onConfirm(true);
    }
}
