/*
 * Sets the scene's ambient light and the first Light under the "_GamePlayCore" object. It can do
 * this instantly or through iTween value tweens over 0.8 s.
 */
using UnityEngine;

public class LightControl : SingletonMB<LightControl> {
    public void SetAmbientLightColor(Color _color) {
        RenderSettings.ambientLight   = _color;
    }

    public void SetMainLightColor(Color _color) {
        var _light      = GetMainLight();
        if (_light != null) {
            _light.color    = _color;
        }
    }

    public void SetDefaultLight() {
        SetAmbientLightColor(ColorUtil.GetColor(128f));
        SetMainLightColor(ColorUtil.GetColor(255f));
    }

    /// <summary>
    /// Each tween starts from the current red channel times 255 and eases toward level 128
    /// (ambient) or 255 (main). Red is read as a single grey level.
    /// </summary>
    public void SetDefaultLightByTween() {
        iTween.ValueTo(gameObject, iTween.Hash("name", "AmbientLightTween",
            "from", RenderSettings.ambientLight.r * 255f,
            "to", 128,
            "time", 0.8f,
            "easetype", "easeInExpo",
            "onupdate", "UpdateAmbientLight", "onupdatetarget", gameObject));

        // When "_GamePlayCore" or its Light is absent, only the ambient tween runs.
        var _mainLight       = GetMainLight();
        if (_mainLight != null) {
            iTween.ValueTo(gameObject, iTween.Hash("name", "MainLightTween",
                "from", _mainLight.color.r * 255f,
                "to", 255,
                "time", 0.8f,
                "easetype", "easeInExpo",
                "onupdate", "UpdateMainLight", "onupdatetarget", gameObject));
        }
    }

    private void UpdateAmbientLight(float _curValue) {
        SetAmbientLightColor(ColorUtil.GetColor(_curValue));
    }

    private void UpdateMainLight(float _curValue) {
        SetMainLightColor(ColorUtil.GetColor(_curValue));
    }

    private Light GetMainLight() {
        Light _light         = null;
        // Looked up by name on every call, so the light is found even after scene changes.
        var _gamePlayCoreGO     = GameObject.Find("_GamePlayCore");
        if (_gamePlayCoreGO != null) {
            _light      = _gamePlayCoreGO.GetComponentInChildren<Light>();
        }
        return _light;
    }
}
