/*
 * Shows a push-notification agreement notice for one push type, stamps it with the server date,
 * plays an open sound and then closes itself. Init must be called after the panel is set up. It
 * records the type, which InitMsg and InitDate both use as a list index, and then starts the open
 * tween itself. Once that tween has finished, the CloseDelay coroutine waits closeDelay seconds
 * and calls Close, which also dispatches the agreement-complete event.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Collections.Generic;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// PanelAgreementPush
///////////////////////////////////////////////////////////////////////////////////////////////////
public class PanelAgreementPush : BasePanel
{
	[SerializeField] List<GameObject> msgAOSList;
	[SerializeField] List<GameObject> msgIOSList;

	/// <summary>
	/// Each label's text is a format string: InitDate fills {0} with the year, {1} with the month
	/// and {2} with the day.
	/// </summary>
	[SerializeField] List<UILabel> dateList;

	[SerializeField] private AudioSource sfxOpen;
	[SerializeField] private float closeDelay = 3.0f;

	private PushType pushType = PushType.None;
	///////////////////////////////////////////////////////////////////////////////////////////////
	/// Public methods
	///////////////////////////////////////////////////////////////////////////////////////////////

	public override void Close()
	{
		DestroyWithTween();

		// Sent on every close, including the timed one from CloseDelay, after the destroy tween
		// has been started.
		G.DispatchEvent( EventCreator.CompleteAgreement() );
	}

	public void Init(PushType _type)
	{
		pushType = _type;

		InitMsg();
		InitDate();

		StartTweenDelay(() =>
		{
			sfxOpen.Play();
		});

		DoAfterTweenCompleted(() =>
		{
			StartCoroutine(CloseDelay());
		});
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	/// UIPopupBase
	///////////////////////////////////////////////////////////////////////////////////////////////

	protected override void InitPanel()
	{
		// Cleared before base setup so the open tween is started only by Init's StartTweenDelay.
		autoStartTween = false;

		base.InitPanel();
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	/// Private methods
	///////////////////////////////////////////////////////////////////////////////////////////////

	private void InitMsg()
	{
		for(int i = 0; i < msgAOSList.Count; i++)
			msgAOSList[i].SetActive(false);
		
		for(int i = 0; i < msgIOSList.Count; i++)
			msgIOSList[i].SetActive(false);

		// Only the Android message list is shown; every iOS message stays hidden. The enum value
		// is the index, so each list needs an entry at that position.
		msgAOSList[((int)pushType)].SetActive(true);
	}

	private void InitDate()
	{
		for(int i = 0; i < dateList.Count; i++)
			dateList[i].gameObject.SetActive(false);
		
		// Only the label for this push type is visible and formatted.
		dateList[((int)pushType)].gameObject.SetActive(true);

		DateTime timeStamp = TimeUtil.ConvertTimeStampToDateTime( G.SERVER_TIME.now );

		// The label's own text is the format string and is overwritten with the result, so its
		// placeholders are used up after the first call.
		dateList[((int)pushType)].text = string.Format(dateList[((int)pushType)].text
			, timeStamp.Year
			, timeStamp.Month
			, timeStamp.Day
			);
	}
	///////////////////////////////////////////////////////////////////////////////////////////////
	/// Coroutine
	///////////////////////////////////////////////////////////////////////////////////////////////

	private IEnumerator CloseDelay()
	{
		// The wait is counted from the end of the open tween, not from Init; closeDelay defaults
		// to 3 seconds.
		yield return new WaitForSeconds(closeDelay);
		Close();
	}
}
