/*
 * Reveals the crazy completion reward with a chest animation. InitPanel starts two coroutines in
 * parallel: one handles the chest, sounds and close button, and the other the visual effects. A
 * blocking popup stays open until the close button appears. Close only runs onClickClose, which
 * the caller assigns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelCrazyRewardView : PanelRewardViewBase
{
    public System.Action onClickClose = () => { };

    [SerializeField] private AudioSource sfxFanfare = null;
    [SerializeField] private AudioSource sfxOpen = null;

    [SerializeField] private GameObject objChest = null;
    [SerializeField] private GameObject objCard = null;

    [SerializeField] private GameObject objVfxAppear = null;
    [SerializeField] private GameObject objVfxCard = null;

    [SerializeField] private GameObject objBtn = null;
    [SerializeField] private GameObject objBtnShadow = null;

    protected override void InitPanel()
    {
        base.InitPanel();

        StartShow();
    }

    private void StartShow()
    {
        // Started by name, so they can also be stopped by name.
        StartCoroutine("ShowRewardEffects");
        StartCoroutine("ShowVfxEffects");
    }

    /// <summary>
    /// Timeline: open sound at 1.2s, then fanfare at 2.0s, when the chest hides and the close
    /// button appears and input is unblocked.
    /// </summary>
    private IEnumerator ShowRewardEffects()
    {
        HideCloseButton();

        objChest.SetActive(true);
        objCard.gameObject.SetActive(true);

        yield return new WaitForSeconds(1.2f);
        sfxOpen.Play();
        yield return new WaitForSeconds(0.6f);

        yield return new WaitForSeconds(0.2f);
        sfxFanfare.Play();

        objChest.SetActive(false);

        ShowCloseButton();
    }

    /// <summary>
    /// Appear effect at 1.35s and card effect at 1.55s, both between the open sound and the fanfare
    /// of the other coroutine.
    /// </summary>
    private IEnumerator ShowVfxEffects()
    {
        yield return new WaitForSeconds(1.35f);

        objVfxAppear.SetActive(true);

        yield return new WaitForSeconds(0.2f);

        objVfxCard.SetActive(true);
    }

    void ShowCloseButton()
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

        NGUITools.SetActive(objBtn.gameObject, true);
        NGUITools.SetActive(objBtnShadow.gameObject, true);
    }

    void HideCloseButton()
    {
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

        NGUITools.SetActive(objBtn.gameObject, false);
        NGUITools.SetActive(objBtnShadow.gameObject, false);
    }

    /// <summary>
    /// Does not destroy the panel itself; the default onClickClose does nothing.
    /// </summary>
    public override void Close()
    {
        onClickClose();
    }

    protected override DReward GetRewardInfo()
    {
        return DCrazyLobby.completeInfo.reward;
    }
}
