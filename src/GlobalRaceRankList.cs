/*
 * Fills a scroll view with the global race ranking from the server and pins the player's own row
 * when their rank is above 100. Init first shows the cached rank and then sends the request. The
 * success handler refreshes G.LOBBY_RAC, broadcasts the total user count, builds one item per
 * returned entry, scrolls to the player's row if present and toggles the empty notice. Success and
 * error both hide the loading popup and report the result through the callback stored by Init.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalRaceRankList : ScrollViewBase
{
    [SerializeField] private EmptyRaceGlobalRankNotice emptyRaceGlobalRankNotice;
    [SerializeField] private UILabel labelMyName;
    [SerializeField] private UILabel labelMyRank;
    [SerializeField] private GameObject myRank;
    [SerializeField] private ItemGlobalRankList myRankInfo;

    /// <summary>
    /// Set by Init before the request goes out; called with true once the list is built, or with
    /// false on a request error.
    /// </summary>
    private System.Action<bool> onInit;

    public void Init(System.Action<bool> _onInit)
    {
        onInit = _onInit;

        RequestGlobalRaceRank();
        labelMyName.text = G.ME.name;
        labelMyRank.text = string.Format("{0}", G.LOBBY_RAC.rank);
        // A rank of 100 or less hides the pinned row, and 101 or more shows it. Its dataID of
        // int.MaxValue is never used by list entries, which are numbered from 0.
        if (G.LOBBY_RAC.rank > 100)
        {
            NGUITools.SetActive(myRank, true);

            ItemGlobalRankList.Data data = new ItemGlobalRankList.Data(int.MaxValue);
            data.info = G.ME;
            myRankInfo.SetData(data);
        }
        else
        {
            NGUITools.SetActive(myRank, false);
        }

    }

    private void RequestGlobalRaceRank()
    {
        PopupControl.ToggleMiniLoadingPopup(true);
        GSApi.impl.GetRaceRanks(OnSuccess_RequestGlobalRaceRank, OnError_RequestGlobalRaceRank);
    }

    private List<ScrollViewItemBase.DataBase> ParseDataList(Dictionary<string, object> _json)
    {
        List<ScrollViewItemBase.DataBase> itemDataList = new List<ScrollViewItemBase.DataBase>();
        List<object> ranks = _json["ranks"] as List<object>;

        for (int i = 0; i < ranks.Count; ++i)
        {
            // dataID is the entry's position in the server array, so the first entry gets 0 and
            // the last gets count minus 1.
            ItemGlobalRankList.Data data = new ItemGlobalRankList.Data(i);
            data.info = new DUser(string.Empty);
            data.info.UpdateByJson(ranks[i] as Dictionary<string, object>);

            itemDataList.Add(data);
        }

        return itemDataList;
    }

    private void OnSuccess_RequestGlobalRaceRank(Dictionary<string, object> _json)
    {
        // The rank and pinned row are refreshed from this updated data, replacing the cached
        // values Init showed.
        G.LOBBY_RAC.UpdateByJson(_json["rac"] as Dictionary<string, object>);

        // Refresh the player's own rank label and pinned row with the server's rank.
        labelMyRank.text = string.Format("{0}", G.LOBBY_RAC.rank);
        NGUITools.SetActive(myRank, G.LOBBY_RAC.rank > 100);
        if (G.LOBBY_RAC.rank > 100)
        {
            ItemGlobalRankList.Data myData = new ItemGlobalRankList.Data(int.MaxValue);
            myData.info = G.ME;
            myRankInfo.SetData(myData);
        }

        // rankTotal is parsed from its string form. A missing key or a non-integer value throws
        // here, before the list is built.
        int totalRaceUserCount = int.Parse(_json["rankTotal"].ToString());
        G.DispatchEvent(EventCreator.ReceiveTotalRaceUserCountFromServer(totalRaceUserCount));

        List<ScrollViewItemBase.DataBase> itemDataList = ParseDataList(_json);
        // If the player appears in the list, the view is sorted to bring that row into sight;
        // otherwise it gets a plain init.
        int myDataId = GetMyItemDataID(itemDataList);
        if (myDataId == -1) { Init("Scene/PanelItems/ItemGlobalRankList", itemDataList); }
        else                { InitWithSortToShowTarget("Scene/PanelItems/ItemGlobalRankList", itemDataList, myDataId); }

        SetSocialState(itemDataList.Count);
        PopupControl.ToggleMiniLoadingPopup(false);

        onInit(true);
    }

    private int GetMyItemDataID(List<ScrollViewItemBase.DataBase> _itemDataList)
    {
        // The match is by uid. Because ParseDataList numbers entries in order, the returned dataID
        // equals the found index.
        int index = _itemDataList.FindIndex(e => (e as ItemGlobalRankList.Data).info.uid == G.ME.uid);
        if (index == -1) { return -1; }

        return _itemDataList[index].dataID;
    }

    private void OnError_RequestGlobalRaceRank(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);

        onInit(false);
    }

    private void SetSocialState(int _recordCount)
    {
        // Only a count of zero marks the list empty, and the notice then also requires the friend
        // login.
        bool empty = (0 == _recordCount);
        
        emptyRaceGlobalRankNotice.Init(empty);
    }
}
