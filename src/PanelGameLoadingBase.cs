/*
 * Once CloseAfterForSeconds is called, the panel waits waitDuration seconds (2 by default, set in
 * the inspector) and then destroys itself with its tween.
 */
using System.Collections;
using UnityEngine;

public class PanelGameLoadingBase : BasePanel
{
    [SerializeField]
    private float waitDuration = 2f;

    public void CloseAfterForSeconds()
    {
        StartCoroutine(DoCloseAfterForSeconds());
    }

    IEnumerator DoCloseAfterForSeconds()
    {
        yield return new WaitForSeconds(waitDuration);
        DestroyWithTween();
    }
}
