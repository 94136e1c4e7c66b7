/*
 * Each frame, places this UI element where a fixed world point appears on screen. It projects
 * through the main camera, maps back out through the camera that renders this object's layer, and
 * snaps local x and y down to whole units.
 */
using UnityEngine;

/// <summary>
/// 跟随轨迹类
/// </summary>
public class UIFollowPos : MonoBehaviour
{
    [System.NonSerialized]
    public Vector3 target;

    private Transform compTransform;
    private Camera cam3D;

    private Camera cam2D;

    private void Awake()
    {
        compTransform = transform;

        if (cam3D == null)
        {
            cam3D = Camera.main;
        }

        if (cam2D == null)
        {
            var layer = gameObject.layer;
            cam2D = NGUITools.FindCameraForLayer(layer);
        }
    }

    // Update is called once per frame
    private void Update()
    {
        var pos2D = cam3D.WorldToViewportPoint(target);

        transform.position = cam2D.ViewportToWorldPoint(pos2D);

        var localpos = compTransform.localPosition;
        // FloorToInt rounds down, so 12.7 becomes 12 and -3.2 becomes -4.
        localpos.x = Mathf.FloorToInt(localpos.x);
        localpos.y = Mathf.FloorToInt(localpos.y);
        localpos.z = 0f;
        compTransform.localPosition = localpos;
    }
}
