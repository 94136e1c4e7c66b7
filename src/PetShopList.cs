/*
 * Pet shop scroll list. Init turns raw JSON into DProdPet entries, fills them from TablePet, sorts
 * them by card order and wraps each in an item whose dataID is its sorted index, then centres on
 * the pet with the given pid. Click events from items carry that index and centre the list on it.
 * UpdatePetByGatcha marks the matching pet as owned and reapplies the data list so the item
 * redraws.
 */
using System;
using System.Collections.Generic;
using DataBase = ScrollViewItemBase.DataBase;

/// <summary>
/// PetShopList View
/// </summary>
public class PetShopList : ScrollViewBase
{
	#region Init

	public void Init(List<object> _jsonInfo, int _centerPid, Action<ScrollViewItemBase> _onFocusItem)
	{
		var itemDataList = GetItemDataList(_jsonInfo);
		// dataID equals the list index here, so the index found by pid serves as the centre id.
		var centerDataID = GetDataIndexAboutPid(_centerPid, itemDataList);

		onFocusItem = _onFocusItem;

		Init("Scene/PanelItems/ItemShopPet", itemDataList, centerDataID, _itemScaleAct: true);
	}

	#endregion

	#region Update

	public void UpdatePetByGatcha(Dictionary<string, object> _json)
	{
		DProdPet petProduct = new DProdPet(_json, true);
		// Only the parsed entry's pid is used; the matching stored entry is the one updated.
		int dataIndex = itemDataList.FindIndex(e => (e as ItemShopPet.Data).petInfo.card.pid == petProduct.card.pid);
		(itemDataList[dataIndex] as ItemShopPet.Data).petInfo.has = true;
		// Reapplying the list runs the item's SetModel again, which rebuilds a grey model in
		// colour once has is true.
		SetDataList(itemDataList);
	}

	public void CenterOnByPid(int _pid)
	{
		var dataID = itemDataList.Find(e => (e as ItemShopPet.Data).petInfo.card.pid == _pid).dataID;
		CenterOnDirectly(dataID);
	}

	#endregion

	#region Get

	/// <summary>
	/// 拥有的 pet 数量
	/// </summary>
	public int GetCurPetCount()
	{
        var totalPetCount = GetTotalPetCount();
		var curPetCount = 0;
		// Counts owned entries across the whole list.
		for (int i = 0; i < totalPetCount; ++i)
		{
            var petItemData = itemDataList[i] as ItemShopPet.Data;
			if (petItemData.petInfo.has)
			{
				curPetCount++;
			}
		}
		return curPetCount;
	}

	/// <summary>
	/// 总共的 pet 数量
	/// </summary>
	public int GetTotalPetCount()
	{
		return itemDataList.Count;
	}

	#endregion

	#region MonoBehaviour

	void Awake()
	{
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_PET_SHOP_ITEM, OnClickPetShopItem);
	}

	void OnDestroy()
	{
		if (G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_PET_SHOP_ITEM, OnClickPetShopItem);
		}
	}

	#endregion

	#region DataOperation

	int GetDataIndexAboutPid(int _pid, List<DataBase> _itemDataList)
	{
		return _itemDataList.FindIndex(e => (e as ItemShopPet.Data).petInfo.card.pid == _pid);
	}

	List<DProdPet> ConvertoPetDataList(List<object> _json)
	{
		var petList = new List<DProdPet>();
		for (int i = 0; i < _json.Count; ++i)
		{
			petList.Add(new DProdPet(_json[i] as Dictionary<string, object>));
		}
		Singleton<TablePet>.instance.InjectInfo(petList);
		petList.Sort(OrderByDefault);
		return petList;
	}

	List<DataBase> GetItemDataList(List<object> _json)
	{
		var itemDataList = new List<DataBase>();

		var petList = ConvertoPetDataList(_json);

		for (int i = 0; i < petList.Count; ++i)
		{
			// The index after sorting becomes the dataID, tying dataID to list position.
			ItemShopPet.Data petData = new ItemShopPet.Data(i);
			petData.petInfo = petList[i];
			itemDataList.Add(petData);
		}

		return itemDataList;
	}

	#endregion

	#region PetOrdering

	int OrderByDefault(DProdPet _a, DProdPet _b)
	{
		// Ascending by card order, e.g. 3 minus 7 is -4, so the pet with order 3 comes first.
		return _a.card.order - _b.card.order;
	}

	#endregion

	#region EventDispatcher

	void OnClickPetShopItem(EUIEvent _e)
	{
		// Items send their dataID, which is the list index.
		var dataIndex = _e.id;
		CenterOn(dataIndex);
	}

	#endregion
}
