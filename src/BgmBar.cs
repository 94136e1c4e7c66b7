/*
 * Binds a settings slider to UserStorage.Setting.bgmVolume: Init loads it and each slider change
 * saves it.
 */
using UnityEngine;

public class BgmBar : SettingBar
{
    public override void Init()
    {
        base.Init();
        slider.value = UserStorage.Setting.bgmVolume;
    }

    protected override void OnChangeSliderValue()
    {
        UserStorage.Setting.bgmVolume = slider.value;
    }
}
