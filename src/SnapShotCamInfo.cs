/*
 * Holds one snapshot camera preset: this object's position and rotation plus field of view and
 * clip planes, which Apply copies onto a given camera.
 */
using UnityEngine;


public class SnapShotCamInfo : MonoBehaviour
{
    // 視野角
    public float fov = 60.0f;

    // 近景クリッピング
    public float near = 0.3f;

    // 遠景クリッピング
    public float far = 30.0f;



    public void Apply ( Camera _cam )
    {
        _cam.fieldOfView = fov;
        _cam.nearClipPlane = near;
        _cam.farClipPlane = far;
        _cam.transform.position = this.transform.position;
        _cam.transform.rotation = this.transform.rotation;
    }

}
