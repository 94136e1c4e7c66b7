using UnityEngine;

/// <summary>
/// Loads the car collection image for a group id into tex, from the "image/car" bundle.
/// </summary>
public class InvenGroupIconSolvonor : InvenGroupIconBase {
	public override void Set(int _gid){
		ResourceAssetService.SetTexture(tex, PrefabUtil.GetCollectionCarImg(_gid), "image/car");
	}
}
