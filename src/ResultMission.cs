/*
 * Shows a mission result. Init treats the mission as a success when the reward list has entries,
 * then sets the reward, goal text and marks and puts the panel at its from scale. PlayAct scales
 * the panel in. On success it then counts the reward up and plays the success mark before calling
 * _onEnd; on failure it ends after the panel tween. SkipAct sets the final state and calls _onEnd
 * after a short coroutine delay.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;


public class ResultMission : MonoBehaviour
{
    [SerializeField] TweenScale tweenShow;
    [SerializeField] TweenScale tweenSuccessMark;

    [SerializeField] GameObject failMark;

    [SerializeField] UILabel lblGoal;

    [SerializeField] GameObject missionReward;
    [SerializeField] UISprite rewardIcon;
    [SerializeField] NumberPlusActor rewardAmountActor;

    bool missionSuccess = false;

    int rewardAmount = 0;

    /// <summary>
    /// A null or empty list means failure. Otherwise only the first reward is shown and any others
    /// are ignored.
    /// </summary>
    public void Init(List<DReward> _rewardList)
    {
        if (_rewardList.IsNullOrEmpty())
        {
            missionSuccess = false;
            NGUITools.SetActive(missionReward, false);
        }
        else
        {
            missionSuccess = true;
            DReward reward = _rewardList[0];
            InitReward(reward);            
        }

        InitTweenShow();
        InitMark();
        SetGoal();
    }

    /// <summary>
    /// Each step starts only after the previous one reports finishing, so a success runs the panel,
    /// the count and the mark in that order.
    /// </summary>
    public void PlayAct(System.Action _onEnd)
    {
        tweenShow.ResetToBeginning();
        tweenShow.PlayForward();
        tweenShow.SetOnFinished(()=> 
        {
            if (missionSuccess)
            {
                rewardAmountActor.Plus(rewardAmount, 0.2f, ()=> 
                {
                    tweenSuccessMark.ResetToBeginning();
                    tweenSuccessMark.PlayForward();
                    tweenSuccessMark.SetOnFinished(()=> 
                    {
                        _onEnd();
                    });
                });
            }
            else
            {
                _onEnd();   
            }
        });
    }

    /// <summary>
    /// On failure rewardAmount stays 0 and the success mark was deactivated in InitMark, so mainly
    /// the panel scale changes. _onEnd then waits 0.1 seconds of WaitForSeconds.
    /// </summary>
    public void SkipAct(System.Action _onEnd)
    {
        tweenShow.enabled = false;
        tweenShow.transform.localScale = tweenShow.to;
        if (missionSuccess)
        {
            tweenSuccessMark.enabled = false;
            tweenSuccessMark.transform.localScale = tweenSuccessMark.to;
        }
        rewardAmountActor.Stop();
        rewardAmountActor.SetNumberDirectly(rewardAmount);
        StartCoroutine(DoAfterDelay(0.1f, () => 
        {
            _onEnd();
        }));
    }

    void InitTweenShow()
    {
        tweenShow.enabled = false;
        tweenShow.transform.localScale = tweenShow.from;
    }

    void InitMark()
    {
        tweenSuccessMark.gameObject.SetActive(missionSuccess);
        tweenSuccessMark.enabled = false;
        tweenSuccessMark.transform.localScale = tweenSuccessMark.from;

        NGUITools.SetActive(failMark, !missionSuccess);
    }

    void SetGoal()
    {
        lblGoal.text = G.LOBBY_ADV.stage.descMission;
    }

    void InitReward(DReward _reward)
    {
        rewardIcon.spriteName = _reward.icon;
        rewardAmount = _reward.amount;
        rewardAmountActor.SetNumberDirectly(0);
        NGUITools.SetActive(missionReward, true);
    }

    IEnumerator DoAfterDelay(float _delay, System.Action _do)
    {
        yield return new WaitForSeconds(_delay);
        _do();
    }
}
