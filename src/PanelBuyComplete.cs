/*
 * Plays its open sound through the delayed tween start, then destroys itself with a tween 1.15
 * seconds after LazyStart.
 */
using System.Collections;

using UnityEngine;

public class PanelBuyComplete : BasePanel
{
    [SerializeField]
    private AudioSource openSfx;

    public UILabel lblMessage;


    public override void LazyStart()
    {
        base.LazyStart();

        ProcAutoClose();
    }

    public void ProcAutoClose()
    {
        StartCoroutine(ProcAutoClose_Internal());
    }

    protected override void InitPanel()
    {
        autoStartTween = false;

        base.InitPanel();

        StartTweenDelay(delegate
        {
            openSfx.Play();
        });
    }

    IEnumerator ProcAutoClose_Internal()
    {
        // This delay is fixed, unlike the configurable wait of the notification panels.
        yield return new WaitForSeconds(1.15f);

        DestroyWithTween();
    }
}
