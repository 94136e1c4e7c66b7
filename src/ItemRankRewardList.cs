/*
 * One row of the rank reward table. It shows the rank name, the reward amount and the reward icon,
 * and is highlighted when it is the player's own rank.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemRankRewardList : ScrollViewItemBase
{
    /// <summary>
    /// The values index stateList, so Other uses the first entry and Me the second.
    /// </summary>
    private enum State
    {
        Other
        , Me
    }

    [SerializeField] private UILabel lblRank;
    [SerializeField] private UILabel lblRewardAmt;
    [SerializeField] private UISprite iconReward;
    [SerializeField] private List<GameObject> stateList;

    public class Data : DataBase
    {
        public RowRaceReward info;
        public DReward reward;
        /// <summary>
        /// Stays -1 until the list sets it. A row counts as the player's only when its own dataID
        /// equals this value.
        /// </summary>
        public int myRankDataID = -1;

        public Data(int _dataID) : base(_dataID) { }
    }

    private Data realData;

    public override void SetData(DataBase _data)
    {
        base.SetData(_data);

        realData = _data as Data;

        lblRank.text = realData.info.name;
        // The "#" format turns an amount of 0 into an empty string, while 250 shows as "250".
        lblRewardAmt.text = string.Format("{0:#}", realData.reward.amount);
        iconReward.spriteName = realData.reward.icon;

        SetState();
    }

    private void SetState()
    {
        // Every state object is hidden first, then exactly one is shown.
        for (int i = 0; i < stateList.Count; ++i) { stateList[i].SetActive(false); }

        if (realData.dataID == realData.myRankDataID) { stateList[(int)(State.Me)].SetActive(true); }
        else                                          { stateList[(int)(State.Other)].SetActive(true); }
    }

}
