/*
 * Shows a car model by id, using the panel variant of the car prefab path.
 */
using UnityEngine;

public class Character3DView : Base3DView {

	protected override string GetModelPath(int _mid) {
		return PrefabUtil.GetCarModel(_mid, TYPE_CP_MODEL.panel);
	}
}
