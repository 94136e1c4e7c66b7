/*
 * Shows a count label and a gauge sprite. The widget is hidden in Awake and shown by Init with an
 * empty fill; after that, count and progress are each written to the UI only when they change.
 */
using UnityEngine;

public class WidAbilityRecharge : MonoBehaviour {

    public UILabel lblCount;
    public UISprite sprGauge;

    protected int count = 0;
    protected float progress = 0;

    public WidAbilityRecharge() {}

    // --------------------------------------------------
    // Awake

    private void Awake() {
        NGUITools.SetActive(gameObject, false);
    }

    // --------------------------------------------------
    // Initialize

    public void Init(int _count) {
        NGUITools.SetActive(gameObject, true);
        count = _count;
        // lblCount is optional: without it, Init leaves the label alone and UpdateCount returns at
        // once.
        if (lblCount != null) {
            lblCount.text = count.ToString();
        }
        sprGauge.fillAmount = 0;
    }

    // --------------------------------------------------
    // Update

    public void UpdateCount(int _count) {
        if (lblCount == null) { return; }
        if (_count != count) {
            count = _count;
            lblCount.text = count.ToString();
        }
    }

    public void UpdateProgress(float _progress) {
        if (_progress != progress) {
            progress = _progress;
            // Progress goes straight to fillAmount, so 0.5 draws half the gauge.
            sprGauge.fillAmount = progress;
        }
    }
}
