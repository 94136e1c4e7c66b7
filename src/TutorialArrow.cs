/*
 * Loops a tutorial hint that shows an arrow, a guide car, or both in alternation. Init spawns the
 * guide car under guideModel, links the child animation-event listener back to this arrow, and
 * hides the object. SetInfo picks the mode and plays the named clip on the arrow's Animation.
 * Animation events return through OnProgress, which toggles the panel's focus effects; the end
 * event calls Repeat, which alternates arrow and guide when both are used and replays after an
 * optional delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TutorialArrow : MonoBehaviour
{
	[System.NonSerialized]
	public Transform compTransform;

	[SerializeField]
	private GameObject arrowModel;
	[SerializeField]
	private GameObject guideModel;

	private PanelTutorialInGameAction panel;

	/// <summary>
	/// First Animation found among children in Awake; it plays the clip named by arrowAnimName.
	/// </summary>
	private Animation arrowAnim;
	private TYPE_TUTORIAL_ARROW_ANIM arrowAnimName;

	private Transform guide;
	private Animation guideAnim;

	private float repeatDelay;
	
	private bool useArrowAnim;
	private bool useGuideAnim;
	/// <summary>
	/// Which model shows next when both the arrow and the guide are enabled.
	/// </summary>
	private STATE_TUTORIAL_ARROW guideState = STATE_TUTORIAL_ARROW.arrow;
	
	
	
	private void Awake()
	{
		compTransform = transform;

		arrowAnim = gameObject.GetComponentInChildren<Animation>();
	}
	
	
	public void Init(PanelTutorialInGameAction _panel)
	{
		this.panel = _panel;

		if(this.guideModel != null)
		{
			// Parented under guideModel, reset to a local origin, and rotated (0, 90, 90).
			this.guide = ResourceAssetService.CreateGameObject(this.guideModel.transform, "GameKit/Tutorial/P_TCar_016").transform;
			this.guide.localPosition = Vector3.zero;
			this.guide.localRotation = Quaternion.Euler(0, 90, 90);
			this.guideAnim = this.guide.Find("model/body").GetComponent<Animation>();
			this.guideAnim.SetSpeed(0.4f);
		}

		// Requires a TutorialArrowAniEventListener in the children, or this throws
		// NullReferenceException.
		GetComponentInChildren<TutorialArrowAniEventListener>().SetArrow(this);

		NGUITools.SetActive(gameObject, false);
	}
	
	
	
	public void SetTransform(Vector3 _pos, Vector3 _rot)
	{
		compTransform.position = _pos;
		compTransform.rotation = _rot.ToQuaternion();
	}
	
	
	public void SetInfo(GameTutorialInfo _info)
	{
		this.arrowAnimName = _info.animName;
		this.repeatDelay = _info.repeatDelay;
		this.useArrowAnim = _info.useArrowAnim;
		this.useGuideAnim = _info.useGuideAnim;
		
		guideState = STATE_TUTORIAL_ARROW.arrow;
		// The guide goes first only when it is the sole mode; with both modes on, the arrow
		// starts.
		if(useArrowAnim == false && useGuideAnim == true)
		{
			guideState = STATE_TUTORIAL_ARROW.guide;
		}
		
		// Hidden when no clip is named or when neither mode is enabled.
		if((arrowAnimName == TYPE_TUTORIAL_ARROW_ANIM.None) || (useArrowAnim == false && useGuideAnim == false))
		{
			NGUITools.SetActive(gameObject, false);
		}
		else
		{
			NGUITools.SetActive(gameObject, true);
			this.arrowAnim.SetSpeed(_info.animSpeed);
			Play();
		}
	}

	
	private void Play()
	{
		if(arrowAnimName == TYPE_TUTORIAL_ARROW_ANIM.None)
			return;
		
		if(useArrowAnim == true && useGuideAnim == true)
		{
			if(guideState == STATE_TUTORIAL_ARROW.arrow)
			{
				ShowArrow();
			}
			else
			{
				ShowGuide();
			}
		}
		else if(useArrowAnim == true)
		{
			ShowArrow();
		}
		else if(useGuideAnim == true)
		{
			ShowGuide();
		}
		
		arrowAnim.Stop();
		// Restarts the clip from its beginning; the clip name is the enum member's name.
		arrowAnim.Play(arrowAnimName.ToString());
	}

	private void ShowArrow()
	{
		NGUITools.SetActive(this.arrowModel, true);

		if(this.guideModel != null)
		{
			NGUITools.SetActive(this.guideModel, false);
			this.guideAnim.Stop();
		}
	}
	
	private void ShowGuide()
	{
		NGUITools.SetActive(this.arrowModel, false);

		if(this.guideModel != null)
		{
			NGUITools.SetActive(this.guideModel, true);
			this.guideAnim.Play("Run");
		}
	}
	
	private void ToggleGuideState()
	{
		guideState = (guideState == STATE_TUTORIAL_ARROW.arrow ? STATE_TUTORIAL_ARROW.guide : STATE_TUTORIAL_ARROW.arrow);
	}
	
	private void Repeat()
	{
		if(useArrowAnim == true && useGuideAnim == true)
			ToggleGuideState();
		
		// With a delay, the animated object stays hidden while waiting; for example, a 1.5
		// repeatDelay leaves it invisible for 1.5 seconds before Play runs again.
		if(repeatDelay > 0.0f)
		{
			NGUITools.SetActive(arrowAnim.gameObject, false);
			StartCoroutine(Repeat_());
		}
		else
		{
			Play();
		}
	}
	
	private IEnumerator Repeat_()
	{
		yield return new WaitForSeconds(repeatDelay);
		NGUITools.SetActive(arrowAnim.gameObject, true);
		Play();
	}


	public void OnChangeCarAnimation(TYPE_TUTORIAL_CAR_ANIM _type)
	{
		// Car animation events are ignored while the arrow is the visible model.
		if(guideState == STATE_TUTORIAL_ARROW.arrow)
			return;

		if(this.guideModel != null)
		{
			this.guideAnim.CrossFade(_type.ToString());
		}
	}
	
	
	public void OnProgress(TYPE_TUTORIAL_ARROW_PROGRESS _type)
	{
		switch(_type)
		{
			case TYPE_TUTORIAL_ARROW_PROGRESS.touch:
				panel.ShowPointerEffect();
				panel.ShowFocusEffect();
				break;

			case TYPE_TUTORIAL_ARROW_PROGRESS.touch2:
				panel.ShowPointerEffect();
				panel.ShowFocusEffect2();
				break;
				
			// The end event hides the focus effect and starts the next loop.
			case TYPE_TUTORIAL_ARROW_PROGRESS.end:
				panel.HideFocusEffect();
				Repeat();
				break;

			case TYPE_TUTORIAL_ARROW_PROGRESS.touchShow:
				panel.ShowFocusEffect();
				break;

			case TYPE_TUTORIAL_ARROW_PROGRESS.endShow:
				panel.HideFocusEffect();
				break;
		}
	}
}
