/*
 * Each frame, moves this UI element to where a target Transform appears on screen. The target's
 * position goes through the main camera's viewport into the camera that draws this object's layer.
 * Local x and y are then floored to whole units and z is set to 0.
 */
using UnityEngine;

/// <summary>
/// 跟随轨迹类
/// </summary>
public class UIFollowTransform : MonoBehaviour
{
    [System.NonSerialized]
    public Transform target;

    private Transform compTransform;

    private Camera cam3D;

    private Camera cam2D;

    private void Awake()
    {
        compTransform = transform;
    }

    private void Start()
    {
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

    /// <summary>
    /// OnEnable runs before Start, so the cameras are found here on first enable. The null checks
    /// keep any camera already found, and re-enabling looks up only the missing ones.
    /// </summary>
    private void OnEnable()
    {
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
        // target is not serialized, so code must assign it before the first Update.
        var pos2D = cam3D.WorldToViewportPoint(target.position);

        transform.position = cam2D.ViewportToWorldPoint(pos2D);

        var localpos = compTransform.localPosition;
        localpos.x = Mathf.FloorToInt(localpos.x);
        localpos.y = Mathf.FloorToInt(localpos.y);
        localpos.z = 0f;
        compTransform.localPosition = localpos;
    }
}
