/*
 * Shows a value balloon over a slider while the slider moves. Each change updates the label and
 * makes the balloon opaque. It then schedules a fade-out tween HIDE_DELAY seconds later and
 * restarts that timer on every change. InitSlider subscribes to the slider, and Init sets the
 * label and hides the balloon instantly.
 */
using System.Collections;
using UnityEngine;

public class SliderBalloon : MonoBehaviour
{
    [SerializeField] TweenAlpha tweenAlpha;
	[SerializeField] UISprite balloon;
	[SerializeField] UILabel lblValue;

	readonly float HIDE_DELAY = 0.2f;

    UISlider slider;
	Coroutine hideCoroutine;
    /// <summary>
    /// The first onChange after InitSlider is skipped, so the balloon keeps the zero alpha that
    /// HideDirectly set.
    /// </summary>
    bool firstChangeValueEvent = true;

    public int balloonType;	// 0 : Percentage, 1: Graphics

	public void Init()
	{
		SetLabel();
		InitTweenAlpha();
		HideDirectly();
	}

	public void InitSlider(UISlider _slider)
	{
		slider = _slider;
		EventDelegate.Add(slider.onChange, OnChangeSliderValue);
	}

	void Show()
	{
		// Cancelling the pending hide keeps the balloon fully visible while changes keep coming;
		// it fades 0.2 seconds after the last change.
		if (null != hideCoroutine)
		{
			StopCoroutine(hideCoroutine);
		}
		
		StopHide();

		balloon.color = new Color(balloon.color.r, balloon.color.g, balloon.color.b, 1f);

		hideCoroutine = StartCoroutine(HideAfterDelay(HIDE_DELAY));
	}
	void StopHide()
	{
		tweenAlpha.enabled = false;
	}
	void Hide()
	{
		tweenAlpha.enabled = true;

		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
	}
	void HideDirectly()
	{
		balloon.color = new Color(balloon.color.r, balloon.color.g, balloon.color.b, 0f);
	}

	IEnumerator HideAfterDelay(float _delay)
	{
		yield return new WaitForSeconds(_delay);
		Hide();
	}

	void InitTweenAlpha()
	{
		StopHide();
	}

	void SetLabel()
	{
        if (balloonType == 0)
        {
            lblValue.text = string.Format("{0}%", GetSliderValue());
        }
        else if (balloonType == 1)
        {
            // This is integer division: slider 0.5 gives 50, which gives level 1 and "@AD_0430";
            // slider 0.99 gives 99, which gives level 3.
            int level = Mathf.FloorToInt(GetSliderValue() / 33);
            if (level == 0)
                lblValue.text = Localization2.Get("@AD_0431");
            else if (level == 1)
                lblValue.text = Localization2.Get("@AD_0430");
            else if (level == 2)
                lblValue.text = Localization2.Get("@AD_0429");
            else if (level == 3)
                lblValue.text = Localization2.Get("@AD_0428");
            else
                lblValue.text = "BEST";
        }
    }

	int GetSliderValue()
	{
		return Mathf.FloorToInt(slider.value * 100);
	}

	void OnChangeSliderValue()
	{
        if (firstChangeValueEvent)
        {
            firstChangeValueEvent = false;
            return;
        }

		SetLabel();

		Show();
	}
}
