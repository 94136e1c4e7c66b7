/*
 * At start, sets the camera's field of view from the screen's height-to-width ratio. The ratio is
 * scaled by a constant averaged from two presets and clamped between them.
 */
using UnityEngine;

/// <summary>
/// 缩放摄像机场景大小,在水平方向
/// </summary>
public class ZoomCameraToScreenRatio : MonoBehaviour
{
    [SerializeField]
    private Camera cam = null;
    private float ratioFactor;

    [SerializeField]
    private float fov1609 = 26;
    [SerializeField]
    private float fov0403 = 34;
    private float ratio1609= 0.5625f;
    private float ratio0403 = 0.75f;
    // Use this for initialization
    private void Start()
    {
        var tagFov = 0f;

        ratioFactor = (fov1609 / ratio1609 + fov0403 / ratio0403) / 2;

        // Multiplying first keeps the division in float; 1080 over 1920 gives about 25.75, clamped
        // to 26.
        tagFov = ratioFactor * Screen.height / Screen.width;

        cam.fieldOfView = Mathf.Clamp(tagFov, fov1609, fov0403);
    }
}
