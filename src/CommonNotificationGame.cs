/*
 * Shows a toast-style message and closes itself with a tween after a wait, which is two seconds
 * unless Init is given another value.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class CommonNotificationGame : BasePanel
{
    public UILabel lblMessage;

    float waitDuration;

    protected override void InitPanel()
    {
        autoStartTween = false;

        base.InitPanel();
    }

    public void Init(string _msg, float _waitDuration = 2)
    {
        waitDuration = _waitDuration;

        StartTweenDelay(delegate
        {
            lblMessage.text = _msg;
        });
    }

    public override void LazyStart()
    {
        base.LazyStart();

        // Auto-close starts from LazyStart, so Init must set waitDuration before then; otherwise
        // the wait is still 0.
        ProcAutoClose();
    }

    public void ProcAutoClose()
    {
        StartCoroutine(ProcAutoClose_Internal());
    }

    IEnumerator ProcAutoClose_Internal()
    {
        yield return new WaitForSeconds(waitDuration);

        DestroyWithTween();
    }

    public void OnClickClose()
    {
        DestroyWithTween();
    }
}
