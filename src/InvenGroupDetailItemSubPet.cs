/*
 * Pet detail cell: builds the icon name from the pet's MID through PrefabUtil and loads it from
 * the "image/pet" bundle.
 */
using UnityEngine;

public class InvenGroupDetailItemSubPet : InvenGroupDetailItemSubBase {
	public class Data : InvenGroupDetailItemSubBase.DataBase {
	}
	
	//=========================================================================================================
	//
	//										Main Function
	//
	//=========================================================================================================
	protected override string GetTextureName(){
		return PrefabUtil.GetPetImg(data.invenData.GetMID());
	}
	
	protected override string GetAssetBundleName(){
		return "image/pet";
	}
}
