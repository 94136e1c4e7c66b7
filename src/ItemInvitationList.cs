/*
 * One scroll row with up to CREATE_AMOUNT friend slots; SetData hides every slot, then shows and
 * fills one per entry in subDataList, so a short last row leaves its extra slots hidden.
 */
using System.Collections.Generic;

using UnityEngine;
public class ItemInvitationList : ScrollViewItemBase {
	public const int CREATE_AMOUNT = 2;
	public class Data : ScrollViewItemBase.DataBase {
		public List<ItemInvitationListSub.Data> subDataList;
		public Data(int _dataID) : base(_dataID) {

		}
	}

	[SerializeField]
	private List<ItemInvitationListSub> subList;
	private Data realData;

	public override void SetData(DataBase _data) {
		base.SetData(_data);
		this.realData = _data as Data;

		for(int i = 0; i < subList.Count; i++) {
			subList[i].gameObject.SetActive(false);
		}

		for(int i = 0; i < realData.subDataList.Count; i++) {
			subList[i].gameObject.SetActive(true);
			subList[i].SetData(realData.subDataList[i]);
		}
	}
}
