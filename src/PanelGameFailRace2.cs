/*
 * Shows the two-player race fail result: the rank display, one lucky reward taken from the server
 * reply and the two-player tutorial flag, with model animations the reverse of the clear panel.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 인게임 레이스 2인 게임 실패 패널
/// </summary>
public class PanelGameFailRace2 : PanelGameResultRace2
{
    [SerializeField]
    private RankRace2Fail rank;
    [SerializeField]
    private ResultRewardLucky rewardLucky;
    public override void Close()
    {
        //종료 버튼
        if (isActEnd)
        {
            // The lucky reward is hidden before the base close only when isActEnd is set; retry
            // below hides it in every case.
            rewardLucky.gameObject.SetActive(false); //아예 끔
        }

        base.Close();
    }

    protected override void InitResult(Dictionary<string, object> _json)
    {
        rank.Init(isClear);

        InitReward(_json);

        // 결과를 최초로 본것(게임을 클리어함), 튜토리얼 플래그 저장입니다.
        TG.SetTutorialFlag_Game(TG.TUTO_FLOW.guideRace2Played);
    }

    protected override void InitCubies()
    {
        List<int> _idList = GetSolvonorModelIdList();
        for (int i = 0; i < _idList.Count; i++)
        {
            solvonorList[i].CreateModel(_idList[i]);

            if (i == 0)
            {
                // Index 0 plays Cry and all other models play Clear.
                solvonorList[i].SetAnimation("Cry");
            }
            else
            {
                solvonorList[i].SetAnimation("Clear");
            }
        }
    }

    protected override void OnClick_Retry()
    {
        rewardLucky.gameObject.SetActive(false); //아예 끔
        base.OnClick_Retry();
    }

    private void InitReward(Dictionary<string, object> _json)
    {
        List<DReward> _rewards = new List<DReward>();

        // rewardGame must be present here; the first reward, or null when the list is empty, goes
        // to the lucky reward slot.
        foreach (object _itemObj in _json["rewardGame"] as List<object>)
        {
            _rewards.Add(new DReward(_itemObj as Dictionary<string, object>));
        }

        DReward _texReward = null;


        if (!_rewards.IsNullOrEmpty())
        {
            _texReward = _rewards[0];
        }

        rewardLucky.Init(_texReward);
    }

}
