// Stand-in for Fast Shadow Receiver: ShadowReceiver and ShadowProjector components (no rendering).
using UnityEngine;

public class ShadowReceiver : MonoBehaviour {
	void Awake() { OnInit(); }

	protected virtual void OnInit() { }
}

public class ShadowProjector : MonoBehaviour {
	public void SetEnable() { enabled = true; }

	public void SetDisable() { enabled = false; }

	// The model is the renderers under the projector's object.
	public bool IsModelVisible() {
		foreach (var r in GetComponentsInChildren<Renderer>()) if (r.isVisible) return true;
		return false;
	}
}
