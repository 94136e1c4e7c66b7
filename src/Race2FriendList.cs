/*
 * Fills a scroll view from the "users" array of a server response. It builds one friend item per
 * entry, in response order, carrying the parsed user data and the owning panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class Race2FriendList : ScrollViewBase
{
	BasePanel parentPanel;

	public void Init(BasePanel _parentPanel, Dictionary<string, object> _json)
	{
		parentPanel = _parentPanel;

		Init("Scene/PanelItems/ItemRace2FriendList", ParseDataList(_json));
	}

	List<ScrollViewItemBase.DataBase> ParseDataList(Dictionary<string, object> _json)
	{
		List<ScrollViewItemBase.DataBase> list = new List<ScrollViewItemBase.DataBase>();
		List<object> listItemInfo = _json["users"] as List<object>;
		for (int i = 0; i < listItemInfo.Count; i++)
		{
			var data = new ItemRace2FriendList.Data(i);
			data.userInfo = new DUserPvp(string.Empty);
			data.userInfo.UpdateByJson(listItemInfo[i] as Dictionary<string, object>);
			data.parentPanel = parentPanel;

			list.Add(data);
		}

		return list;
	}
}
