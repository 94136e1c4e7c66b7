/*
 * Shows a fill gauge that stays hidden until Init activates it at 0; after that, UpdateStatus
 * writes each new progress value straight to the sprite's fillAmount.
 */
using UnityEngine;

public class WidAbilityRechargeComboCount : MonoBehaviour {
    
    public UISprite sprGauge;
    
    private float progress = 0;

    public WidAbilityRechargeComboCount() {}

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
    // Update

    public void UpdateStatus(float _progress) {
        // Exact float comparison, so only a changed value is written.
        if (_progress != progress) {
            progress = _progress;
            sprGauge.fillAmount = progress;
        }
    }
}
