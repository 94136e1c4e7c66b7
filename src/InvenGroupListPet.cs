/*
 * Builds the pet group list data, with one Data per pet collection id, in table order. Each
 * entry's level counts the units found in the purchased pet list, maxLevel is the unit count, and
 * hasNew is true when any unit has a new-pet key in UserStorage.
 */
using UnityEngine;
using System.Collections.Generic;

public class InvenGroupListPet : InvenGroupListBase {
	//=========================================================================================================
	//
	//										Main Function
	//
	//=========================================================================================================
	protected override List<ScrollViewItemBase.DataBase> GetItemDataList(int _selectedGID){
		List<ScrollViewItemBase.DataBase> dataList = new List<ScrollViewItemBase.DataBase>();
		
		// 로컬 그룹 ID의 'dataid'는 index.
		List<int> groupIDs = Singleton<TablePet>.instance.GetCollectionIds();
		for (int i = 0; i < groupIDs.Count; i++) {
			// dataID is the loop index, so the third group gets 2 and its dataID equals its
			// position in the list.
			InvenGroupListItemBase.Data itemData = new InvenGroupListItemBase.Data(i);
			
			int gid = groupIDs[i];
			
			itemData.groupID = gid;
			itemData.level = Getlevel(gid);
			itemData.maxLevel = GetMaxLevel(gid);
			// Only the group matching _selectedGID is Selected; every other group is NoSelected,
			// so None never reaches SetState.
			itemData.state = _selectedGID == itemData.groupID ? InvenGroupListItemBase.State.Selected : InvenGroupListItemBase.State.NoSelected;
			itemData.hasNew = HasNewPet(itemData.groupID);
			
			dataList.Add(itemData);
		}
		
		return dataList;
	}
	
	protected override string GetItemPrefabPath(){
		return "Scene/PanelItems/InvenGroupListItemPet";
	}
	
	protected override RowCollection GetCollectionData(int _gid){
		return Singleton<TablePet>.instance.GetCollection (_gid);
	}

	bool HasNewPet(int _gid) {
		int[] units = Singleton<TablePet>.instance.GetCollection (_gid).units;
		
		for (int i = 0; i < units.Length; i++) {
			// Returns on the first unit that has a stored key, so the remaining units are not
			// checked.
			if(UserStorage.HasKey_NewPets(units[i])){
				return true;
			}
		}
		
		return false;
	}

	protected override bool Has(int _pid){
		// True when any purchased pet has this pid.
		return !(-1 == G.ME.purchasedPetList.FindIndex (e => e.pid == _pid));
	}
}
