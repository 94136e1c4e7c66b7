/*
 * Shows the two-player race clear result: the rank display, rewards from the server reply, the
 * global rank change and the two-player race tutorial flag, with the character models animated by
 * position.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 인게임 클리어 레이스 2인 패널
/// </summary>
public class PanelGameClearRace2 : PanelGameResultRace2
{
    [SerializeField]
    private RankRace2Clear rank;
    [SerializeField]
    private ResultRewardBase resultReward;
    [SerializeField]
    private ResultGlobalRank resultGlobalRank;

    protected override void InitResult(Dictionary<string, object> _json)
    {
        rank.Init(isClear);

        InitReward(_json);
        InitGlobalRank(_json);

        // 결과를 최초로 본것(게임을 클리어함), 튜토리얼 플래그 저장입니다.
        TG.SetTutorialFlag_Game(TG.TUTO_FLOW.guideRace2Played);
    }

    protected override void InitCubies()
    {
        List<int> _idList = GetSolvonorModelIdList();
        for (int i = 0; i < _idList.Count; i++)
        {
            // The model at index 0 plays Clear and every other model plays Cry.
            solvonorList[i].CreateModel(_idList[i]);

            if (i == 0)
            {
                solvonorList[i].SetAnimation("Clear");
            }
            else
            {
                solvonorList[i].SetAnimation("Cry");
            }
        }
    }

    private void InitReward(Dictionary<string, object> _json)
    {
        // Rewards are shown only when the reply holds rewardGame, one DReward per entry.
        if (_json.Has("rewardGame"))
        {
            List<DReward> rewards = new List<DReward>();

            foreach (object _itemObj in _json["rewardGame"] as List<object>)
            {
                rewards.Add(new DReward(_itemObj as Dictionary<string, object>));
            }

            resultReward.Init(rewards);
        }
    }


    private void InitGlobalRank(Dictionary<string, object> _json)
    {
        // Both rankO (before) and rankN (after) must be present and hold integers, or the lookup
        // or int.Parse throws.
        int _before = int.Parse(_json["rankO"].ToString());
        int _after = int.Parse(_json["rankN"].ToString());
        resultGlobalRank.Init(_before, _after);
    }
}
