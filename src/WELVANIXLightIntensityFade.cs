/*
 * Fades a light's intensity from its starting value toward finalIntensity over duration seconds,
 * then applies the end action. An optional delay comes first, during which the light is switched
 * off. Time comes from the shared pause-aware delta, so the fade halts during pauses.
 */
using UnityEngine;

public class WELVANIXLightIntensityFade : MonoBehaviour {
    public TYPE_WELVANIX_END_ACTION endAction;
    public float delay;
    public float finalIntensity;
    public float duration = 1f;

    private Light compLight;
    /// <summary>
    /// Captured once in Awake, so every re-enable fades from the original intensity.
    /// </summary>
    private float baseIntensity;

    private bool started;
    private float elapsed;

    private void Awake() {
        compLight = gameObject.GetComponent<Light>();
        baseIntensity = compLight.intensity;
    }

    private void OnEnable() {
        if (delay > 0f)
            compLight.enabled = false;

        elapsed = 0f;
        started = true;
    }

    private void Update() {
        if (started == false)
            return;

        if (compLight.enabled == false) {
            elapsed += WELVANIXDeltaTimer.deltaTime;
            if (elapsed >= delay) {
                // The overshoot carries into the fade: a delay of 0.5 reached at 0.6 starts the
                // fade at 0.1.
                elapsed -= delay;
                compLight.enabled = true;
            }

            return;
        }

        if (elapsed / duration < 1f) {
            compLight.intensity = Mathf.Lerp(baseIntensity, finalIntensity, elapsed / duration);
            elapsed += WELVANIXDeltaTimer.deltaTime;
        }
        else {
            started = false;
            switch (endAction) {
                case TYPE_WELVANIX_END_ACTION.deactivate:
                    gameObject.SetActive(false);
                    break;
                case TYPE_WELVANIX_END_ACTION.destroy:
                    Destroy(gameObject);
                    break;
            }
        }
    }
}
