/*
 * Keeps shadow projectors glued to their targets. The static Add methods register a projector once
 * per target, disable it, move it under a lazily created manager object and record its local
 * offset. Each frame, Update places every projector at its target's world position plus that
 * offset. SolvonorProjectorData can swap one entry's projector settings and offset height to fixed
 * giant values and back.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGameShadowManager : MonoBehaviour {

	private static InGameShadowManager instance = null;
	/// <summary>
	/// The first access creates a new GameObject carrying this component, so any call to a static
	/// Add method is enough to bring the manager into existence.
	/// </summary>
	private static InGameShadowManager Instance {
		get {
			if (null == instance) {
				GameObject obj = new GameObject();
				obj.name = "InGameShadowManager";
				instance = obj.AddComponent<InGameShadowManager>();
			}
			return instance;
		}
	}

	private List<ShadowData> shadowDataList = new List<ShadowData>();

	public static void AddSolvonorShadow(Projector _projector, Transform _target) {
		ShadowData shadowData = AddShadow(_projector, _target, "SolvonorShadow");
		if (null != shadowData) {
		}
	}
	public static void AddPetShadow(Projector _projector, Transform _target) {
		AddShadow(_projector, _target, "PetShadow");
	}

	/// <summary>
	/// Returns null and changes nothing when the target already has an entry, so each Transform
	/// gets at most one projector.
	/// </summary>
	private static ShadowData AddShadow(Projector _projector, Transform _target, string _name) {
		if (null != Instance.shadowDataList.Find(e => (e.target == _target))) {
			return null;
		}

		_projector.enabled = false;
		ShadowData shadowData = new ShadowData();
		// The offset is read before reparenting, so it is relative to the projector's old parent;
		// Update later adds it to the target's world position.
		shadowData.relativePos = _projector.transform.localPosition;
		shadowData.projector = _projector;
		shadowData.projector.transform.parent = Instance.transform;
		shadowData.projector.name = _name;
		shadowData.target = _target;
		Instance.shadowDataList.Add(shadowData);
		return shadowData;
	}

	private class ShadowData {
		public Projector projector;
		public Transform target;
		public Vector3 relativePos = Vector3.zero;
	}

	void Awake() {
	}
	void OnDestroy() {
	}

	void Update() {
		for (int iCount = 0; iCount < shadowDataList.Count; ++iCount) {
			// A destroyed target compares equal to null, so its projector simply stops following;
			// entries are only ever added to the list.
			if (null == shadowDataList[iCount].target) {
				continue;
			}
			// For example, a target at (2,0,5) with relativePos (0,3,0) puts the projector at
			// (2,3,5).
			Vector3 newPos = shadowDataList[iCount].target.position + shadowDataList[iCount].relativePos;
			shadowDataList[iCount].projector.transform.position = newPos;
		}
	}
	/// <summary>
	/// Snapshots a shadow's near plane, far plane, field of view and offset height, so that
	/// ChangeIntoGiant can apply fixed values and Restore can put the originals back.
	/// </summary>
	private class SolvonorProjectorData {
		private readonly float NEAR_GIANT = 11.5f;
		private readonly float FAR_GIANT = 13.08f;
		private readonly float FOV_GIANT = 4.72f;
		private readonly float RELATIVE_POS_Y_GIANT = 11.54f;

		private ShadowData shadowData;
		private float nearOrig;
		private float farOrig;
		private float fovOrig;
		private float relativeOrigPosY;

		/// <summary>
		/// Construct this before any ChangeIntoGiant call, or the snapshot captures the giant
		/// values and Restore cannot undo them.
		/// </summary>
		public SolvonorProjectorData(ShadowData _shadowData) {
			this.shadowData = _shadowData;
			this.nearOrig = shadowData.projector.nearClipPlane;
			this.farOrig = shadowData.projector.farClipPlane;
			this.fovOrig = shadowData.projector.fieldOfView;
			this.relativeOrigPosY = shadowData.relativePos.y;
		}
		public void ChangeIntoGiant() {
			shadowData.projector.nearClipPlane = NEAR_GIANT;
			shadowData.projector.farClipPlane = FAR_GIANT;
			shadowData.projector.fieldOfView = FOV_GIANT;
			// ShadowData is a class, so this writes the shared entry's offset and Update moves the
			// projector to the new height on the next frame.
			shadowData.relativePos.y = RELATIVE_POS_Y_GIANT;
		}
		public void Restore() {
			shadowData.projector.nearClipPlane = nearOrig;
			shadowData.projector.farClipPlane = farOrig;
			shadowData.projector.fieldOfView = fovOrig;
			shadowData.relativePos.y = relativeOrigPosY;
		}
	}
}
