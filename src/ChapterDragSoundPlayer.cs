/*
 * Replaces the base sound dispatch with an event announcing a change of chapter focus.
 */
using UnityEngine;

public class ChapterDragSoundPlayer : UIHitSoundPlayer
{
	protected override void DispatchSoundEvent()
	{
		G.DispatchEvent<EUIEvent>(EventCreator.ChangeChapterFocus());
	}
}
