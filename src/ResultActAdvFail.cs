/*
 * Builds the failure result as one schedule list: the light and characters appear, the result and
 * coin panels slide in, the coin act runs, the reward-ad act runs, and the buttons slide in. Each
 * step is a Schedule made of a play action and a skip action, and both receive the continuation
 * that lets the base move on. A step whose serialized reference is unassigned gets null from its
 * Init method, and AddFlow drops it, so the scene's assignments decide which steps exist. Init
 * puts every tween back at its start pose before any act runs.
 */
using System.Collections.Generic;

using UnityEngine;


public class ResultActAdvFail : ResultActBase
{
    [Space(10)]
    [SerializeField]
    List<Character3DView> characterViewList;

    [SerializeField]
    ResultLight resultLight;

    [Space(10)]
    [SerializeField]
    TweenPosition tweenResult;

    [Space(10)]
    [SerializeField]
    TweenPosition tweenCoin;

    [SerializeField]
    ResultCoin coin;

    [Space(10)]
    [SerializeField]
    ResultRewardAdBase rewardAd;

    [Space(10)]
    [SerializeField]
    List<TweenPosition> tweenPosListButton;

    /// <summary>
    /// The light and characters are hidden first so the character act can reveal them. resultLight
    /// and characterViewList must be assigned, because neither helper checks for null.
    /// </summary>
    public override void Init() {
        SetLightActive(false);
        SetCharacterActive(false);

        List<Schedule> flow = new List<Schedule>();


        //Character
        AddFlow(ref flow, Flow_Character_Play, Flow_Character_Skip);

        //Result
        AddFlow(ref flow, Flow_Result_Init());

        //ShowCoin
        AddFlow(ref flow, Flow_ShowCoin_Init());

        // The coin act is added only when coin is assigned, since its play and skip actions call
        // into coin directly.
        AddFlow(ref flow, Flow_Coin_Play, Flow_Coin_Skip, coin != null);

        //Reward Ad
        AddFlow(ref flow, Flow_RewardAd_Init());

        //Button
        AddFlow(ref flow, Flow_Button_Init());


        // Every step goes into a single list, so one Play call from the base covers the whole
        // sequence.
        AddScheduleList(flow);
    }






    //Character
    void Flow_Character_Play(System.Action actNext) {
        // The light and characters appear after 0.5 s, and the continuation runs 0.2 s later, 0.7
        // s in all. WaitForSeconds follows scaled time.
        DoAfterDelay(0.5f, () => {
            SetLightActive(true);
            SetCharacterActive(true);

            DoAfterDelay(0.2f, () => {
                actNext();
            });
        });
    }
    void Flow_Character_Skip(System.Action actNext) {
        SetLightActive(true);
        SetCharacterActive(true);

        actNext();
    }
    
    //Result
    Schedule Flow_Result_Init() {
        if (tweenResult == null) { return null; }

        tweenResult.enabled = false;
        // The panel is parked at from until its act plays it; skip jumps straight to to instead.
        tweenResult.transform.localPosition = tweenResult.from;

        return new Schedule(Flow_Result_Play, Flow_Result_Skip);
    }
    void Flow_Result_Play(System.Action actNext) {
        PlayTween(tweenResult, () => {
            actNext();
        });
    }
    void Flow_Result_Skip(System.Action actNext) {
        tweenResult.enabled = false;
        tweenResult.transform.localPosition = tweenResult.to;

        actNext();
    }

    //ShowCoin
    Schedule Flow_ShowCoin_Init() {
        if (tweenCoin == null) { return null; }

        tweenCoin.enabled = false;
        tweenCoin.transform.localPosition = tweenCoin.from;

        return new Schedule(Flow_ShowCoin_Play, Flow_ShowCoin_Skip);
    }
    void Flow_ShowCoin_Play(System.Action actNext) {
        PlayTween(tweenCoin, () => {
            actNext();
        });
    }
    void Flow_ShowCoin_Skip(System.Action actNext) {
        tweenCoin.enabled = false;
        tweenCoin.transform.localPosition = tweenCoin.to;

        actNext();
    }

    //Coin
    void Flow_Coin_Play(System.Action actNext) {
        coin.PlayAct(actNext);
    }
    void Flow_Coin_Skip(System.Action actNext) {
        coin.SkipAct(actNext);
    }

    //Reward Ad
    Schedule Flow_RewardAd_Init() {
        if (rewardAd == null) { return null; }

        // The ad element is disabled at build time, before its act is reached.
        rewardAd.Disable();

        return new Schedule(Flow_RewardAd_Play, Flow_RewardAd_Skip);
    }
    void Flow_RewardAd_Play(System.Action actNext) {
        rewardAd.PlayAct(actNext);
    }
    void Flow_RewardAd_Skip(System.Action actNext) {
        rewardAd.SkipAct(actNext);
    }

    //Button
    Schedule Flow_Button_Init() {
        if (tweenPosListButton.IsNullOrEmpty()) { return null; }

        for (int i = 0; i < tweenPosListButton.Count; i++) {
            tweenPosListButton[i].enabled = false;
            tweenPosListButton[i].transform.localPosition = tweenPosListButton[i].from;
        }

        return new Schedule(Flow_Button_Play, Flow_Button_Skip);
    }
    void Flow_Button_Play(System.Action actNext) {

        for (int i = 0; i < tweenPosListButton.Count; i++) {
            // Only the first button's finish event carries the continuation, so the step ends when
            // that tween ends even if other buttons run longer. EventDelegate.Set replaces that
            // tween's earlier finish handlers, so replays do not stack continuations.
            if (i == 0) { 
                //end action
                EventDelegate.Set(tweenPosListButton[i].onFinished, () => { actNext(); }); 
            }

            tweenPosListButton[i].enabled = true;
            tweenPosListButton[i].ResetToBeginning();
            tweenPosListButton[i].PlayForward();
        }
    }
    void Flow_Button_Skip(System.Action actNext) {

        // Positions snap to to while the enabled flags are left unchanged.
        for (int i = 0; i < tweenPosListButton.Count; i++) {
            tweenPosListButton[i].transform.localPosition = tweenPosListButton[i].to;
        }

        actNext();
    }


    void SetLightActive(bool isEnabled) {
        resultLight.SetActive(isEnabled);
    }
    void SetCharacterActive(bool isEnabled) {
        for (int i = 0; i < characterViewList.Count; i++) {
            if (isEnabled) {
                characterViewList[i].Show();
            }
            else {
                characterViewList[i].Hide();
            }
        }
    }
}
