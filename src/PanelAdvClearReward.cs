/*
 * Plays a timed chest-opening reveal with two coroutines running side by side. The first hides the
 * close button behind a block screen and shows the chest, plays the open sound at 1.2s, then at
 * 2.0s plays the fanfare, hides the chest and restores the button. The second turns on the appear
 * effect at 1.35s and the card effect at 1.55s. Close runs the callback only while the base
 * reports the close button as enabled.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PanelAdvClearReward : PanelRewardConfirmBase
{
	[SerializeField] private AudioSource sfxFanfare;
	[SerializeField] private AudioSource sfxOpen;

	[SerializeField] private GameObject objChest;
	[SerializeField] private GameObject objCard;
	[SerializeField] private GameObject objVfxAppear;
	[SerializeField] private GameObject objVfxCard;

	[SerializeField] private GameObject objBtnShadow;

	/// <summary>
	/// Defaults to a no-op, so closing without an assigned callback does nothing.
	/// </summary>
	public System.Action _onClickClose = () => { };

	protected override void InitPanel()
	{
		base.InitPanel();
        StartShow();
    }

    private void StartShow()
	{
		// Both are started by name, so StopCoroutine with the same names can stop them.
		StartCoroutine("ShowRewardEffects");
		StartCoroutine("ShowVfxEffects");
	}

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

	private IEnumerator ShowVfxEffects()
	{
		yield return new WaitForSeconds(1.35f);

		objVfxAppear.SetActive(true);

		yield return new WaitForSeconds(0.2f);

		objVfxCard.SetActive(true);
	}

	private void ShowCloseButton()
	{
		// Closes the block screen that HideCloseButton opened; the two calls are paired.
		PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
		NGUITools.SetActive(btnClose.gameObject, true);
		NGUITools.SetActive(objBtnShadow.gameObject, true);
	}

	private void HideCloseButton()
	{
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
		NGUITools.SetActive(btnClose.gameObject, false);
		NGUITools.SetActive(objBtnShadow.gameObject, false);
	}

	public override void Close()
	{
		if(IsCloseBtnEnabled())
		{
			_onClickClose();
		}
	}

	protected override void OnClick_Close()
	{
		Close();
	}
}
