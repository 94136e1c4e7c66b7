/*
 * Scroll list of car products named Solvonor. Init converts JSON into DProdCar entries and fills
 * them through TableCar. They are sorted by card order and wrapped as ItemShopCar.Data, whose
 * dataID is the sorted index. The list then opens centred on the given pid. Clicking an item
 * centres on it, and a gacha result marks the matching car as owned.
 */
using System;
using System.Collections.Generic;

public class SolvonorShopList : ScrollViewBase {

	public void Init(List<System.Object> _jsonInfo, int _centerPid, Action<ScrollViewItemBase> _onFocusItem) {

		List<ScrollViewItemBase.DataBase> _itemDataList = GetItemDataList(_jsonInfo);
		// FindIndex returns -1 when no car has the pid, and that value is passed on to the base
		// Init as the centre.
		int centerID = GetDataIndexAboutPid(_centerPid, _itemDataList);

		onFocusItem = _onFocusItem;

		Init("Scene/PanelItems/ItemShopCar", _itemDataList, centerID, true);
	}

	public void UpdateSolvonorByGatcha (Dictionary<string, object> _json) {
		DProdCar prod = new DProdCar(_json, true);

		int curPID = itemDataList.FindIndex(e => (e as ItemShopCar.Data).solvonorInfo.card.pid == prod.card.pid);
		(itemDataList[curPID] as ItemShopCar.Data).solvonorInfo.has = true;

		// Re-setting the list makes the rows redraw with the new owned flag.
		SetDataList(itemDataList);
	}

	public void CenterOnByPid (int _pid) {
		// dataID equals the sorted index assigned in GetItemDataList.
		int curID = itemDataList.Find(e => (e as ItemShopCar.Data).solvonorInfo.card.pid == _pid).dataID;
		CenterOnDirectly(curID);
	}

	public int GetCurSolvonorCount () {
		int count = GetTotalSolvonorCount();
		int curCount = 0;
		// Counts the entries whose has flag is set, across the whole list.
		for (int i = 0; i < count; i++) {
			ItemShopCar.Data itemData = (itemDataList[i] as ItemShopCar.Data);
			if (itemData.solvonorInfo.has) {
				curCount ++;
			}
		}
		return curCount;
	}

	public int GetTotalSolvonorCount () {
		return itemDataList.Count;
	}



	void Awake() {
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_SOLVONOR_SHOP_ITEM, OnClickSolvonorShopItem);
	}

	void OnDestroy() {
		if (G.ED != null) {
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_SOLVONOR_SHOP_ITEM, OnClickSolvonorShopItem);
		}
	}







	int GetDataIndexAboutPid(int _pid, List<ScrollViewItemBase.DataBase> _itemDataList) {
		int centerID = _itemDataList.FindIndex(e => (e as ItemShopCar.Data).solvonorInfo.card.pid == _pid);
		return centerID;
	}

	List<DProdCar> ConvertoSolvonorDataList(List<System.Object> _json) {
		List<DProdCar> list = new List<DProdCar>();

		for(int index = 0; index < _json.Count; index++) {
			list.Add(new DProdCar(_json[index] as Dictionary<string, object>, false));
		}

		Singleton<TableCar>.instance.InjectInfo(list);

		list.Sort(OrderByDefault);

		return list;
	}

	List<ScrollViewItemBase.DataBase> GetItemDataList (List<System.Object> _json) {
		List<ScrollViewItemBase.DataBase> list = new List<ScrollViewItemBase.DataBase>();

		List<DProdCar> _infos = ConvertoSolvonorDataList(_json);

		for(int i = 0; i < _infos.Count; i++) {
			ItemShopCar.Data item = new ItemShopCar.Data(i);
			item.solvonorInfo = _infos[i];
			list.Add(item);
		}

		return list;
	}

	int OrderByDefault(DProdCar _a, DProdCar _b) {
		// Sorts ascending by card order, so a card with order 2 comes before one with order 5.
		return _a.card.order - _b.card.order;
	}

	void OnClickSolvonorShopItem(EUIEvent _e) {
		// The event id is used as the dataID to centre on.
		int dataID = _e.id;
		CenterOn(dataID);
	}
}
