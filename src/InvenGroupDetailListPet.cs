/*
 * Pet detail list: supplies the row prefab path and wraps each inventory entry in pet cell data.
 */
using UnityEngine;

public class InvenGroupDetailListPet : InvenGroupDetailListBase {
	//=========================================================================================================
	//
	//										Main Function
	//
	//=========================================================================================================
	protected override string GetItemPrefabPath(){
		return "Scene/PanelItems/InvenGroupDetailListItemPet";
	}
	
	protected override InvenGroupDetailItemSubBase.DataBase CreateItemSubData(PanelInvenBase.DataBase invenData){
		// Focus starts off here. The base list sets it afterwards through SetFocusData, which
		// marks exactly one entry.
		InvenGroupDetailItemSubPet.Data invenGroupDetailItemSubSolvonorData = new InvenGroupDetailItemSubPet.Data ();

		invenGroupDetailItemSubSolvonorData.invenData = invenData;
		invenGroupDetailItemSubSolvonorData.focus = false;
		
		return invenGroupDetailItemSubSolvonorData;
	}
}
