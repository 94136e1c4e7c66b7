/*
 * Builds the race message list from a server response in three ordered groups. First come users
 * who already sent a message, then other game friends not on the wait list, sorted by score, and
 * last the wait-listed friends without a message. A friend who sent a message is left out of both
 * later groups, and the wait list splits the remaining friends, so each friend appears in at most
 * one group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RaceMsgList : ScrollViewBase
{
	PanelGameReadyPvp2 parentPanel;

	public void Init(PanelGameReadyPvp2 _parentPanel, Dictionary<string, object> _json)
	{
        parentPanel = _parentPanel;

        List<ScrollViewItemBase.DataBase> itemData = ParseDataList(_json);
		Init("Scene/PanelItems/ItemRaceMsgList", itemData);

		SetSocialState(itemData.Count);
	}

	List<ScrollViewItemBase.DataBase> ParseDataList(Dictionary<string, object> _json)
	{
		// Uids of friends who have a ghost and of friends in the wait state, used below as lookup
		// lists.
		List<string> ghostFriends = new List<string>((_json["ghosts"] as List<object>).ToStringArray());
		List<string> waitFriends = new List<string>((_json["wait"] as List<object>).ToStringArray());

		List<ItemRaceMsgList.Data> list1 = new List<ItemRaceMsgList.Data>();

		List<string> alreadySendedMessageFids = new List<string>();
		List<object> listItemInfo = _json["messages"] as List<object>;
		for (int i = 0; i < listItemInfo.Count; i++)
		{
			var data = new ItemRaceMsgList.Data(i);
			data.info = new DUserPvp(string.Empty);
			data.info.UpdateByJson(listItemInfo[i] as Dictionary<string, object>);
			data.parentPanel = parentPanel;

			list1.Add(data);
			alreadySendedMessageFids.Add(data.info.uid);
		}


		List<ItemRaceMsgList.Data> list2 = new List<ItemRaceMsgList.Data>();

		List<DUserFriend> datas = G.FRIENDS.GetGameUsers();
		for (int i = 0; i < datas.Count; i++)
		{
			DUserFriend info = datas[i];

			if (-1 == alreadySendedMessageFids.IndexOf(info.uid)
				&& -1 == waitFriends.IndexOf(info.uid))
			{
				// Item ids come from the index in the full friend list, so ids within this group
				// can skip numbers.
				var data = new ItemRaceMsgList.Data(i);
				data.info = info;
				data.parentPanel = parentPanel;
				data.hasGhost = ghostFriends.IndexOf(info.uid) > -1;

				list2.Add(data);
			}
		}

		// Sorts by descending racScore: for scores 120 and 80 the comparer gives 80 - 120 = -40,
		// so 120 comes first.
		list2.Sort((_a, _b)=> _b.info.racScore - _a.info.racScore);


		List<ItemRaceMsgList.Data> list3 = new List<ItemRaceMsgList.Data>();
		for (int i = 0; i < datas.Count; i++)
		{
			DUserFriend info = datas[i];

			if (-1 == alreadySendedMessageFids.IndexOf(info.uid)
				&& -1 < waitFriends.IndexOf(info.uid))
			{
				var data = new ItemRaceMsgList.Data(i);
				data.info = new DUserPvp(string.Empty);
				// Wait-listed friends go into a fresh DUserPvp filled by CopyTo, with turn set to
				// -1, rather than using the friend object itself.
				info.CopyTo(data.info);
                ((DUserPvp)data.info).turn = -1;
				data.parentPanel = parentPanel;

				list3.Add(data);
			}
		}


		List<ScrollViewItemBase.DataBase> list = new List<ScrollViewItemBase.DataBase>();
		for(int i=0;i<list1.Count;i++)
		{
			list.Add(list1[i]);
		}
		for (int i = 0; i < list2.Count; i++)
		{
			list.Add(list2[i]);
		}
		for (int i = 0; i < list3.Count; i++)
		{
			list.Add(list3[i]);
		}

		return list;
	}

	void SetSocialState(int _recordCount)
	{
	}
}
