using UnityEngine;

/// <summary>
/// Loads the pet collection image for a group id into tex, from the "image/pet" bundle.
/// </summary>
public class InvenGroupIconPet : InvenGroupIconBase {
	public override void Set(int _gid){
		ResourceAssetService.SetTexture(tex, PrefabUtil.GetCollectionPetImg(_gid), "image/pet");
	}
}
