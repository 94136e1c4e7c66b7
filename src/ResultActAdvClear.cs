/// <summary>
/// Runs a stage-clear result screen as two ordered sequences of steps that Init builds and hands to
/// the base class with AddScheduleList. Each *_Init method puts its widgets into their starting
/// state at once and returns a Schedule that pairs a Play method, which animates, with a Skip
/// method, which snaps straight to the end state. Components that need no preparation go to AddFlow
/// as a Play/Skip pair plus a flag that is false when the field is unassigned. Every Play and Skip
/// receives an actNext callback and calls it when done, either directly or from a tween, popup or
/// component callback.
/// </summary>
public class ResultActAdvClear : ResultActBase
{
    /// <summary>
    /// Scale tween of the first panel. Init resets it to scale one and shows it; the hide-phase-1
    /// step then plays it, or sets it to scale zero on skip.
    /// </summary>
    [UnityEngine.Space(10f)]
    [UnityEngine.SerializeField]
    private TweenScale tweenScalePhase_1;
    /// <summary>
    /// Scale tween of the second panel. It stays inactive at scale zero until the show-phase-2 step
    /// activates and plays it, or sets it to scale one on skip.
    /// </summary>
    [UnityEngine.SerializeField]
    private TweenScale tweenScalePhase_2;

    /// <summary>
    /// All character tweens start together, but only the first entry's finish advances the
    /// sequence, so later entries can still be moving when the next step runs.
    /// </summary>
    [UnityEngine.Space(10f)]
    [UnityEngine.SerializeField]
    private System.Collections.Generic.List<TweenPosition> characterTweenList;

    /// <summary>
    /// Optional stage-number tween. When it is assigned, stageNoSfx and stageNoDoneSfx are played
    /// without null checks, so both must be assigned too.
    /// </summary>
    [UnityEngine.Space(10f)]
    [UnityEngine.SerializeField]
    private TweenScale stageNoTw;
    [UnityEngine.SerializeField]
    private UnityEngine.AudioSource stageNoSfx;
    [UnityEngine.SerializeField]
    private UnityEngine.AudioSource stageNoDoneSfx;
    /// <summary>
    /// star and starGauge get empty callbacks, so their completion never holds up the sequence;
    /// resultScore's callback alone ends the score step.
    /// </summary>
    [UnityEngine.SerializeField]
    private ResultStar star;
    [UnityEngine.SerializeField]
    private ResultStarGauge starGauge;
    [UnityEngine.SerializeField]
    private ResultScoreBase resultScore;

    /// <summary>
    /// Clear stamp, hidden at init and shown only when Game.isFirstPlay is true. Its scale tween
    /// ends the step, while its alpha tween only triggers stampClearSfx.
    /// </summary>
    [UnityEngine.Space(10f)]
    [UnityEngine.SerializeField]
    private TweenScale stampClearTw;
    [UnityEngine.SerializeField]
    private TweenAlpha stampClearTwAlpha;
    [UnityEngine.SerializeField]
    private UnityEngine.AudioSource stampClearSfx;

    /// <summary>
    /// The coin panel tween waits at its from position during Init and plays before the coin and
    /// mission steps.
    /// </summary>
    [UnityEngine.Space(10f)]
    [UnityEngine.SerializeField]
    private TweenPosition tweenCoin;
    [UnityEngine.SerializeField]
    private ResultCoin coin;

    [UnityEngine.Space(10f)]
    [UnityEngine.SerializeField]
    private ResultMission mission;

    /// <summary>
    /// Shared by the stage-reward step and the chapter-clear step; the chapter-clear step casts it
    /// to ResultRewardAdv.
    /// </summary>
    [UnityEngine.Space(10f)]
    [UnityEngine.SerializeField]
    private ResultRewardBase reward;

    [UnityEngine.Space(10f)]
    [UnityEngine.SerializeField]
    private AdvStageRank rank;

    [UnityEngine.Space(10f)]
    [UnityEngine.SerializeField]
    private PanelCrazyOpen panelCrazyOpen;

    /// <summary>
    /// Disabled during Init; its PlayAct or SkipAct runs in the step just before the buttons.
    /// </summary>
    [UnityEngine.Space(10f)]
    [UnityEngine.SerializeField]
    private ResultRewardAdBase rewardAd;

    /// <summary>
    /// Button tweens are disabled at Init, and Play only re-enables them without calling
    /// ResetToBeginning, unlike the character tweens.
    /// </summary>
    [UnityEngine.Space(10f)]
    [UnityEngine.SerializeField]
    private System.Collections.Generic.List<TweenPosition> buttonTweenList;

    // --------------------------------------------------

    public override void Init()
    {
        // Every *_Init helper called while these lists are built runs immediately, so all widgets
        // take their starting states here, before any step plays; phase 1's list is added before
        // phase 2's.
        InitFlowPhase1();
        InitFlowPhase2();
    }

    // --------------------------------------------------

    private void InitFlowPhase1()
    {
        // AddFlow takes the list by ref, and steps are listed in call order; the flagged calls
        // below pass false when their component is unassigned.
        System.Collections.Generic.List<Schedule> runningAcList = new System.Collections.Generic.List<Schedule>();
        // 캐릭터 연출
        AddFlow(ref runningAcList, Flow_Character_Init());
        // 스코어 연출
        AddFlow(ref runningAcList, Flow_Score_Init());
        // 클리어 인장 연출
        AddFlow(ref runningAcList, Flow_Stamp_Init());
        // 하단 열림 연출
        AddFlow(ref runningAcList, Flow_ShowCoin_Init());
        // 획득 코인
        AddFlow(ref runningAcList, Flow_Coin_Play, Flow_Coin_Skip, coin != null);
        // 미션 달성
        AddFlow(ref runningAcList, Flow_Mission_Play, Flow_Mission_Skip, mission != null);
        AddScheduleList(runningAcList);
    }

    private void InitFlowPhase2()
    {
        // Flow_HidePhase1_Init and Flow_ShowPhase2_Init never return null and use their tweens
        // without checks, so both panel tweens must be assigned.
        System.Collections.Generic.List<Schedule> runningAcList = new System.Collections.Generic.List<Schedule>();
        // 결과창 페이즈1 닫기
        AddFlow(ref runningAcList, Flow_HidePhase1_Init());
        // 결과창 페이즈2 열기
        AddFlow(ref runningAcList, Flow_ShowPhase2_Init());
        // 스테이지 획득 보상
        AddFlow(ref runningAcList, Flow_RewardStageClear_Play, Flow_RewardStageClear_Skip, reward != null);
        // 랭킹
        AddFlow(ref runningAcList, Flow_Rank_Play, Flow_Rank_Skip, rank != null);
        // 크레이지 오픈 연출
        AddFlow(ref runningAcList, Flow_OpenCrazy_Play, Flow_OpenCrazy_Skip, panelCrazyOpen != null);
        // 스테이지 챕터 클리어 보상
        AddFlow(ref runningAcList, Flow_RewardChapterClear_Play, Flow_RewardChapterClear_Skip, reward != null);
        // 보상 광고
        AddFlow(ref runningAcList, Flow_RewardAd_Init());
        // 버튼
        AddFlow(ref runningAcList, Flow_Button_Init());
        AddScheduleList(runningAcList);
    }

    // -------------------------------------------------- 

    private Schedule Flow_Character_Init()
    {
        // A null or empty list builds no character step. Otherwise each tween is stopped and moved
        // to its from position, so Play starts from there.
        if (characterTweenList.IsNullOrEmpty()) { return null; }

        for (int i = 0; i < characterTweenList.Count; i++)
        {
            characterTweenList[i].enabled = false;
            characterTweenList[i].transform.localPosition = characterTweenList[i].from;
        }

        return new Schedule(Flow_Character_Play, Flow_Character_Skip);
    }

    private void Flow_Character_Play(System.Action actNext)
    {
        for (int i = 0; i < characterTweenList.Count; i++)
        {
            if (i == 0)
            {
                // EventDelegate.Set replaces the onFinished delegates instead of adding one, so
                // replaying does not stack actNext calls; only index 0 gets the callback.
                EventDelegate.Set(characterTweenList[i].onFinished, () =>
                {
                    actNext();
                });
            }
            characterTweenList[i].ResetToBeginning();
            characterTweenList[i].PlayForward();
        }
    }

    private void Flow_Character_Skip(System.Action actNext)
    {
        for (int i = 0; i < characterTweenList.Count; i++)
        {
            characterTweenList[i].enabled = false;
            // Skip disables each tween, writes its to position directly, and then advances
            // synchronously.
            characterTweenList[i].transform.localPosition = characterTweenList[i].to;
        }
        actNext();
    }

    // -------------------------------------------------- 

    private Schedule Flow_Score_Init()
    {
        // There is no score step without resultScore, even if stageNoTw, star or starGauge are
        // assigned; the stage number is hidden here and revealed in Play or Skip.
        if (resultScore == null) { return null; }

        ////stage number
        if (stageNoTw != null)
        {
            NGUITools.SetActive(stageNoTw.gameObject, false);
        }

        return new Schedule(Flow_Score_Play, Flow_Score_Skip);
    }

    private void Flow_Score_Play(System.Action actNext)
    {
        if (stageNoTw != null)
        {
            NGUITools.SetActive(stageNoTw.gameObject, true);
            stageNoTw.ResetToBeginning();
            stageNoTw.PlayForward();
            stageNoTw.SetOnFinished(() => { stageNoDoneSfx.Play(); });
            // stageNoSfx plays as the number starts scaling, and stageNoDoneSfx plays when its
            // tween finishes.
            stageNoSfx.Play();
        }
        if (star != null) { star.PlayAct(() => { /* None */ }); }
        if (starGauge != null) { starGauge.PlayAct(() => { /* None */ }); }
        // Only this callback advances. For example, if resultScore finishes before star, the next
        // step starts while star is still animating.
        resultScore.PlayAct(actNext);
    }

    private void Flow_Score_Skip(System.Action actNext)
    {
        if (stageNoTw != null)
        {
            NGUITools.SetActive(stageNoTw.gameObject, true);
            stageNoTw.enabled = false;
            stageNoTw.transform.localScale = stageNoTw.to;
        }

        if (star != null) { star.SkipAct(() => { /* None */ }); }
        if (starGauge != null) { starGauge.SkipAct(() => { /* None */ }); }
        resultScore.SkipAct(actNext);
    }

    //------------------------------------------------- 
    private Schedule Flow_Stamp_Init()
    {
        if (stampClearTw == null) { return null; }

        // The stamp is hidden whenever it exists, but a step is built only on Game.isFirstPlay, so
        // on other plays it stays hidden.
        NGUITools.SetActive(stampClearTw.gameObject, false);

        if (!Game.isFirstPlay) { return null; }

        return new Schedule(Flow_Stamp_Play, Flow_Stamp_Skip);
    }

    private void Flow_Stamp_Play(System.Action actNext)
    {
        NGUITools.SetActive(stampClearTw.gameObject, true);
        // Alpha is set to zero before either tween starts, so the stamp stays invisible until
        // stampClearTwAlpha raises it.
        stampClearTw.gameObject.GetComponent<UIWidget>().alpha = 0;
        stampClearTw.ResetToBeginning();
        stampClearTw.PlayForward();
        // The scale tween's finish advances the sequence, while the alpha tween's finish only
        // plays stampClearSfx, so the sound can come after the next step has begun.
        stampClearTw.SetOnFinished(() => { actNext(); });
        stampClearTwAlpha.ResetToBeginning();
        stampClearTwAlpha.PlayForward();
        stampClearTwAlpha.SetOnFinished(() => { stampClearSfx.Play(); });
    }

    private void Flow_Stamp_Skip(System.Action actNext)
    {
        NGUITools.SetActive(stampClearTw.gameObject, true);
        stampClearTw.enabled = false;
        stampClearTw.transform.localScale = stampClearTw.to;
        stampClearTwAlpha.enabled = false;
        // Skip sets alpha directly on the UIWidget of the alpha tween's object, so stampClearSfx
        // does not play when skipped.
        stampClearTwAlpha.gameObject.GetComponent<UIWidget>().alpha = stampClearTwAlpha.to;

        actNext();
    }

    // --------------------------------------------------

    private Schedule Flow_ShowCoin_Init()
    {
        if (tweenCoin == null) { return null; }

        tweenCoin.enabled = false;
        tweenCoin.transform.localPosition = tweenCoin.from;

        return new Schedule(Flow_ShowCoin_Play, Flow_ShowCoin_Skip);
    }

    private void Flow_ShowCoin_Play(System.Action actNext)
    {
        tweenCoin.ResetToBeginning();
        tweenCoin.PlayForward();
        tweenCoin.SetOnFinished(() =>
        {
            actNext();
        });
    }

    private void Flow_ShowCoin_Skip(System.Action actNext)
    {
        tweenCoin.enabled = false;
        tweenCoin.transform.localPosition = tweenCoin.to;

        actNext();
    }

    // -------------------------------------------------- 

    private void Flow_Coin_Play(System.Action actNext)
    {
        coin.PlayAct(actNext);
    }

    private void Flow_Coin_Skip(System.Action actNext)
    {
        coin.SkipAct(actNext);
    }

    // --------------------------------------------------

    private void Flow_Mission_Play(System.Action actNext)
    {
        mission.PlayAct(() => { actNext(); });
    }

    private void Flow_Mission_Skip(System.Action actNext)
    {
        mission.SkipAct(() => { actNext(); });
    }

    // -------------------------------------------------- 

    private Schedule Flow_HidePhase1_Init()
    {
        // The first panel is made active at scale one here, so it is visible from the start of
        // phase 1 until this step plays.
        tweenScalePhase_1.enabled = false;
        tweenScalePhase_1.transform.localScale = UnityEngine.Vector3.one;
        NGUITools.SetActive(tweenScalePhase_1.gameObject, true);

        return new Schedule(Flow_HidePhase1_Play, Flow_HidePhase1_Skip);
    }

    private void Flow_HidePhase1_Play(System.Action actNext)
    {
        tweenScalePhase_1.enabled = true;
        EventDelegate.Set(tweenScalePhase_1.onFinished, () =>
        {
            // The step advances 0.2 s after the hide tween finishes, which leaves a pause before
            // phase 2 opens.
            DoAfterDelay(0.2f, () => { actNext(); });
        });
        tweenScalePhase_1.ResetToBeginning();
        tweenScalePhase_1.PlayForward();
    }

    private void Flow_HidePhase1_Skip(System.Action actNext)
    {
        tweenScalePhase_1.enabled = false;
        // Skip leaves the object active and hides it by scale zero alone.
        tweenScalePhase_1.transform.localScale = UnityEngine.Vector3.zero;

        actNext();
    }

    private Schedule Flow_ShowPhase2_Init()
    {
        tweenScalePhase_2.enabled = false;
        tweenScalePhase_2.transform.localScale = UnityEngine.Vector3.zero;
        // Phase 2 starts inactive at scale zero, and both Play and Skip reactivate it before
        // scaling.
        NGUITools.SetActive(tweenScalePhase_2.gameObject, false);

        return new Schedule(Flow_ShowPhase2_Play, Flow_ShowPhase2_Skip);
    }

    private void Flow_ShowPhase2_Play(System.Action actNext)
    {
        NGUITools.SetActive(tweenScalePhase_2.gameObject, true);
        tweenScalePhase_2.enabled = true;
        EventDelegate.Set(tweenScalePhase_2.onFinished, () =>
        {
            actNext();
        });
        tweenScalePhase_2.ResetToBeginning();
        tweenScalePhase_2.PlayForward();
    }

    private void Flow_ShowPhase2_Skip(System.Action actNext)
    {
        NGUITools.SetActive(tweenScalePhase_2.gameObject, true);
        tweenScalePhase_2.enabled = false;
        tweenScalePhase_2.transform.localScale = UnityEngine.Vector3.one;

        actNext();
    }

    // --------------------------------------------------

    private void Flow_RewardStageClear_Play(System.Action actNext)
    {
        reward.PlayAct(actNext);
    }

    private void Flow_RewardStageClear_Skip(System.Action actNext)
    {
        reward.SkipAct(actNext);
    }

    private void Flow_Rank_Play(System.Action actNext)
    {
        rank.PlayAct(actNext);
    }

    private void Flow_Rank_Skip(System.Action actNext)
    {
        rank.SkipAct(actNext);
    }

    private void Flow_OpenCrazy_Play(System.Action actNext)
    {
        panelCrazyOpen.PlayAct(actNext);
    }

    private void Flow_OpenCrazy_Skip(System.Action actNext)
    {
        panelCrazyOpen.SkipAct(actNext);
    }

    private void Flow_RewardChapterClear_Play(System.Action actNext)
    {
        // The result of the as-cast is used without a check, so this step needs reward to be a
        // ResultRewardAdv.
        DReward rewardInfo = (reward as ResultRewardAdv).GetChapterClearReward();

        if (rewardInfo != null)
        {
            // With a chapter reward, the popup opens after 0.1 s and actNext runs only when the
            // popup closes; without one, the step advances at once.
            DoAfterDelay(0.1f, () =>
            {
                PanelAdvChapterClearReward p = PopupControl.OpenPopup(TYPE_POPUP.advChapterClearReward) as PanelAdvChapterClearReward;
                p.Init(rewardInfo);
                p.OnClosePanel = () => { actNext(); };
            });
        }
        else
        {
            actNext();
        }
    }

    private void Flow_RewardChapterClear_Skip(System.Action actNext)
    {
        // Skip takes the same path as Play, so a skipped run still opens the chapter reward popup
        // and waits for it to close.
        Flow_RewardChapterClear_Play(actNext);
    }

    private Schedule Flow_RewardAd_Init()
    {
        if (rewardAd == null) { return null; }

        rewardAd.Disable();

        return new Schedule(Flow_RewardAd_Play, Flow_RewardAd_Skip);
    }

    private void Flow_RewardAd_Play(System.Action actNext)
    {
        rewardAd.PlayAct(actNext);
    }

    private void Flow_RewardAd_Skip(System.Action actNext)
    {
        rewardAd.SkipAct(actNext);
    }

    // --------------------------------------------------

    private Schedule Flow_Button_Init()
    {
        // Unlike the character tweens, the buttons are only disabled here and are not moved to
        // their from positions.
        if (buttonTweenList.IsNullOrEmpty()) { return null; }

        for (int i = 0; i < buttonTweenList.Count; i++)
        {
            buttonTweenList[i].enabled = false;
        }

        return new Schedule(Flow_Button_Play, Flow_Button_Skip);
    }

    private void Flow_Button_Play(System.Action actNext)
    {
        for (int i = 0; i < buttonTweenList.Count; i++)
        {
            // As in the character step, only index 0 gets the finishing callback.
            if (i == 0)
            {
                EventDelegate.Set(buttonTweenList[i].onFinished, () =>
                {
                    actNext();
                });
            }
            buttonTweenList[i].enabled = true;
        }
    }

    private void Flow_Button_Skip(System.Action actNext)
    {
        for (int i = 0; i < buttonTweenList.Count; i++)
        {
            buttonTweenList[i].enabled = false;
            // Skip places every button at its to position and advances synchronously.
            buttonTweenList[i].transform.localPosition = buttonTweenList[i].to;
        }
        actNext();
    }
}
