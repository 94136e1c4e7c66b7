/*
 * Writes elapsed race time to a label through TimeUtil.ConvertLapTime, keeps the latest lap
 * number, and hides the lap widget when Init receives a lap maximum of 0.
 */
using UnityEngine;

// 랩수, 전체시간을 보여준다.

public class WidLapTime : MonoBehaviour {

    public UIWidget widLapNormal;
    public UILabel[] lblLapCurrent;
    public UILabel lblLapMax;
    public UILabel lblElapsedTime;

    private int lap;
    private float elapsed;

    public WidLapTime() {}

    // --------------------------------------------------
    // MonoBehaviour

    private void Awake()
    {
        // The label stays blank until Init writes 00:00:00.
        this.lblElapsedTime.text = string.Empty;
    }

    // --------------------------------------------------
    // Initialize

    // _lapMax : 최대 랩 횟수 ( normal: 3, real time attack: 0 )
    public void Init(int _lapMax) {
        this.lap = 1;
        this.lblElapsedTime.text = "00:00:00";
        // Only a maximum of 0 hides the lap widget, and nothing here shows it again.
        if (_lapMax == 0) {
            NGUITools.SetActive(this.widLapNormal.gameObject, false);
        }
    }

    // --------------------------------------------------
    // Update Lap Count
    
    public void UpdateLapCount(int _lap) {
        this.lap = _lap;
    }

    // --------------------------------------------------
    // Update Time
    
    public void UpdateTime(float _elapsed) {
        // The time is formatted only when it differs from the last value, so repeated calls with
        // the same time build no new string.
        if (_elapsed != this.elapsed) {
            this.elapsed = _elapsed;
            this.lblElapsedTime.text = TimeUtil.ConvertLapTime(this.elapsed);
        }
    }
}
