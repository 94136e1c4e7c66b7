/*
 * Shows a gauge that is hidden in Awake, shown empty by Init, and filled by UpdateStatus with the
 * given progress, writing only changed values.
 */
using UnityEngine;

public class WidAbilityRechargeTime : MonoBehaviour {

    public UISprite sprGauge;
    
    private float progress = 0;

    public WidAbilityRechargeTime() {}

    // --------------------------------------------------
    // Awake

    private void Awake() {
        NGUITools.SetActive(gameObject, false);
    }

    // --------------------------------------------------
    // Initialize

    public void Init() {
        NGUITools.SetActive(gameObject, true);
        sprGauge.fillAmount = 0;
    }

    // --------------------------------------------------
    // Status

    public void UpdateStatus(float _progress) {
        // An equal value leaves fillAmount untouched.
        if (_progress != progress) {
            progress = _progress;
            sprGauge.fillAmount = progress;
        }
    }
}
