/*
 * Shows a smoothed frames-per-second value on a label, or disables itself when the user setting
 * turns the display off.
 */
using UnityEngine;

public class FpsCounter : MonoBehaviour {
    [SerializeField]
    private UILabel lblFps;

    private float deltaTime      = 0.0f;

    private void Awake() {
        // Deactivating the object in Awake stops Update from running at all.
        if (UserStorage.Setting.fps == false) {
            gameObject.SetActive(false);
            return;
        }
    }

    private void Update() {
        // Exponential average weighting each new frame by 0.1, e.g. 0.020 with a 0.030 frame
        // becomes 0.021. Starting from 0, the first frames read about ten times too high.
        deltaTime           += (Time.deltaTime - deltaTime) * 0.1f;
        var _intFps         = Mathf.FloorToInt(1f / deltaTime);
        // Uses a prebuilt string from the table when one exists, and formats the number only
        // otherwise.
        if (Constants.INT_STRING.ContainsKey(_intFps)) {
            lblFps.text     = Constants.INT_STRING[_intFps];    
        } else {
            lblFps.text     = _intFps.ToString();
        }
    }
}
