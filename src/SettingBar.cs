using UnityEngine;

/// <summary>
/// Base for a settings slider with an optional value balloon.
/// </summary>
public abstract class SettingBar : MonoBehaviour
{
	[SerializeField]
	protected UISlider slider;
	[SerializeField]
	protected SliderBalloon balloon;

	protected abstract void OnChangeSliderValue();

	public virtual void Init()
	{
		InitBalloon();
	}

	void Awake()
	{
		// Awake calls balloon.InitSlider with the same null check InitBalloon makes, since the
		// balloon is optional.
		EventDelegate.Set(slider.onChange, OnChangeSliderValue);
		if (null != balloon)
		{
			balloon.InitSlider(slider);
		}
	}
	void InitBalloon()
	{
		if (null != balloon)
		{
			balloon.Init();
		}
	}
}
