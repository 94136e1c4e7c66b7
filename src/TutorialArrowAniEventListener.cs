/*
 * Forwards animation events from the arrow's animation to the TutorialArrow given by SetArrow,
 * which must be set first.
 */
using UnityEngine;


public class TutorialArrowAniEventListener : AniEventListenerBase
{
	private TutorialArrow arrow;


	public void SetArrow(TutorialArrow _arrow)
	{
		arrow = _arrow;
	}

	private void OnChangeCarAnimation(TYPE_TUTORIAL_CAR_ANIM _type)
	{
		arrow.OnChangeCarAnimation(_type);
	}
	
	private void OnProgress(TYPE_TUTORIAL_ARROW_PROGRESS _type)
	{
		arrow.OnProgress(_type);
	}
}
