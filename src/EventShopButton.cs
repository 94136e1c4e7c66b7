/*
 * Sets up the event shop button. Awake moves the button under a fixed anchor, hides the "new" mark
 * and wires the click that opens the event shop. After Init, each notice about the count of new
 * free shop items recomputes the mark.
 */
using UnityEngine;

public class EventShopButton : MonoBehaviour
{
	[SerializeField]
	private UIButton btn;

	[SerializeField]
	private GameObject newMark;

	[SerializeField]
	private Transform posWithoutFriendSocial;

	public void Init()
	{
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_NEW_FREE_EVENT_SHOP_ITEM_NUM, OnNotice);
	}

	private void Awake()
	{
		// Reparents the button to posWithoutFriendSocial and zeroes its local position, so it sits
		// exactly on that anchor.
		btn.transform.parent = posWithoutFriendSocial;
		btn.transform.localPosition = Vector3.zero;
		newMark.SetActive(value: false);
		EventDelegate.Set(btn.onClick, OnClick_Shop);
	}

	private void OnDestroy()
	{
		if (G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_NEW_FREE_EVENT_SHOP_ITEM_NUM, OnNotice);
		}
	}

	private void OnNotice(EUIEvent _e)
	{
		// Hides the mark first. It comes back only when home is opened and the count is above
		// zero, so a count of 0 or less always clears it.
		newMark.SetActive(value: false);
		if (TG.IsOpenedHome() && 0 < _e.num)
		{
			newMark.SetActive(value: true);
		}
	}

	private void OnClick_Shop()
	{
		PopupControl.OpenPopup_Shop(TYPE_POPUP.eventShop);
	}
}
