/*
 * Shows the five-player race fail result with only the player's car, which plays Cry, plus an ad
 * reward built from the server reply and the five-player tutorial flag.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 인게임 레이스 5인 게임 실패 패널
/// </summary>
public class PanelGameFailRace5 : PanelGameResultRace5
{
    [SerializeField]
    private RankRace5Fail rank;
    [SerializeField]
    private ResultRewardAdBase rewardAd;

    public override void Close()
    {
        base.Close();
    }

    protected override void InitResult(Dictionary<string, object> _json)
    {
        rank.Init(isClear);

        rewardAd.Init(_json);

        // 결과를 최초로 본것(게임을 클리어함), 튜토리얼 플래그 저장입니다.
        TG.SetTutorialFlag_Game(TG.TUTO_FLOW.guideRace5Played);
    }

    protected override List<int> GetModelIdListByRankOrder()
    {
        List<int> _result = new List<int>();

        // The line-up holds the player's car alone, so index 0 in SetCharacterAni is that car.
        _result.Add(G.ME.carMid);

        return _result;
    }

    protected override void SetCharacterAni()
    {
        characterViewList[0].SetAnimation("Cry");
    }

    protected override void OnClick_Retry()
    {
        base.OnClick_Retry();
    }

    private void InitLuckyReward(Dictionary<string, object> _json)
    {
    }
}
