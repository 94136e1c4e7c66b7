/*
 * At start, sets orthographicSize from the screen's height-to-width ratio times the average of
 * fov1609/ratio1609 and fov0403/ratio0403, clamped between the two.
 */
using UnityEngine;

/// <summary>
/// 缩放摄像机场景大小,在水平方向
/// </summary>
public class ZoomOrthoCameraToScreenRatio : MonoBehaviour
{
    [SerializeField]
    private Camera cam = null;
    private float ratioFactor;

    [SerializeField]
    private float fov1609 = 26;
    [SerializeField]
    private float fov0403 = 34;
    private float ratio1609 = 0.5625f;
    private float ratio0403 = 0.75f;

    // Use this for initialization
    void Start ()
    {
        var tagFov = 0f;

        ratioFactor = (fov1609 / ratio1609 + fov0403 / ratio0403) / 2;

        // A 768 by 1024 height-to-width gives about 45.78 × 0.75 ≈ 34.33, clamped to 34.
        tagFov = ratioFactor * Screen.height / Screen.width;

        cam.orthographicSize = Mathf.Clamp(tagFov, fov1609, fov0403);
	}	
}
