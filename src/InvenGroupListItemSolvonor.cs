/*
 * Car group row: after the base SetData, fills the name labels from the car table's collection
 * name. Each select mark is shown when the player's current car group equals this row's group.
 */
using UnityEngine;
using System.Collections.Generic;

public class InvenGroupListItemSolvonor : InvenGroupListItemBase {
	[SerializeField] private List<UILabel> lblNameList;
	
	//=========================================================================================================
	//
	//										Main Core Function
	//
	//=========================================================================================================
	public override void SetData(ScrollViewItemBase.DataBase _data) {
		// The base call runs first so that realData is set before SetName reads it.
		base.SetData(_data);
		
		SetName ();
	}

	protected override void SetSelectMark(){
		for (int i = 0; i < selectMarkList.Count; i++) {
			selectMarkList[i].SetActive(G.ME.car.group == realData.groupID);
		}
	}


	//=========================================================================================================
	//
	//										Private Function
	//
	//=========================================================================================================
	string GetName(int _groupID){
		// The name is looked up in the car table on every call, using the group id as the
		// collection key.
		return Singleton<TableCar>.instance.GetCollection (_groupID).name;
	}

	void SetName(){
		for (int i = 0; i < lblNameList.Count; i++) {
			// Every label gets the same name, which is looked up once per label.
			lblNameList[i].text = GetName(realData.groupID);
		}
	}
}
