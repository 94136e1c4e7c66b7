/*
 * Pet group row: each select mark is shown when the player's current pet group equals this row's
 * group.
 */
using UnityEngine;

public class InvenGroupListItemPet : InvenGroupListItemBase {
	protected override void SetSelectMark(){
		for (int i = 0; i < selectMarkList.Count; i++) {
			selectMarkList[i].SetActive(G.ME.pet.group == realData.groupID);
		}
	}
}
