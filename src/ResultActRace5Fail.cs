/*
 * Runs the results sequence after a failed race as a single list of Schedule pairs. Init hides the
 * light and character views, puts the coin panel and buttons at their tween start and disables the
 * reward ad, then queues every act at once. Acts run in list order, each calling _onEnd to let the
 * next start: characters, own rank, coin slide and count, race rank, rank points, reward ad,
 * buttons. Unlike the clear sequence, there are no phase panels and no branch on the global rank.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ResultActRace5Fail : ResultActBase
{
    [SerializeField] ResultLight resultLight;
    [SerializeField] List<Character3DView> characterViewList;
    [SerializeField] ResultMyRank myRank;


    [SerializeField] TweenPosition tweenPosCoin;
    [SerializeField] ResultCoin coin;
    [SerializeField] ResultRankPoint rankPoint;
    [SerializeField] RaceRankBase rank;
    [SerializeField] ResultRewardAdBase rewardAd;


    [SerializeField] List<TweenPosition> tweenPosListButton;


    public override void Init()
    {
        InitCharacter();
        InitCoin();
        InitRewardAd();
        InitButtons();

        AddScheduleList(GetScheduleList_1());
    }

    private List<Schedule> GetScheduleList_1()
    {
        List<Schedule> slist = new List<Schedule>();

        slist.Add(CreateActSchedule_ShowCharacter());
        slist.Add(CreateActSchedule_ShowMyRank());

        slist.Add(CreateActSchedule_ShowCoin());
        slist.Add(CreateActSchedule_Coin());

        slist.Add(CreateActSchedule_Rank());
        slist.Add(CreateActSchedule_RankPoint());

        slist.Add(CreateActSchedule_RewardAd());

        slist.Add(CreateActSchedule_ShowButton());

        return slist;
    }

    /// <summary>
    /// The light and the characters start hidden and appear together in the ShowCharacter act.
    /// </summary>
    private void InitCharacter()
    {
        SetLightActive(false);
        SetCharacterActive(false);
    }

    private void InitCoin()
    {
        this.tweenPosCoin.enabled = false;
        this.tweenPosCoin.transform.localPosition = this.tweenPosCoin.from;
    }

    private void InitRewardAd()
    {
        rewardAd.Disable();
    }

    /// <summary>
    /// Buttons are disabled and placed at their from position until the ShowButton act moves them.
    /// </summary>
    private void InitButtons()
    {
        for (int i = 0; i < tweenPosListButton.Count; i++)
        {
            this.tweenPosListButton[i].enabled = false;
            this.tweenPosListButton[i].transform.localPosition = this.tweenPosListButton[i].from;
        }
    }

    private void SetLightActive(bool _enabled)
    {
        resultLight.SetActive(_enabled);
    }

    private void SetCharacterActive(bool _enabled)
    {
        for (int i = 0; i < characterViewList.Count; i++)
        {
            if (_enabled)
            {
                characterViewList[i].Show();
            }
            else
            {
                characterViewList[i].Hide();
            }
        }        
    }

    /// <summary>
    /// EventDelegate.Set replaces any earlier onFinished callbacks, so only this call's _onEnd
    /// runs. Enabling and resetting before PlayForward makes the tween start from from, even after
    /// a skip left it at to.
    /// </summary>
    private void PlayTweenPos(TweenPosition _tweenPos, Action _onEnd)
    {
        EventDelegate.Set(_tweenPos.onFinished, () => 
        {
            _onEnd();
        });

        _tweenPos.enabled = true;
        _tweenPos.ResetToBeginning();
        _tweenPos.PlayForward();
    }

    private Schedule CreateActSchedule_ShowCharacter()
    {
        return new Schedule(PlayAct_ShowCharacter, SkipAct_ShowCharacter);
    }

    /// <summary>
    /// Timing: a 0.5 delay, then the light and characters appear together, then 0.2 more before
    /// _onEnd, so the delays add up to 0.7.
    /// </summary>
    private void PlayAct_ShowCharacter(System.Action _onEnd)
    {
        DoAfterDelay(0.5f, ()=> 
        {
            SetLightActive(true);
            SetCharacterActive(true);
            DoAfterDelay(0.2f, () => 
            {
                _onEnd();
            });
        });
    }

    /// <summary>
    /// Skip shows the light and characters at once, with neither delay.
    /// </summary>
    private void SkipAct_ShowCharacter(System.Action _onEnd)
    {
        SetLightActive(true);
        SetCharacterActive(true);
        _onEnd();
    }

    private Schedule CreateActSchedule_ShowCoin()
    {
        return new Schedule(PlayAct_ShowCoin, SkipAct_ShowCoin);
    }

    private void PlayAct_ShowCoin(System.Action _onEnd)
    {
        PlayTweenPos(this.tweenPosCoin, _onEnd);
    }

    private void SkipAct_ShowCoin(System.Action _onEnd)
    {
        this.tweenPosCoin.transform.localPosition = this.tweenPosCoin.to;
        _onEnd();
    }

    private Schedule CreateActSchedule_Coin()
    {
        return new Schedule(PlayAct_Coin, SkipAct_Coin);
    }

    private void PlayAct_Coin(System.Action _onEnd)
    {
        this.coin.PlayAct(_onEnd);
    }

    private void SkipAct_Coin(System.Action _onEnd)
    {
        this.coin.SkipAct(_onEnd);
    }

    private Schedule CreateActSchedule_RankPoint()
    {
        return new Schedule(PlayAct_RankPoint, SkipAct_RankPoint);
    }

    private void PlayAct_RankPoint(System.Action _onEnd)
    {
        this.rankPoint.PlayAct(_onEnd);
    }

    private void SkipAct_RankPoint(System.Action _onEnd)
    {
        this.rankPoint.SkipAct(_onEnd);
    }

    private Schedule CreateActSchedule_ShowMyRank()
    {
        return new Schedule(PlayAct_ShowMyRank, SkipAct_ShowMyRank);
    }

    private void PlayAct_ShowMyRank(System.Action _onEnd)
    {
        this.myRank.PlayAct(_onEnd);
    }

    private void SkipAct_ShowMyRank(System.Action _onEnd)
    {
        this.myRank.SkipAct(_onEnd);
    }

    private Schedule CreateActSchedule_Rank()
    {
        return new Schedule(PlayAct_Rank, SkipAct_Rank);
    }

    private void PlayAct_Rank(System.Action _onEnd)
    {
        this.rank.PlayAct(_onEnd);
    }

    private void SkipAct_Rank(System.Action _onEnd)
    {
        this.rank.SkipAct(_onEnd);
    }

    private Schedule CreateActSchedule_RewardAd()
    {
        return new Schedule(PlayAct_RewardAd, SkipAct_RewardAd);
    }

    private void PlayAct_RewardAd(System.Action _onEnd)
    {
        this.rewardAd.PlayAct(_onEnd);
    }

    private void SkipAct_RewardAd(System.Action _onEnd)
    {
        this.rewardAd.SkipAct(_onEnd);
    }

    private Schedule CreateActSchedule_ShowButton()
    {
        return new Schedule(PlayAct_ShowButton, SkipAct_ShowButton);
    }

    /// <summary>
    /// All buttons start in the same pass. Only index 0 gets an onFinished callback, so the
    /// schedule continues when that button finishes; the other buttons keep whatever callbacks they
    /// already had.
    /// </summary>
    private void PlayAct_ShowButton(System.Action _onEnd)
    {
        for (int i = 0; i < this.tweenPosListButton.Count; i++)
        {
            int index = i;
            if (index == 0) EventDelegate.Set(this.tweenPosListButton[index].onFinished, ()=> 
            {
                _onEnd();
            });
            this.tweenPosListButton[index].enabled = true;
            this.tweenPosListButton[index].ResetToBeginning();
            this.tweenPosListButton[index].PlayForward();
        }
    }

    /// <summary>
    /// Snaps every button to its to position, then continues once.
    /// </summary>
    private void SkipAct_ShowButton(System.Action _onEnd)
    {
        for (int i = 0; i < this.tweenPosListButton.Count; i++)
        {
            this.tweenPosListButton[i].transform.localPosition = this.tweenPosListButton[i].to;
        }
        _onEnd();
    }
}
