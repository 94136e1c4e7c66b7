/*
 * Car detail list: supplies the row prefab path and wraps each inventory entry in car cell data.
 */
using UnityEngine;

public class InvenGroupDetailListSolvonor : InvenGroupDetailListBase {
	//=========================================================================================================
	//
	//										Main Function
	//
	//=========================================================================================================
	protected override string GetItemPrefabPath(){
		return "Scene/PanelItems/InvenGroupDetailListItemSolvonor";
	}
	
	protected override InvenGroupDetailItemSubBase.DataBase CreateItemSubData(PanelInvenBase.DataBase invenData){
		// Focus starts off here. The base list sets it afterwards through SetFocusData, which
		// marks exactly one entry by PID.
		InvenGroupDetailItemSubSolvonor.Data invenGroupDetailItemSubSolvonorData = new InvenGroupDetailItemSubSolvonor.Data ();
		
		invenGroupDetailItemSubSolvonorData.invenData = invenData;
		invenGroupDetailItemSubSolvonorData.focus = false;
		
		return invenGroupDetailItemSubSolvonorData;
	}
}
