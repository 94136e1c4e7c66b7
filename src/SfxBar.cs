/*
 * Binds a settings slider to UserStorage.Setting.sfxVolume: Init loads it and each change saves
 * it.
 */
using UnityEngine;

public class SfxBar : SettingBar
{
	public override void Init()
	{
		base.Init();
		slider.value = UserStorage.Setting.sfxVolume;
	}

	protected override void OnChangeSliderValue()
	{
		UserStorage.Setting.sfxVolume = slider.value;
	}
}
