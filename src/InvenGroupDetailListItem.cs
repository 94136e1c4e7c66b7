/*
 * Represents one scroll row of the group detail list, which holds up to three sub cells. SetData
 * hides every cell, then enables and fills one cell per sub data entry, so a short last row leaves
 * its extra cells hidden. The Data helpers search the row's entries by PID or by ownership.
 */
using UnityEngine;
using System.Collections.Generic;

public class InvenGroupDetailListItem : ScrollViewItemBase {
	public new class Data : ScrollViewItemBase.DataBase {
		public Data(int dataID) : base(dataID) {}

		public List<InvenGroupDetailItemSubBase.DataBase> subDataList;

		public bool IsSubData(int pid){
			// Returns true when any entry in this row has the given PID.
			return !(-1 == subDataList.FindIndex (e => e.invenData.GetPID() == pid));
		}

		public InvenGroupDetailItemSubBase.DataBase GetFirstSubData(){
			return subDataList[0];
		}

		public int FindFirstHasPid(){
			// Returns -1 when no entry in this row is owned; the detail list then moves on to the
			// next row.
			int findIndex = subDataList.FindIndex (e => e.invenData.has);

			if (findIndex == -1) {
				return -1;
			}

			return subDataList[findIndex].invenData.GetPID ();
		}
	}
	
	[SerializeField] private List<InvenGroupDetailItemSubBase> subList;

	Data realData;

	public override void SetData(DataBase data){
		base.SetData (data);

		realData = data as Data;

		for(int i = 0; i < subList.Count; i++){
			subList[i].gameObject.SetActive(false);
		}

		// Each sub data entry needs a matching cell, so subDataList must not be longer than
		// subList.
		for(int i = 0; i < realData.subDataList.Count; i++){

			subList[i].gameObject.SetActive(true);
			subList[i].SetData(realData.subDataList[i]);
		}
	}

	public void SetFocus(){
		for (int i = 0; i < subList.Count; i++) {
			subList[i].SetFocus ();
		}
	}

	public void SetNewMark(){
		for (int i = 0; i < subList.Count; i++) {
			subList[i].SetNewMark();
		}
	}
}
