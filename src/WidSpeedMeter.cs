/*
 * Shows a speed bar and a numeric readout, refreshing both whenever either input changes.
 */
using UnityEngine;

public class WidSpeedMeter : MonoBehaviour {
    
    public UILabel lblSpeed;
    public UIProgressBar barSpeed;

    private float speed;
    private float speedP;
    
    public WidSpeedMeter() {}

    // --------------------------------------------------
    // MonoBehaviour

    private void Awake() {
        this.barSpeed.value = 0;
        this.lblSpeed.text = "0";
    }

    // Update
    
    public void UpdateSpeed(float _speedP, float _speed) {
        if (_speedP != this.speedP || _speed != this.speed) {
            this.speedP = _speedP;
            this.speed = _speed;
            this.barSpeed.value = this.speedP;
            // The label is ConvertUtil.ConvertSpeedM2H of _speed, rounded to the nearest integer
            // with group separators, while the bar takes _speedP unchanged.
            this.lblSpeed.text = Mathf.RoundToInt(ConvertUtil.ConvertSpeedM2H(this.speed)).ToString("N0");
        }
    }
}
