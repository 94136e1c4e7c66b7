/*
 * Lobby object button whose new-badge tracks the new-achievement count event.
 */
using UnityEngine;

public class AchievementObjButton : NoticeObjectButton {

	protected override SolvonorEventType GetNoticeEventType()
	{
		return SolvonorEventType.CHANGE_NEW_ACHIEVEMENT_NUM;
	}
}
