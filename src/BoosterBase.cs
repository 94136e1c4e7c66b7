/*
 * Manages a row of booster slots whose selections are saved as an int array and may cost coin or
 * cube. Init binds each slot to its booster data and calls Check, which re-applies saved
 * selections by spending a free count or charging the price, then saves. Player clicks reach
 * OnClick_Boost through the slots, and each change is saved. Clear undoes selections, returns paid
 * prices, and runs on destroy. Subclasses pick the saved array through GetSaveData and Save.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BoosterBase : MonoBehaviour
{
	[SerializeField] private List<ItemShopBoost> boostItems;

	public void Init()
	{
		// Slot i gets the i-th type, so the serialized list needs at least three entries in this
		// order.
		TYPE_REWARD[] types = new TYPE_REWARD[]
		{
			TYPE_REWARD.booster1,
			TYPE_REWARD.booster2,
			TYPE_REWARD.booster3
		};

		for (int i = 0; i < 3; i++)
		{
			var boostInfo = new DProdItemBoost(types[i]);
			boostItems[i].Init(gameObject, boostInfo);
		}

		Check();
	}

	public void Refresh()
	{
		Clear();

		Check();
	}

	public void Clear()
	{
		for (int i = 0; i < boostItems.Count; i++)
		{
			ItemShopBoost buffItem = boostItems[i];
			// A missing slot or a slot without data stops the whole loop, so later slots are left
			// untouched.
			if (buffItem == null || buffItem.info == null)
			{
				return;
			}
			buffItem.count = buffItem.info.count;

			// A selected slot with no free count was paid for, so its price goes back; any money
			// type other than coin is returned as cube.
			if (buffItem.isSelected == true)
			{
				if (buffItem.info.count <= 0)
				{
					if (buffItem.info.moneyType == TYPE_MONEY.coin)
					{
						G.MONEY.coin += buffItem.info.price;
					}
					else
					{
						G.MONEY.cube += buffItem.info.price;
					}
				}
			}
			buffItem.isSelected = false;
			buffItem.Refresh();
		}
	}

	private void Check()
	{
		// The saved array is read by slot index, so it must be at least as long as boostItems;
		// ClearSaveData makes it three long.
		int[] infoList = GetSaveData();
		for (int i = 0; i < boostItems.Count; i++)
		{
			if (infoList[i] == 1)
			{
				if (boostItems[i].info.count > 0)
				{
					// Right after Init the slot is unselected, so the toggle selects it and uses
					// one free booster, e.g. count 2 becomes 1.
					boostItems[i].isSelected = !boostItems[i].isSelected;
					boostItems[i].count += boostItems[i].isSelected ? -1 : 1;
					boostItems[i].Refresh();
				}
				else if (boostItems[i].info.moneyType == TYPE_MONEY.coin && G.MONEY.coin >= boostItems[i].info.price)
				{
					// With no free count, a saved selection is charged again; if the balance is
					// short, the slot stays unselected and is saved as 0.
					G.MONEY.coin -= boostItems[i].info.price;
					boostItems[i].isSelected = true;
					boostItems[i].Refresh();
				}
				else if (boostItems[i].info.moneyType == TYPE_MONEY.cube && G.MONEY.cube >= boostItems[i].info.price)
				{
					G.MONEY.cube -= boostItems[i].info.price;
					boostItems[i].isSelected = true;
					boostItems[i].Refresh();
				}
			}

			// save
			infoList[i] = boostItems[i].isSelected ? 1 : 0;
		}
		Save(infoList);
	}

	public void ClearSaveData()
	{
		// Fresh zeroed arrays clear the saved selections for all three modes at once.
		UserStorage.Game.boosterLockAdv = new int[3];
		UserStorage.Game.boosterLockCrazy = new int[3];
		UserStorage.Game.boosterLockRace = new int[3];
	}

	public void UpdateAmount(TYPE_REWARD type)
	{
		int index = boostItems.FindIndex(e => { return (e.info.type == type); });
		if (index == -1)
			return;

		// Only the owned amount in the data changes; the slot's count field and view are left as
		// they are.
		boostItems[index].info.count = G.ME.GetItemCount(type);
	}

	public void SyncCoin(int _coin)
	{
		G.MONEY.coin = _coin;
	}

	public void TrackBuy(string where)
	{
		for (int i = 0; i < boostItems.Count; i++)
		{
			if (boostItems[i].isSelected == true)
			{
				if (boostItems[i].info.count <= 0)
				{
					// Only paid selections are reported, and slot i = 0 is sent as BOOSTER_1.
					AnalyticService.impl.TrackBuy(
						$"BOOSTER_{i + 1}", 1, where);
				}
			}
		}
	}

	public string GetBoosterInfoForServer()
	{
		string infoForServer = string.Empty;
		for (int i = 0; i < boostItems.Count; i++)
		{
			// One character per slot, so with only the first and third selected the result is
			// "101".
			infoForServer += boostItems[i].isSelected ? "1" : "0";
		}

		return infoForServer;
	}

	#region Get Save Data
	public abstract int[] GetSaveData();
	#endregion

	#region Save Data
	public abstract void Save(int[] infoList);
	#endregion

	#region OnClick
	public void OnClick_Boost(ItemShopBoost item)
	{
		// With free boosters, a click toggles the slot and moves one booster between the free
		// count and the selection.
		if (item.info.count > 0)
		{
			item.isSelected = !item.isSelected;
			item.count += item.isSelected ? -1 : 1;
			RefreshItemAndSave(item);
		}
		else
		{
			if (item.isSelected)
			{
				if (item.info.moneyType == TYPE_MONEY.coin)
				{
					G.MONEY.coin += item.info.price;
				}
				else
				{
					G.MONEY.cube += item.info.price;
				}

				item.isSelected = false;
				RefreshItemAndSave(item);
			}
			else
			{
				if (item.info.moneyType == TYPE_MONEY.coin)
				{
					if (G.MONEY.coin >= item.info.price)
					{
						G.MONEY.coin -= item.info.price;

						item.isSelected = true;
						RefreshItemAndSave(item);
					}
					else
					{
						var panel = PopupControl.OpenPopup(TYPE_POPUP.needCoin);
						if (panel != null && panel is PanelNeedCoin)
						{
							var needCoinPanel = panel as PanelNeedCoin;
							needCoinPanel.Init(item.info.price);
						}
						// Nothing changed, so no slot is refreshed, but the current selections are
						// still saved.
						RefreshItemAndSave(null);
					}
				}
				else
				{
					// Any non-coin money type reaches here; only a cube price with enough balance
					// is bought, and anything else opens the need-cube popup.
					if (item.info.moneyType == TYPE_MONEY.cube && G.MONEY.cube >= item.info.price)
					{
						G.MONEY.cube -= item.info.price;
						item.isSelected = true;
						RefreshItemAndSave(item);
					}
					else
					{
						PopupControl.OpenPopup(TYPE_POPUP.needCube);
						RefreshItemAndSave(null);
					}
				}
			}
		}
	}
	#endregion

	private void RefreshItemAndSave(ItemShopBoost item)
	{
		if (item != null)
		{
			item.Refresh();
		}

		// The saved array is overwritten in place with each slot's selection and then stored back.
		int[] infoList = GetSaveData();
		for (int i = 0; i < boostItems.Count; i++)
		{
			infoList[i] = boostItems[i].isSelected ? 1 : 0;
		}
		Save(infoList);
	}

    void OnDestroy()
    {
        // Paid prices of slots still selected are returned when the object goes away.
        Clear();
    }
}
