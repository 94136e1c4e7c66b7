/*
 * Car detail cell: builds the icon name from the entry's MID through PrefabUtil and loads it from
 * the "image/car" bundle.
 */
using UnityEngine;

public class InvenGroupDetailItemSubSolvonor : InvenGroupDetailItemSubBase {
	public class Data : InvenGroupDetailItemSubBase.DataBase {
	}
	
	//=========================================================================================================
	//
	//										Main Function
	//
	//=========================================================================================================
	protected override string GetTextureName(){
		return PrefabUtil.GetCarImg (data.invenData.GetMID());
	}
	
	protected override string GetAssetBundleName(){
		return "image/car";
	}
}
