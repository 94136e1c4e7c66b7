/*
 * Quality slider: loads UserStorage.Setting.gameQuality and dispatches each change as an event
 * instead of saving it.
 */
using UnityEngine;

public class QualityBar : SettingBar
{
	public override void Init()
	{
		base.Init();
		slider.value = UserStorage.Setting.gameQuality;
        if (null != balloon) balloon.balloonType = 1;
	}

	protected override void OnChangeSliderValue()
	{
		G.DispatchEvent<EUIEvent>(EventCreator.ChangeGameQualityBar(slider.value));
	}
}
