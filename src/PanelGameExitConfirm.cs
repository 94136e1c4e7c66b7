/*
 * Exit confirmation dialog: Yes runs the assigned callback and removes the panel without
 * animation, while No closes it with a tween.
 */
using System;
using UnityEngine;

public class PanelGameExitConfirm : BasePanel
{
    public Action onClickConfirm = delegate { };

    public override void Close()
    {
        DestroyWithTween();
    }

    public void OnClickYes()
    {
        onClickConfirm();
        DestroyWithoutTween();
    }

    public void OnClickNo()
    {
        Close();
    }
}
