/*
 * Drives the event button and its "new" badge. Init decides once whether the event is open and, if
 * so, shows the button and starts a coroutine. Every second the coroutine compares the event cache
 * flag with the last value it applied and toggles the badge on a change. Enabling the object
 * restarts the polling and disabling it stops it. A click opens the events popup without
 * auto-open.
 */
using System.Collections;
using UnityEngine;

public class EventButton : MonoBehaviour
{
	[SerializeField]
	private UIButton btn;

	[SerializeField]
	private GameObject newNotice;

	/// <summary>
	/// Last cache flag that SetNewMsgNum applied to the badge. It starts false, so a true flag is
	/// picked up on the first poll.
	/// </summary>
	private bool hasCache;

	private bool isEventOpen;

	private Coroutine newNoticeChecker;

	public void Init()
	{
		isEventOpen = G.EVENT.isOpened;
		newNotice.SetActive(G.EVENT.hasCache);
		if (isEventOpen)
		{
			btn.gameObject.SetActive(value: true);
			newNoticeChecker = StartCoroutine(CheckNewMessage());
		}
		else
		{
			btn.gameObject.SetActive(value: false);
		}
	}

	private void Awake()
	{
		EventDelegate.Set(btn.onClick, OnClickBtn);
	}

	private void OnEnable()
	{
		// Stops any earlier poller so that two coroutines never run at once after re-enabling.
		if (newNoticeChecker != null)
		{
			StopCoroutine(newNoticeChecker);
		}
		// isEventOpen is only set by Init. On the first enable it is still false, so polling
		// starts from Init instead.
		if (isEventOpen)
		{
			newNoticeChecker = StartCoroutine(CheckNewMessage());
		}
	}

	private void OnDisable()
	{
		if (newNoticeChecker != null)
		{
			StopCoroutine(newNoticeChecker);
			newNoticeChecker = null;
		}
	}

	private IEnumerator CheckNewMessage()
	{
		while (true)
		{
			SetNewMsgNum();
			yield return new WaitForSeconds(1f);
		}
	}

	private void SetNewMsgNum()
	{
		// Writes the badge only when the flag flips, not on every one-second tick.
		if (hasCache != G.EVENT.hasCache)
		{
			hasCache = G.EVENT.hasCache;
			if (hasCache)
			{
				newNotice.SetActive(value: true);
			}
			else
			{
				newNotice.SetActive(value: false);
			}
		}
	}

	private void OnClickBtn()
	{
		(PopupControl.OpenPopup(TYPE_POPUP.events) as PanelEvent).Init(_isAutoOpen: false);
	}
}
