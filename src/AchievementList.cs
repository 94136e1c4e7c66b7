/*
 * Shows the achievement scroll list. Init keeps an unsorted copy of the incoming rows, collapses
 * each quest type down to one row, orders the rows by status, and then hands them to the base
 * scroll view with the row prefab path. When a reward-success event arrives, the matching row is
 * marked close and the working list is rebuilt from the kept copy with the same two passes. The
 * rebuilt list reaches the view only after the reward popup closes.
 */
using System.Collections.Generic;

public class AchievementList : ScrollViewBase
{
	/// <summary>
	/// This is a reference copy of every row before collapsing. The Data objects are shared with
	/// itemDataList, so a status change made through either list is seen by both.
	/// </summary>
	private List<ScrollViewItemBase.DataBase> originItemDataList;

	public void Init(List<ScrollViewItemBase.DataBase> _itemDataList)
	{
		originItemDataList = new List<ScrollViewItemBase.DataBase>(_itemDataList);
		// Collapsing clears and refills the list, so it must run before the status sort that sets
		// the final order.
		SortOverlapAchievements(_itemDataList);
		SortDataList(_itemDataList);
		Init("Scene/PanelItems/ItemAchievementList", _itemDataList);
	}

	/// <summary>
	/// Groups the rows by questType and sorts each group by ascending limit. From each group it
	/// keeps the first row whose status is open or clear, or the highest-limit row if there is
	/// none. Example: limits 10, 50 and 100 with statuses close, open and close keep the 50 row.
	/// Every entry must be an ItemAchievementList.Data.
	/// </summary>
	private void SortOverlapAchievements(List<ScrollViewItemBase.DataBase> _targetList)
	{
		Dictionary<int, List<ScrollViewItemBase.DataBase>> _overraplAchievementListMap = new Dictionary<int, List<ScrollViewItemBase.DataBase>>();

		for(int i = 0; i < _targetList.Count; i++)
		{
			ItemAchievementList.Data _data = _targetList[i] as ItemAchievementList.Data;

			int _questType = _data.info.questType;
			if(!_overraplAchievementListMap.ContainsKey(_questType))
			{
				_overraplAchievementListMap.Add(_questType, new List<ScrollViewItemBase.DataBase>());
			}

			_overraplAchievementListMap[_questType].Add(_targetList[i]);
		}

		_targetList.Clear();

		foreach(KeyValuePair<int, List<ScrollViewItemBase.DataBase>> _kv in _overraplAchievementListMap)
		{
			List<ScrollViewItemBase.DataBase> _achievementIDList = _kv.Value;
			_achievementIDList.Sort((_a, _b) => (_a as ItemAchievementList.Data).info.limit - (_b as ItemAchievementList.Data).info.limit);

			ScrollViewItemBase.DataBase _dataBase = null;
			for(int i = 0; i < _achievementIDList.Count; i++)
			{
				ItemAchievementList.Data _data = _achievementIDList[i] as ItemAchievementList.Data;
				if(_data.info.status == TYPE_QUEST_STATUS.open || _data.info.status == TYPE_QUEST_STATUS.clear)
				{
					_dataBase = _data;
					break;
				}	
			}
			// Every row in the group is close, so the last row after the sort (the largest limit)
			// stands for the group.
			if(_dataBase == null)
			{
				_dataBase = _achievementIDList[_achievementIDList.Count - 1];
			}
			_targetList.Add(_dataBase);
		}
	}

	private void Awake()
	{
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.SUCCESS_ACHIEVEMENT_REWARD, OnSuccessAchievementReward);
	}

	private void OnDestroy()
	{
		if(G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.SUCCESS_ACHIEVEMENT_REWARD, OnSuccessAchievementReward);
		}
	}

	private int FindDataIndex(int _achievementID)
	{
		// Returns -1 when no row has that id.
		return itemDataList.FindIndex((e) => (e as ItemAchievementList.Data).info.id == _achievementID);
	}

	/// <summary>
	/// Orders rows as clear first, then open, then close. List.Sort is not stable, so rows with
	/// equal status can change their relative order.
	/// </summary>
	public void SortDataList(List<ScrollViewItemBase.DataBase> _target)
	{
		_target.Sort((_aBase, _bBase) =>
		{
			ItemAchievementList.Data _a = _aBase as ItemAchievementList.Data;
			ItemAchievementList.Data _b = _bBase as ItemAchievementList.Data;

			Dictionary<TYPE_QUEST_STATUS, int> _statusPriorityMap = new Dictionary<TYPE_QUEST_STATUS, int>();
			_statusPriorityMap.Add(TYPE_QUEST_STATUS.clear, 0);
			_statusPriorityMap.Add(TYPE_QUEST_STATUS.open, 1);
			_statusPriorityMap.Add(TYPE_QUEST_STATUS.close, 2);

			return _statusPriorityMap[_a.info.status] - _statusPriorityMap[_b.info.status];
		});
	}

	/// <summary>
	/// Marks the claimed row close and rebuilds from the full copy, so the group can move on to its
	/// next level. Example: limits 10 (clear) and 50 (open) show the 10 row; after it is claimed,
	/// 10 is close and the 50 row is shown.
	/// </summary>
	private void OnSuccessAchievementReward(EUIEvent _e)
	{
		int _index = FindDataIndex(_e.achievementID);
		ItemAchievementList.Data _data = itemDataList[_index] as ItemAchievementList.Data;
		_data.info.status = TYPE_QUEST_STATUS.close;

		// The rebuild starts from originItemDataList because the collapsed list has already
		// dropped the other levels of each group.
		itemDataList = new List<ScrollViewItemBase.DataBase>(originItemDataList);
		SortOverlapAchievements(itemDataList);
		SortDataList(itemDataList);
		
		PanelAchievementReward _panel = PopupControl.OpenPopup(TYPE_POPUP.achievementReward) as PanelAchievementReward;
		_panel.Init(_data.info);
		// The view is refreshed only once the reward popup is dismissed.
		_panel.OnClosePanel = () =>
		{
			SetDataList(itemDataList);
		};
	}
}
