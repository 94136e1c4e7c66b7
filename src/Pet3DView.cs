/*
 * Shows a pet model by id, using the panel variant of the pet prefab path.
 */
using UnityEngine;

public class Pet3DView : Base3DView {

	protected override string GetModelPath(int _mid) {
		return PrefabUtil.GetPetModel(_mid, TYPE_CP_MODEL.panel);
	}
}
