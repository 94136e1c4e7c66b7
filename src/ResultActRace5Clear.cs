/*
 * Runs the results sequence shown after a clear. Init puts the characters, coin panel, buttons and
 * three phase panels into their starting state, then queues lists of Schedule objects through
 * AddScheduleList. Each Schedule pairs a play method, which animates, with a skip method, which
 * jumps straight to the final state. Both take an _onEnd callback that must be called before the
 * sequence moves on. After the shared opening list, the lists queued next depend on
 * resultGlobalRank.IsRankChanged(). A rank change inserts the phase 2 panel and the rank animation
 * before the phase 3 reward; otherwise phase 1 leads straight to phase 3.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResultActRace5Clear : ResultActBase
{
    /// <summary>
    /// Character slide-ins in display order: index 0 is third place, 1 is second and 2 is first.
    /// The play and skip methods read indices 0 to 2, so the list needs at least three entries.
    /// </summary>
    [SerializeField] List<TweenPosition> tweenPosListCharacter;
    /// <summary>
    /// Shadow for the character at the same index. InitCharacter indexes this list by the character
    /// list's count, so it must be at least as long.
    /// </summary>
    [SerializeField] List<GameObject> shadowList;
    [SerializeField] ResultMyRank myRank;
    [SerializeField] TweenPosition tweenCoin;
    [SerializeField] ResultCoin coin;

    [SerializeField] RaceRankBase rank;


    [SerializeField] List<TweenPosition> tweenPosListButton;
    /// <summary>
    /// Phase panels, each set to its from scale by InitPhase. Phase 1 and phase 3 play forward.
    /// Phase 2 plays forward and later back to from.
    /// </summary>
    [SerializeField] TweenScale phase_1;
    [SerializeField] TweenScale phase_2;
    [SerializeField] TweenScale phase_3;

    [SerializeField] ResultRewardBase resultReward;
    [SerializeField] ResultRankPoint rankPoint;
    [SerializeField] ResultGlobalRank resultGlobalRank;



    /// <summary>
    /// Call after resultGlobalRank.Init. IsRankChanged compares the ranks stored there; if both are
    /// still zero it returns false, and the no-change path is queued.
    /// </summary>
    public override void Init()
    {
        InitCharacter();
        InitCoin();
        InitButtons();
        InitPhase();

        AddScheduleList(GetScheduleList_1());

        // Example: old rank 10 and new rank 7 give true. That path queues phase 1 out, phase 2 in
        // and the rank animation, then phase 2 out, phase 3 in, the reward and the buttons. Old 7
        // and new 10 give false, which queues phase 1 out, phase 3 in, the reward and the buttons.
        if (resultGlobalRank.IsRankChanged())
        {
            AddScheduleList(GetScheduleList_RankChange_1());
            AddScheduleList(GetScheduleList_RankChange_2());

        }
        else
        {
            AddScheduleList(GetScheduleList_2());
        }
    }

    /// <summary>
    /// Opening acts shared by both paths, run in list order. They are the characters from third to
    /// first place, the player's own rank, the coin panel slide and count, the race rank, then rank
    /// points.
    /// </summary>
    private System.Collections.Generic.List<Schedule> GetScheduleList_1()
    {
        List<Schedule> slist = new List<Schedule>();

        slist.Add(CreateActSchedule_ShowCharacter_3rd());
        slist.Add(CreateActSchedule_ShowCharacter_2nd());
        slist.Add(CreateActSchedule_ShowCharacter_1st());

        slist.Add(CreateActSchedule_MyRank());

        slist.Add(CreateActSchedule_ShowCoin());
        slist.Add(CreateActSchedule_Coin());

        slist.Add(CreateActSchedule_Rank());

        slist.Add(CreateActSchedule_RankPoint());

        return slist;
    }

    /// <summary>
    /// First half of the rank-change path. The phase 1 tween plays and its panel is deactivated,
    /// phase 2 appears, then resultGlobalRank animates the rank.
    /// </summary>
    private System.Collections.Generic.List<Schedule> GetScheduleList_RankChange_1()
    {
        List<Schedule> slist = new List<Schedule>();

        slist.Add(CreateActSchedule_HidePhase_1());
        slist.Add(CreateActSchedule_ShowPhase_2());
        slist.Add(CreateActSchedule_RankChange());

        return slist;
    }

    /// <summary>
    /// Second half of the rank-change path, queued right after the first. Phase 2 reverses to its
    /// from scale, phase 3 plays, then the reward and the buttons follow.
    /// </summary>
    private System.Collections.Generic.List<Schedule> GetScheduleList_RankChange_2()
    {
        List<Schedule> slist = new List<Schedule>();

        slist.Add(CreateActSchedule_HidePhase_2());
        slist.Add(CreateActSchedule_ShowPhase_3());
        slist.Add(CreateActSchedule_Reward());
        slist.Add(CreateActSchedule_ShowButton());

        return slist;
    }

    /// <summary>
    /// Path without a rank change: phase 2 and the rank animation are left out entirely.
    /// </summary>
    private System.Collections.Generic.List<Schedule> GetScheduleList_2()
    {
        List<Schedule> slist = new List<Schedule>();

        slist.Add(CreateActSchedule_HidePhase_1());
        slist.Add(CreateActSchedule_ShowPhase_3());
        slist.Add(CreateActSchedule_Reward());
        slist.Add(CreateActSchedule_ShowButton());

        return slist;
    }

    /// <summary>
    /// Characters and their shadows start hidden with their tweens disabled. Nothing moves until
    /// the matching act activates them.
    /// </summary>
    private void InitCharacter()
    {
        for (int i = 0; i < this.tweenPosListCharacter.Count; i++)
        {
            this.tweenPosListCharacter[i].enabled = false;
            this.tweenPosListCharacter[i].gameObject.SetActive(false);
            this.shadowList[i].SetActive(false);
        }
    }

    /// <summary>
    /// The coin panel sits at its tween start until PlayAct_ShowCoin or SkipAct_ShowCoin runs.
    /// </summary>
    private void InitCoin()
    {
        this.tweenCoin.transform.localPosition = this.tweenCoin.from;
        this.tweenCoin.enabled = false;
    }

    /// <summary>
    /// Only disables the button tweens; their positions are not reset here.
    /// </summary>
    private void InitButtons()
    {
        for (int i = 0; i < this.tweenPosListButton.Count; i++)
        {
            this.tweenPosListButton[i].enabled = false;
        }
    }

    /// <summary>
    /// Each panel is reactivated, even though PlayAct_HidePhase_1 deactivates phase 1 on a previous
    /// run. Each is then returned to its from scale with its tween disabled.
    /// </summary>
    private void InitPhase()
    {
        this.phase_1.enabled = false;
        NGUITools.SetActive(this.phase_1.gameObject, true);
        this.phase_1.transform.localScale = this.phase_1.from;

        this.phase_2.enabled = false;
        NGUITools.SetActive(this.phase_2.gameObject, true);
        this.phase_2.transform.localScale = this.phase_2.from;

        this.phase_3.enabled = false;
        NGUITools.SetActive(this.phase_3.gameObject, true);
        this.phase_3.transform.localScale = this.phase_3.from;
    }

    private Schedule CreateActSchedule_ShowCharacter_3rd()
    {
        return new Schedule(PlayAct_ShowCharacter_3rd, SkipAct_ShowCharacter_3rd);
    }

    /// <summary>
    /// Index 0 is the third-place character, which is revealed first.
    /// </summary>
    private void PlayAct_ShowCharacter_3rd(System.Action _onEnd)
    {
        ShowCharacter(this.tweenPosListCharacter[0], this.shadowList[0], _onEnd);
    }

    private void SkipAct_ShowCharacter_3rd(System.Action _onEnd)
    {
        SkipShowingCharacter(this.tweenPosListCharacter[0], this.shadowList[0], _onEnd);
    }

    private Schedule CreateActSchedule_ShowCharacter_2nd()
    {
        return new Schedule(PlayAct_ShowCharacter_2nd, SkipAct_ShowCharacter_2nd);
    }

    private void PlayAct_ShowCharacter_2nd(System.Action _onEnd)
    {
        ShowCharacter(this.tweenPosListCharacter[1], this.shadowList[1], _onEnd);        
    }

    private void SkipAct_ShowCharacter_2nd(System.Action _onEnd)
    {
        SkipShowingCharacter(this.tweenPosListCharacter[1], this.shadowList[1], _onEnd);        
    }

    private Schedule CreateActSchedule_ShowCharacter_1st()
    {
        return new Schedule(PlayAct_ShowCharacter_1st, SkipAct_ShowCharacter_1st);
    }

    private void PlayAct_ShowCharacter_1st(System.Action _onEnd)
    {
        ShowCharacter(this.tweenPosListCharacter[2], this.shadowList[2], _onEnd);
    }

    private void SkipAct_ShowCharacter_1st(System.Action _onEnd)
    {
        SkipShowingCharacter(this.tweenPosListCharacter[2], this.shadowList[2], _onEnd);        
    }

    /// <summary>
    /// The object is activated before its tween starts. Its shadow appears only in the finish
    /// callback, after the slide ends, and _onEnd is called after that.
    /// </summary>
    private void ShowCharacter(TweenPosition _tweenPos, GameObject _shadow, System.Action _onEnd)
    {
        _tweenPos.gameObject.SetActive(true);
        PlayTween(_tweenPos, ()=> 
        {
            _shadow.SetActive(true);
            _onEnd();
        });
    }

    /// <summary>
    /// Reaches the same end state as ShowCharacter without animating: object active, tween stopped,
    /// position at to and shadow visible.
    /// </summary>
    private void SkipShowingCharacter(TweenPosition _tweenPos, GameObject _shadow, System.Action _onEnd)
    {
        _tweenPos.gameObject.SetActive(true);
        _tweenPos.enabled = false;
        _tweenPos.transform.localPosition = _tweenPos.to;
        _shadow.SetActive(true);
        _onEnd();
    }

    private Schedule CreateActSchedule_MyRank()
    {
        return new Schedule(PlayAct_MyRank, SkipAct_MyRank);
    }

    private void PlayAct_MyRank(System.Action _onEnd)
    {
        this.myRank.PlayAct(_onEnd);
    }

    private void SkipAct_MyRank(System.Action _onEnd)
    {
        this.myRank.SkipAct(_onEnd);
    }

    private Schedule CreateActSchedule_ShowCoin()
    {
        return new Schedule(PlayAct_ShowCoin, SkipAct_ShowCoin);
    }

    private void PlayAct_ShowCoin(System.Action _onEnd)
    {
        PlayTween(tweenCoin, ()=>
        {
            _onEnd();
        });
    }

    /// <summary>
    /// The tween is disabled before to is written, so a slide already running does not move the
    /// panel off the final position.
    /// </summary>
    private void SkipAct_ShowCoin(System.Action _onEnd)
    {
        this.tweenCoin.enabled = false;
        this.tweenCoin.transform.localPosition = this.tweenCoin.to;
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

    private Schedule CreateActSchedule_RankPoint()
    {
        return new Schedule(PlayAct_RankPoint, SkipAct_RankPoint);
    }

    private void PlayAct_RankPoint(System.Action _onEnd)
    {
        this.rankPoint.PlayAct(()=> 
        {
            _onEnd();
        });
    }

    private void SkipAct_RankPoint(System.Action _onEnd)
    {
        this.rankPoint.SkipAct(()=> 
        {
            _onEnd();
        });
    }

    private Schedule CreateActSchedule_HidePhase_1()
    {
        return new Schedule(PlayAct_HidePhase_1, SkipAct_HidePhase_1);
    }

    /// <summary>
    /// Once the phase 1 tween finishes, its panel is deactivated and only then does the next act
    /// start.
    /// </summary>
    private void PlayAct_HidePhase_1(System.Action _onEnd)
    {
        PlayTween(this.phase_1,() => 
        {
            this.phase_1.gameObject.SetActive(false);
            _onEnd();
        });
    }

    private void SkipAct_HidePhase_1(System.Action _onEnd)
    {
        phase_1.enabled = false;
        phase_1.transform.localScale = phase_1.to;
        _onEnd();
    }

    private Schedule CreateActSchedule_ShowPhase_2()
    {
        return new Schedule(PlayAct_ShowPhase_2, SkipAct_ShowPhase_2);
    }

    private void PlayAct_ShowPhase_2(System.Action _onEnd)
    {
        PlayTween(this.phase_2,()=> 
        {
            _onEnd();
        });
    }

    private void SkipAct_ShowPhase_2(System.Action _onEnd)
    {
        // Like the other skips this one disables the tween while setting the final scale.
        phase_2.enabled = false;
        phase_2.transform.localScale = phase_2.to;
        _onEnd();
    }

    private Schedule CreateActSchedule_RankChange()
    {
        return new Schedule(PlayAct_RankChange, SkipAct_RankChange);
    }

    /// <summary>
    /// Delegates to resultGlobalRank. This act is only queued on the rank-change path.
    /// </summary>
    private void PlayAct_RankChange(System.Action _onEnd)
    {
        resultGlobalRank.PlayAct(_onEnd);
    }

    private void SkipAct_RankChange(System.Action _onEnd)
    {
        resultGlobalRank.SkipAct(_onEnd);
    }

    private Schedule CreateActSchedule_HidePhase_2()
    {
        return new Schedule(PlayAct_HidePhase_2, SkipAct_HidePhase_2);
    }

    /// <summary>
    /// Reverses the same tween that ShowPhase_2 played, so the panel returns to its from scale. The
    /// callback is registered before PlayReverse so it is in place when the reverse ends.
    /// </summary>
    private void PlayAct_HidePhase_2(System.Action _onEnd)
    {
        this.phase_2.SetOnFinished(()=> 
        {
            _onEnd();
        });
        this.phase_2.PlayReverse();
    }

    /// <summary>
    /// Ends at from, matching where PlayReverse stops, rather than at to.
    /// </summary>
    private void SkipAct_HidePhase_2(System.Action _onEnd)
    {
        phase_2.enabled = false;
        phase_2.transform.localScale = phase_2.from;
        _onEnd();
    }

    private Schedule CreateActSchedule_ShowPhase_3()
    {
        return new Schedule(PlayAct_ShowPhase_3, SkipAct_ShowPhase_3);
    }

    private void PlayAct_ShowPhase_3(System.Action _onEnd)
    {
        PlayTween(this.phase_3, ()=>
        {
            _onEnd();
        });
    }

    private void SkipAct_ShowPhase_3(System.Action _onEnd)
    {
        phase_3.enabled = false;
        phase_3.transform.localScale = phase_3.to;
        _onEnd();
    }

    private Schedule CreateActSchedule_Reward()
    {
        return new Schedule(PlayAct_Reward, SkipAct_Reward);
    }

    private void PlayAct_Reward(System.Action _onEnd)
    {
        this.resultReward.PlayAct(_onEnd);
    }

    private void SkipAct_Reward(System.Action _onEnd)
    {
        this.resultReward.SkipAct(_onEnd);
    }

    private Schedule CreateActSchedule_ShowButton()
    {
        return new Schedule(PlayAct_ShowButton, SkipAct_ShowButton);
    }

    /// <summary>
    /// All button tweens start in the same pass. Only the one at index 0 carries _onEnd, so the
    /// schedule waits on that button alone while the others may still be moving.
    /// </summary>
    private void PlayAct_ShowButton(System.Action _onEnd)
    {
        for (int i = 0; i < this.tweenPosListButton.Count; i++)
        {
            int index = i;
            if (index == 0)
            {
                PlayTween(this.tweenPosListButton[index], ()=> 
                {
                    _onEnd();
                });
            }
            else
            {
                PlayTween(this.tweenPosListButton[index], ()=> { });
            }
        }
    }

    /// <summary>
    /// Snaps every button to its to position, then calls _onEnd once after the loop.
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
