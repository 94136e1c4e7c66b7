/*
 * Lobby object button whose new-badge tracks the lucky spin count.
 */
using UnityEngine;

public class LuckySpinObjButton : NoticeObjectButton
{
	protected override SolvonorEventType GetNoticeEventType()
	{
		return SolvonorEventType.CHANGE_LUCKY_SPIN_NUM;
	}
}
