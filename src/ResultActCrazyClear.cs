/*
 * Runs the cleared result as two schedule lists. The first shows the characters, slides in the
 * result, runs the clear progress act, slides in the coin panel and plays the coin act. The second
 * plays the first phase tween, then the second, then the reward act and the button tweens. Because
 * the base plays one list per Play call, the second list starts only on a later Play or a
 * skip-button tap after the first has finished. Init puts every tween in its starting state before
 * the lists are registered.
 */
using System.Collections.Generic;

using UnityEngine;

public class ResultActCrazyClear : ResultActBase
{
    [SerializeField]
    TweenPosition tweenResult;

    [SerializeField]
    TweenPosition tweenCoin;

    [SerializeField]
    ResultCoin coin;

    [SerializeField]
    ProgressState_Crazy process;

    [SerializeField]
    TweenScale tweenPhase_1;
    [SerializeField]
    TweenScale tweenPhase_2;

    [SerializeField]
    ResultRewardBase reward;

    [SerializeField]
    List<TweenPosition> buttonTweenList;

    [SerializeField]
    List<TweenPosition> characterTweenList;



    
    /// <summary>
    /// Every serialized field is used without a null check, so all of them must be assigned in the
    /// scene.
    /// </summary>
    public override void Init() {
        InitResult();
        InitCoin();
        InitPhase();
        InitButtons();
        InitCharacter();

        AddScheduleList(GetScheduleList_1());
        AddScheduleList(GetScheduleList_2());
    }

    List<Schedule> GetScheduleList_1() {
        List<Schedule> schedule = new List<Schedule>();

        // Every act is added unconditionally; none of these steps goes through the null-filtering
        // AddFlow.
        schedule.Add(CreateActSchedule_ShowCharacter());
        schedule.Add(CreateActSchedule_ShowResult());
        schedule.Add(CreateActSchedule_Process());
        schedule.Add(CreateActSchedule_ShowCoin());
        schedule.Add(CreateActSchedule_Coin());

        return schedule;
    }
    List<Schedule> GetScheduleList_2() {
        List<Schedule> schedule = new List<Schedule>();

        schedule.Add(CreateActSchedule_HidePhase_1());
        schedule.Add(CreateActSchedule_ShowPhase_2());
        schedule.Add(CreateActSchedule_Reward());
        schedule.Add(CreateActSchedule_Button());

        return schedule;
    }

    /// <summary>
    /// C# prefers applicable methods declared in the derived type, so the lambda calls in this
    /// class bind to this overload rather than the base PlayTween. It attaches the finish callback
    /// before the tween is reset and started.
    /// </summary>
    void PlayTween(UITweener _tween, EventDelegate.Callback _onEnd) {
        _tween.enabled = true;
        _tween.SetOnFinished(_onEnd);
        _tween.ResetToBeginning();
        _tween.PlayForward();
    }



    /// <summary>
    /// Button and character tweens are only disabled here. Their positions stay as placed in the
    /// scene until their acts reset or snap them.
    /// </summary>
    void InitButtons() {
        for (int i = 0; i < buttonTweenList.Count; i++) {
            buttonTweenList[i].enabled = false;
        }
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
    /// Both phase objects are activated and held at their from scale, so neither changes before the
    /// second list plays them.
    /// </summary>
    void InitPhase() {
        NGUITools.SetActive(tweenPhase_1.gameObject, true);
        tweenPhase_1.enabled = false;
        tweenPhase_1.transform.localScale = tweenPhase_1.from;

        NGUITools.SetActive(tweenPhase_2.gameObject, true);
        tweenPhase_2.enabled = false;
        tweenPhase_2.transform.localScale = tweenPhase_2.from;
    }
    void InitCharacter() {
        for (int i = 0; i < characterTweenList.Count; i++) {
            characterTweenList[i].enabled = false;
        }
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
        process.PlayAct_Clear(_onEnd);
    }
    void SkipAct_Process(System.Action _onEnd) {
        process.SkipAct_Clear(_onEnd);
    }

    Schedule CreateActSchedule_HidePhase_1() {
        return new Schedule(PlayAct_HidePhase_1, SkipAct_HidePhase_1);
    }
    /// <summary>
    /// Plays tweenPhase_1 forward from its from scale to its to scale; the visible effect depends
    /// on the values set on that tween.
    /// </summary>
    void PlayAct_HidePhase_1(System.Action _onEnd) {
        PlayTween(tweenPhase_1, () => {
            _onEnd();
        });
    }
    void SkipAct_HidePhase_1(System.Action _onEnd) {
        tweenPhase_1.enabled = false;
        tweenPhase_1.transform.localScale = tweenPhase_1.to;
        _onEnd();
    }

    Schedule CreateActSchedule_ShowPhase_2() {
        return new Schedule(PlayAct_ShowPhase_2, SkipAct_ShowPhase_2);
    }
    void PlayAct_ShowPhase_2(System.Action _onEnd) {
        PlayTween(tweenPhase_2, () => {
            _onEnd();
        });
    }
    void SkipAct_ShowPhase_2(System.Action _onEnd) {
        tweenPhase_2.enabled = false;
        tweenPhase_2.transform.localScale = tweenPhase_2.to;
        _onEnd();
    }

    Schedule CreateActSchedule_ShowCharacter() {
        return new Schedule(PlayAct_Character, SkipAct_Character);
    }
    /// <summary>
    /// Only the first character tween carries the continuation, so the act ends when it finishes,
    /// whatever the other tweens' durations.
    /// </summary>
    void PlayAct_Character(System.Action _onEnd) {
        for (int i = 0; i < characterTweenList.Count; i++) {
            if (i == 0) {
                EventDelegate.Set(characterTweenList[i].onFinished, () => { _onEnd(); });
            }

            characterTweenList[i].enabled = true;
            characterTweenList[i].ResetToBeginning();
            characterTweenList[i].PlayForward();
        }
    }
    void SkipAct_Character(System.Action _onEnd) {
        for (int i = 0; i < characterTweenList.Count; i++) {
            characterTweenList[i].enabled = false;
            characterTweenList[i].transform.localPosition = characterTweenList[i].to;
        }

        _onEnd();
    }

    Schedule CreateActSchedule_Reward() {
        return new Schedule(PlayAct_Reward, SkipAct_Reward);
    }
    void PlayAct_Reward(System.Action _onEnd) {
        reward.PlayAct(_onEnd);
    }
    void SkipAct_Reward(System.Action _onEnd) {
        reward.SkipAct(_onEnd);
    }

    Schedule CreateActSchedule_Button() {
        return new Schedule(PlayAct_Button, SkipAct_Button);
    }
    void PlayAct_Button(System.Action _onEnd) {
        // The continuation goes on the first button whose object is active, because an inactive
        // object's tween does not update and would never finish. If button 0 is inactive and
        // buttons 1 and 2 are active, button 1 carries it, and isEndSet stops button 2 from
        // replacing it.
        bool isEndSet = false;

        for (int i = 0; i < buttonTweenList.Count; i++) {
            if (buttonTweenList[i].gameObject.activeSelf && !isEndSet) {
                EventDelegate.Set(buttonTweenList[i].onFinished, () => { _onEnd(); });
                isEndSet = true;
            }

            buttonTweenList[i].enabled = true;
            buttonTweenList[i].ResetToBeginning();
            buttonTweenList[i].PlayForward();
        }
    }
    /// <summary>
    /// Unlike play, skip disables every tween, active or not, and snaps each one to its to position
    /// before continuing.
    /// </summary>
    void SkipAct_Button(System.Action _onEnd) {
        for (int i = 0; i < buttonTweenList.Count; i++) {
            buttonTweenList[i].enabled = false;
            buttonTweenList[i].transform.localPosition = buttonTweenList[i].to;
        }

        _onEnd();
    }
}
