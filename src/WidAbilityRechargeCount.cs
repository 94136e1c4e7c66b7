/*
 * Displays a count label and a fill gauge: Awake hides it, Init shows it with the given count and
 * an empty fill, and UpdateStatus rewrites each part only when its value differs.
 */
using UnityEngine;

public class WidAbilityRechargeCount : MonoBehaviour {

    public UILabel lblCount;
    public UISprite sprGauge;

    private int count = 0;
    private float progress = 0;

    public WidAbilityRechargeCount() {}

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
        // lblCount is written without a null check, so it must be assigned.
        lblCount.text = count.ToString();
        sprGauge.fillAmount = 0;
    }

    // --------------------------------------------------
    // Status

    public void UpdateStatus(int _count, float _progress) {
        // Count and progress are compared separately, so one can change without redrawing the
        // other.
        if (_count != count) {
            count = _count;
            lblCount.text = count.ToString();
        }

        if (_progress != progress) {
            progress = _progress;
            sprGauge.fillAmount = progress;
        }
    }
}
