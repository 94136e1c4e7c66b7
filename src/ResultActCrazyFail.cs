/*
 * Runs the failed result as a single schedule list. After a short delay the light and characters
 * appear; then the result and coin panels slide in, the coin act, the fail progress act and the
 * lucky reward act run, and the buttons slide in last. With only one list, the first Play from the
 * base covers the whole sequence, and a skip-button tap skips all of its remaining steps. Init
 * parks the result, coin and button tweens at their start positions and hides the light and
 * characters so the first act can reveal them.
 */
using System.Collections.Generic;

using UnityEngine;

public class ResultActCrazyFail : ResultActBase
{
    [SerializeField]
    ResultLight resultLight;

    [SerializeField]
    List<Character3DView> characterViewList;

    [SerializeField]
    TweenPosition tweenResult;

    [SerializeField]
    TweenPosition tweenCoin;

    [SerializeField]
    ResultCoin coin;

    [SerializeField]
    ResultRewardLucky rewardLucky;

    [SerializeField]
    ProgressState_Crazy process;


    [SerializeField]
    List<TweenPosition> tweenPosListButton;




    /// <summary>
    /// All references are used without null checks, so every field must be assigned in the scene.
    /// </summary>
    public override void Init() {
        InitResult();
        InitCoin();
        InitButtons();

        SetLightActive(false);
        SetCharacterActive(false);

        AddScheduleList(GetScheduleList_1());
    }

    void InitResult() {
        tweenResult.enabled = false;
        tweenResult.transform.localPosition = tweenResult.from;
    }

    void InitCoin() {
        tweenCoin.enabled = false;
        tweenCoin.transform.localPosition = tweenCoin.from;
    }

    /// <summary>
    /// Buttons are both disabled and moved to their from positions, so the button act starts from a
    /// known pose.
    /// </summary>
    void InitButtons() {
        for (int i = 0; i < tweenPosListButton.Count; i++) {
            tweenPosListButton[i].enabled = false;
            tweenPosListButton[i].transform.localPosition = tweenPosListButton[i].from;
        }
    }




    List<Schedule> GetScheduleList_1() {
        List<Schedule> schedule = new List<Schedule>();

        schedule.Add(CreateActSchedule_ShowCharacter());
        schedule.Add(CreateActSchedule_ShowResult());
        schedule.Add(CreateActSchedule_ShowCoin());
        schedule.Add(CreateActSchedule_Coin());
        // Here the progress act follows the coin act, whereas ResultActCrazyClear runs it before
        // the coin panel appears.
        schedule.Add(CreateActSchedule_Process());
        schedule.Add(CreateActSchedule_LuckyReward());

        schedule.Add(CreateActSchedule_ShowButton());

        return schedule;
    }








    
    //setction
    void SetLightActive(bool _enabled) {
        resultLight.SetActive(_enabled);
    }
    void SetCharacterActive(bool _enabled) {
        for (int i = 0; i < characterViewList.Count; i++) {
            if (_enabled) {
                characterViewList[i].Show();
            }
            else {
                characterViewList[i].Hide();
            }
        }
    }





    
    Schedule CreateActSchedule_ShowCharacter() {
        return new Schedule(PlayAct_ShowCharacter, SkipAct_ShowCharacter);
    }
    void PlayAct_ShowCharacter(System.Action _onEnd) {
        // The light and characters appear after 0.5 s and the continuation runs 0.2 s later, 0.7 s
        // in all. Skip does both at once with no wait.
        DoAfterDelay(0.5f, () => {
            SetLightActive(true);
            SetCharacterActive(true);

            DoAfterDelay(0.2f, () => {
                _onEnd();
            });
        });
    }
    void SkipAct_ShowCharacter(System.Action _onEnd) {
        SetLightActive(true);
        SetCharacterActive(true);

        _onEnd();
    }

    
    Schedule CreateActSchedule_ShowResult() {
        return new Schedule(PlayAct_ShowResult, SkipAct_ShowResult);
    }
    void PlayAct_ShowResult(System.Action _onEnd) {
        PlayTween(tweenResult, () => {
            _onEnd();
        });
    }
    void SkipAct_ShowResult(System.Action _onEnd) {
        tweenResult.enabled = false;
        tweenResult.transform.localPosition = tweenResult.to;
        _onEnd();
    }

    
    Schedule CreateActSchedule_ShowCoin() {
        return new Schedule(PlayAct_ShowCoin, SkipAct_ShowCoin);
    }
    void PlayAct_ShowCoin(System.Action _onEnd) {
        PlayTween(tweenCoin, () => {
            _onEnd();
        });
    }
    void SkipAct_ShowCoin(System.Action _onEnd) {
        tweenCoin.enabled = false;
        tweenCoin.transform.localPosition = tweenCoin.to;
        _onEnd();
    }

    
    Schedule CreateActSchedule_Coin() {
        return new Schedule(PlayAct_Coin, SkipAct_Coin);
    }
    void PlayAct_Coin(System.Action _onEnd) {
        coin.PlayAct(_onEnd);
    }
    void SkipAct_Coin(System.Action _onEnd) {
        coin.SkipAct(_onEnd);
    }

    
    Schedule CreateActSchedule_Process() {
        return new Schedule(PlayAct_Process, SkipAct_Process);
    }
    void PlayAct_Process(System.Action _onEnd) {
        process.PlayAct_Fail(_onEnd);
    }
    void SkipAct_Process(System.Action _onEnd) {
        process.SkipAct_Fail(_onEnd);
    }

    
    Schedule CreateActSchedule_LuckyReward() {
        return new Schedule(PlayAct_LuckyReward, SkipAct_LuckyReward);
    }
    void PlayAct_LuckyReward(System.Action _onEnd) {
        rewardLucky.PlayAct(_onEnd);
    }
    void SkipAct_LuckyReward(System.Action _onEnd) {
        rewardLucky.SkipAct(_onEnd);
    }

    
    Schedule CreateActSchedule_ShowButton() {
        return new Schedule(PlayAct_ShowButton, SkipAct_ShowButton);
    }
    void PlayAct_ShowButton(System.Action _onEnd) {
        for (int i = 0; i < tweenPosListButton.Count; i++) {
            // Index 0 alone carries the continuation, whether or not its object is active, so the
            // step ends when the first button tween finishes.
            if (i == 0) {
                EventDelegate.Set(tweenPosListButton[i].onFinished, () => { _onEnd(); });
            }

            tweenPosListButton[i].enabled = true;
            tweenPosListButton[i].ResetToBeginning();
            tweenPosListButton[i].PlayForward();
        }
    }
    void SkipAct_ShowButton(System.Action _onEnd) {
        for (int i = 0; i < tweenPosListButton.Count; i++) {
            // Positions snap to to while the enabled flags are left unchanged.
            tweenPosListButton[i].transform.localPosition = tweenPosListButton[i].to;
        }

        _onEnd();
    }
}
