/*
 * Lobby object button whose new-badge tracks the race challenge count.
 */
using UnityEngine;

public class Race2ObjButton : NoticeObjectButton
{
	protected override SolvonorEventType GetNoticeEventType()
	{
		return SolvonorEventType.CHANGE_RACE_CHALLENGE_NUM;
	}
}
