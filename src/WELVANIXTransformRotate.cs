/*
 * Rotates the transform each frame by rotation times WELVANIXDeltaTimer.deltaTime in the chosen
 * space, starting once the component is enabled.
 */
using UnityEngine;


public class WELVANIXTransformRotate : MonoBehaviour
{
    bool started;

    void OnEnable()
    {
        started = true;
    }

    public Vector3 rotation;
    public Space space = Space.Self;

    void Update()
    {
        if (!started)
        {
            return;
        }

        transform.Rotate(rotation * WELVANIXDeltaTimer.deltaTime, space);
    }
}
