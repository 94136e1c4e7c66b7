using UnityEngine;

public class CFX_AutoRotate : MonoBehaviour
{
    public Vector3 rotation;
    public Space space = Space.Self;

    // Update is called once per frame
    void Update()
    {
        // Rotation is in degrees per second on each axis, scaled by frame time and applied in the
        // chosen space.
        transform.Rotate(rotation * Time.deltaTime, space);    
    
    }
}
