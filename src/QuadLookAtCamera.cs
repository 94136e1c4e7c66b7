/*
 * Turns the object toward a camera, either once in Start or every frame. Start also mirrors it
 * once along its local z axis.
 */
using UnityEngine;

public class QuadLookAtCamera : MonoBehaviour {
    [SerializeField]
    private Camera lookAtCamera;

    [SerializeField]
    private bool lookOnlyOnAwake;

    private void Start() {
        // The fallback happens in Start, so a camera assigned later in the editor still takes
        // precedence.
        if (!lookAtCamera) {
            // if no camera referenced, grab the main camera
            lookAtCamera = Camera.main;
        }

        if (lookOnlyOnAwake) {
            LookAtCamera();
        }
        // LookAt points local +z at the camera. Negating the z scale mirrors the object so the
        // other side of the quad faces the camera. The flip happens only once because Start runs
        // once.
        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z * -1f);
    }

    private void Update() {
        if (!lookOnlyOnAwake) {
            LookAtCamera();
        }
    }

    private void LookAtCamera() {
        transform.LookAt(lookAtCamera.transform);
    }
}
