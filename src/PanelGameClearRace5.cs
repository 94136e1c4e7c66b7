/*
 * Shows the five-player race clear result: the rank display, server rewards, the global rank
 * change and the five-player tutorial flag, plus a character line-up ordered by finishing rank
 * whose animations depend on position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 인게임 클리어 레이스 5인 패널
/// </summary>
public class PanelGameClearRace5 : PanelGameResultRace5
{
    [SerializeField]
    private RankRace5Clear rank;
    [SerializeField]
    private ResultRewardBase resultReward;
    [SerializeField]
    private ResultGlobalRank resultGlobalRank;

    private readonly int WIN_RANGE = 3;

    protected override void InitResult(Dictionary<string, object> _json)
    {
        rank.Init(isClear);

        InitReward(_json);
        InitGlobalRank(_json);

        // 결과를 최초로 본것(게임을 클리어함), 튜토리얼 플래그 저장입니다.
        TG.SetTutorialFlag_Game(TG.TUTO_FLOW.guideRace5Played);
    }

    protected override List<int> GetModelIdListByRankOrder()
    {
        List<int> _result = new List<int>();

        for (int i = 0; i < G.LOBBY_RAC.stage.ghostUsers.Count; i++)
        {
            _result.Add(G.LOBBY_RAC.stage.ghostUsers[i].carMid);
        }

        // Ghost car IDs come in stage order and the player's car is inserted at rank - 1; with
        // four ghosts and rank 2 the order is ghost0, player, ghost1, ghost2, ghost3.
        var _idx = Game.result.rank - 1;
        _result.Insert(_idx, G.ME.carMid);

        return _result;
    }

    protected override void SetCharacterAni()
    {
        var _cnt = GetModelIdListByRankOrder().Count;
        for (int i = 0; i < _cnt; i++)
        {
            // Stops once there are more models than character views, so extra models get no
            // animation.
            if (characterViewList.Count <= i)
            {
                return;
            }

            if (i <= WIN_RANGE)
            {
                //이길시 승리 애니
                if (characterViewList[i].GetMID() == 35) //마녀냥일경우
                {
                    characterViewList[i].SetAnimation("Pause");
                }
                else
                {
                    characterViewList[i].SetAnimation("Clear");
                }
            }
            else
            {
                characterViewList[i].SetAnimation("Cry");
            }
        }
    }

    protected override void OnShow()
    {
        if (IsLeagueLevelUp())
            StartCoroutine(OpenPanel_OpenNewLeague(0.5f));
    }

    private IEnumerator OpenPanel_OpenNewLeague(float _delay)
    {
        // Input stays blocked through the delay and is released right after the new league popup
        // opens; closing that popup calls ShowModels.
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
        yield return new WaitForSeconds(_delay);
        var _panel = PopupControl.OpenPopup(TYPE_POPUP.newLeagueOpen) as PanelOpenNewLeague;
        _panel.Init(1);
        _panel.OnClosePanel = ShowModels;
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
    }

    private bool IsLeagueLevelUp()
    {
        return false;
    }

    private void InitReward(Dictionary<string, object> _json)
    {
        // Rewards appear only when the reply carries rewardGame.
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
        // rankO and rankN must both be present and integer, or this throws.
        int _before = int.Parse(_json["rankO"].ToString());
        int _after = int.Parse(_json["rankN"].ToString());
        resultGlobalRank.Init(_before, _after);
    }

    private IEnumerator DoAfterDelay(float _delay, Action _do)
    {
        yield return new WaitForSeconds(_delay);
        _do.Invoke();
    }

}
