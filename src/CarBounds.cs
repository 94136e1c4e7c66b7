/*
 * Caches a car's dimensions from its body BoxCollider's world bounds, with halves precomputed, and
 * exposes the front and back guide positions. Sizes are read once in the constructor, so later
 * scaling or rotation of the body is not reflected.
 */
using UnityEngine;

public class CarBounds {
	public Transform headTransform;
	public Transform tailTransform;
	public BoxCollider bodyCollider;

	public float width;
	public float length;
	public float height;
	public float halfWidth;
	public float halfLength;
	public float halfHeight;


	public CarBounds(Transform _car, Transform _body) {
		// The car must have children named GUIDE_F and GUIDE_B; Find returns null otherwise.
		headTransform = _car.Find ("GUIDE_F").GetComponent<Transform> ();
		tailTransform = _car.Find ("GUIDE_B").GetComponent<Transform> ();
		bodyCollider = _body.GetComponent<BoxCollider>();

		width = bodyCollider.bounds.size.x;
		halfWidth = width * 0.5f;

		length = bodyCollider.bounds.size.z;
		halfLength = length * 0.5f;

		height = bodyCollider.bounds.size.y;
		halfHeight = height * 0.5f;
	}


	public Vector3 head {
		get { return headTransform.position; }
	}
	public Vector3 tail {
		get { return tailTransform.position; }
	}
	public float centerY {
		// This is the collider's local-space center, unlike the world-space sizes above.
		get { return this.bodyCollider.center.y; }
	}
}
