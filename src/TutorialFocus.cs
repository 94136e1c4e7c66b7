/*
 * When enabled or disabled, dispatches an event carrying focusMark, so focus-position handlers
 * track that mark only while it is active.
 */
using UnityEngine;

public class TutorialFocus : MonoBehaviour
{
	[SerializeField]
	private Transform focusMark;
	[SerializeField]
	private TutorialFocusType focusType = TutorialFocusType.None;
	
	
	
	private void OnEnable()
	{
		G.DispatchEvent<EUIEvent>(EventCreator.EnableTutorialFocus(focusMark, focusType));
	}
	
	
	private void OnDisable()
	{
		G.DispatchEvent<EUIEvent>(EventCreator.DisableTutorialFocus(focusMark));
	}
}
