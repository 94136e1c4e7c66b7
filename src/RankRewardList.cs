/*
 * Shows the race reward table as a scroll list and targets the row matching the player's current
 * rank. Each table row's nameKey is parsed into a rank range, and the first range containing
 * G.LOBBY_RAC.rank gives the row index. That index is passed to every item and used as the scroll
 * target; -1 means no row matched or the player has no rank.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankRewardList : ScrollViewBase
{
	[SerializeField] UILabel rewardDesc;

	public void Init(int _totalRaceUserCount)
	{
        List<ScrollViewItemBase.DataBase> dataList = new List<ScrollViewItemBase.DataBase>();

		
		int myRankDataID = GetMyRankDataID(_totalRaceUserCount);

		List<RowRaceReward> infos = Singleton<TableRaceReward>.instance.GetInfos();
		for(int i=0; i<infos.Count; i++)
		{
			var data = new ItemRankRewardList.Data(i);
			data.info = infos[i];
			data.reward = new DReward((TYPE_REWARD)data.info.rewardType, data.info.rewardParam, data.info.rewardAmount);
			data.myRankDataID = myRankDataID;

			dataList.Add(data);
		}


		InitWithSortToShowTarget("Scene/PanelItems/ItemRankRewardList", dataList, myRankDataID);

        // Line breaks in the localized description are replaced by spaces, so the text reads as a
        // single line.
        rewardDesc.text = Localization2.Get("@AD_0355").Replace("\n", " ");
    }

    private int GetMyRankDataID(int _totalRaceUserCount)
    {
        List<RankRange> rankRanges = new List<RankRange>();
        List<RowRaceReward> infos = Singleton<TableRaceReward>.instance.GetInfos();
        for (int i = 0; i < infos.Count; i++)
        {
            rankRanges.Add(new RankRange(infos[i].nameKey, _totalRaceUserCount));
        }

        int result = -1;
        // A rank of zero or less counts as unranked and yields -1 without checking any range.
        if (0 < G.LOBBY_RAC.rank)
        {
            for (int i = 0; i < rankRanges.Count; i++)
            {
                if (rankRanges[i].IsIn(G.LOBBY_RAC.rank))
                {
                    result = i;
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Parses keys shaped prefix|a~b, prefix|n or prefix|a|b. A tilde makes an upper bound b, two
    /// parts make an exact rank n, and three parts make a percent bound b, used only when the total
    /// user count is positive. Any other shape stays None and never matches.
    /// </summary>
    private class RankRange
    {
        enum RangeType
        {
            None = -1,
            OnlyRank,
            RangeOnly,
            RangePercent
        }

        int toRank;
        int toPercentRank;
        int onlyRank;

        int totalRaceUserCount;

        RangeType rangeType = RangeType.None;
        public RankRange(string _rankString, int _totalRaceUserCount)
        {
            totalRaceUserCount = _totalRaceUserCount;

            if (_rankString.IndexOf('~') != -1)
            {
                rangeType = RangeType.RangeOnly;

                char[] stringSeparators = new char[] { '|', '~' };
                string[] r = _rankString.Split(stringSeparators);
                toRank = int.Parse(r[2]);
            }
            else
            {
                char[] stringSeparators = new char[] { '|' };
                string[] r = _rankString.Split(stringSeparators);

                if (2 == r.Length)
                {
                    rangeType = RangeType.OnlyRank;
                    onlyRank = int.Parse(r[1]);
                }
                else if (3 == r.Length && 0 < totalRaceUserCount)
                {
                    rangeType = RangeType.RangePercent;
                    toPercentRank = int.Parse(r[2]);
                }
            }
        }

        public bool IsIn(int _rank)
        {
            bool result = false;
            if (RangeType.OnlyRank == rangeType)
            {
                if (onlyRank == _rank)
                {
                    result = true;
                }
            }
            else if (RangeType.RangeOnly == rangeType)
            {
                // Only the upper bound is compared and the lower bound is never read, so the
                // first-match search relies on rows with lower ranks coming earlier.
                if (_rank <= toRank)
                {
                    result = true;
                }
            }
            else if (RangeType.RangePercent == rangeType)
            {
                // Reads the lobby rank directly, and the percent is truncated toward zero: rank 37
                // of 500 gives 7.4, stored as 7, which matches a bound of 7 or more.
                int percentRank = (int)(((float)G.LOBBY_RAC.rank / (float)totalRaceUserCount) * 100.0f);

                if(percentRank <= toPercentRank)
                {
                    result = true;
                }
            }

            return result;
        }
    }
}
