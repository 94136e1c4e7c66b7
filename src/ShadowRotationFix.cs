/*
 * Resets this object's world rotation to one fixed quaternion every frame.
 */
using UnityEngine;

public class ShadowRotationFix : MonoBehaviour {
	private Transform tf;
	private Quaternion q = new Quaternion(0.7f, 0, 0, 0.7f);
	
	void Awake() {
		tf = this.transform;	
	}
	
	void Update() {
		tf.rotation = q;
	}
}
