/*
 * When Init is called, requests the player's race records from the server and fills the scroll
 * view with one item per record. It then reports success or failure through the Init callback. The
 * mini loading popup stays up from the request until either server callback runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MyRaceRecordList : ScrollViewBase
{
	[SerializeField] EmptyMyRecordNotice emptyMyRecordNotice;
	[SerializeField] FacebookLogoutNoticeMyRecord facebookNoticeMyRecord;
	BasePanel parentPanel;
	System.Action<bool> onInit;

	public void Init(BasePanel _parentPanel, System.Action<bool> _onInit)
	{
		parentPanel = _parentPanel;
		onInit = _onInit;

		RequestMyRaceRecord();
	}

	void RequestMyRaceRecord()
	{
		PopupControl.ToggleMiniLoadingPopup(true);

		var api = GSApi.impl;
		api.GetRaceRecords(OnSuccess_RequestMyRaceRecord, OnError_RequestMyRaceRecord);
	}

	void OnSuccess_RequestMyRaceRecord(Dictionary<string, object> _json)
	{
		// The "rac" block refreshes the shared lobby race state before the list items are built
		// from "records".
		G.LOBBY_RAC.UpdateByJson(_json["rac"] as Dictionary<string, object>);
		List<ScrollViewItemBase.DataBase> itemData = ParseDataList(_json);

		Init("Scene/PanelItems/ItemMyRaceRecordList", itemData);

		SetSocialState(itemData.Count);

		PopupControl.ToggleMiniLoadingPopup(false);
		onInit(true);
	}

	void OnError_RequestMyRaceRecord(TYPE_ERROR_MSG _type)
	{
		PopupControl.ToggleMiniLoadingPopup(false);
		onInit(false);
	}

	List<ScrollViewItemBase.DataBase> ParseDataList(Dictionary<string, object> _json)
	{
		List<ScrollViewItemBase.DataBase> list = new List<ScrollViewItemBase.DataBase>();
		List<object> listItemInfo = _json["records"] as List<object>;
		for (int i = 0; i < listItemInfo.Count; i++)
		{
			// Item indices follow the order of the server's records array.
			var data = new ItemMyRaceRecordList.Data(i);
			data.info = new DRaceRecord(listItemInfo[i] as Dictionary<string, object>);
			data.parentPanel = parentPanel;

			list.Add(data);
		}

		return list;
	}

	void SetSocialState(int _recordCount)
	{
		// True only when there are no records; the empty-record notice and the Facebook notice
		// both get this same flag, and the empty notice's action opens the five-race selection.
		bool showRecordOne = (0 == _recordCount);

        emptyMyRecordNotice.Init(showRecordOne, ()=>
        {
			PanelGameReadyControl.OpenRace5Select();
		});

		facebookNoticeMyRecord.Init(showRecordOne);
	}
}
