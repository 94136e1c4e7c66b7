/*
 * Lobby object button whose new-badge tracks the free event shop item count.
 */
using UnityEngine;

public class EventShopObjButton : NoticeObjectButton
{

	protected override SolvonorEventType GetNoticeEventType()
	{
		return SolvonorEventType.CHANGE_NEW_FREE_EVENT_SHOP_ITEM_NUM;
	}
}
