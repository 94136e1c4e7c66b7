/*
 * Drives a result screen as a series of schedule lists that subclasses register from Init through
 * AddFlow and AddScheduleList. Play runs the list at curScheduleListIndex and advances the index
 * when that list finishes; Skip does the same through the list's skip path. The skip button picks
 * between them: while a list is acting it skips that list, otherwise it starts the next one. After
 * the last list the button is hidden and onEndAllAct fires. Shared tween and delay helpers let
 * subclass acts reset, play or snap UI tweens.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public abstract class ResultActBase : MonoBehaviour
{
    [SerializeField]
    UIButton btnSkip;


    List<ScheduleControl> scheduleControlList = new List<ScheduleControl>();


    int curScheduleListIndex = 0;

    /// <summary>
    /// isActing is set only by Play and cleared by either completion callback; isSkipping blocks a
    /// second skip of the same list.
    /// </summary>
    bool isActing = false;
    bool isSkipping = false;


    public abstract void Init();



   
    public System.Action onEndAllAct = () => { };
    System.Action onEndPlay = () => { };
    
    



    /// <summary>
    /// EventDelegate.Set clears the button's click list before adding, so OnClick_Skip becomes its
    /// only click handler.
    /// </summary>
    void Awake() {
        NGUITools.SetActive(btnSkip.gameObject, true);
        EventDelegate.Set(btnSkip.onClick, OnClick_Skip);
    }






    bool IsActing() {
        return isActing;
    }
    bool IsAllActEnd() {
        return scheduleControlList.Count <= curScheduleListIndex;
    }
    bool IsSkipable() {
        return !isSkipping && !IsAllActEnd();
    }





    /// <summary>
    /// A null schedule is dropped, which is how subclasses leave out steps whose components are
    /// unassigned.
    /// </summary>
    protected void AddFlow(ref List<Schedule> flow, Schedule schedule) {
        if (schedule != null) {
            flow.Add(schedule);
        }
    }
    protected void AddFlow(ref List<Schedule> flow, System.Action<System.Action> actPlay, System.Action<System.Action> actSkip, bool canAdd = true) {
        if (canAdd) {
            flow.Add(new Schedule(actPlay, actSkip));
        }
    }
    /// <summary>
    /// The predicate is evaluated once, while the flow is built, not when the act runs.
    /// </summary>
    protected void AddFlow(ref List<Schedule> flow, System.Action<System.Action> actPlay, System.Action<System.Action> actSkip, System.Func<bool> predicate) {
        if (predicate()) {
            flow.Add(new Schedule(actPlay, actSkip));
        }
    }

    protected void AddScheduleList(List<Schedule> scheduleList) {
        ScheduleControl controller = new ScheduleControl();
        controller.AddSchedule(scheduleList);

        scheduleControlList.Add(controller);
    }




    /// <summary>
    /// Advances and plays the next list with itself as the continuation, which chains every
    /// remaining list. Past the end it resets the index to 0 and invokes onEndPlay.
    /// </summary>
    void PlayNextScheduleList() {
        curScheduleListIndex++;

        if (scheduleControlList.Count <= curScheduleListIndex) {
            curScheduleListIndex = 0;
            
            onEndPlay.Invoke();
        }
        else {
            scheduleControlList[curScheduleListIndex].Play(PlayNextScheduleList);
        }
    }




    public void Play(System.Action _onEnd) {

        // With two lists, the first Play runs list 0 and leaves the index at 1. A later call runs
        // list 1 and the index reaches 2; since 2 <= 2, IsAllActEnd is true, so the button is
        // hidden and onEndAllAct fires before _onEnd. After that, any call only invokes _onEnd.
        if (IsAllActEnd()) { _onEnd(); return; }

        isActing = true;

        scheduleControlList[curScheduleListIndex].Play(() => {
            curScheduleListIndex++;

            isActing = false;

            if (IsAllActEnd()) {
                NGUITools.SetActive(btnSkip.gameObject, false);
                onEndAllAct.Invoke();
            }

            _onEnd();
        });
    }
    void Skip(System.Action onEnd) {

        // Nothing is skipped while a skip is already running or after the last list, but onEnd
        // still runs so the caller is not left waiting.
        if (!IsSkipable()) { onEnd(); return; }

        isSkipping = true;

        scheduleControlList[curScheduleListIndex].Skip(() => {
            curScheduleListIndex++;

            isSkipping = false;
            isActing = false;

            if (IsAllActEnd()) {
                NGUITools.SetActive(btnSkip.gameObject, false);
                onEndAllAct.Invoke();
            }

            onEnd();
        });
    }








    protected void DoAfterDelay(float delay, System.Action action) {
        StartCoroutine(DoAfterDelay_Coroutine(delay, action));
    }
    /// <summary>
    /// The coroutine belongs to this component, so if its object is deactivated before the delay
    /// ends, the action does not run.
    /// </summary>
    IEnumerator DoAfterDelay_Coroutine(float delay, System.Action action) {
        yield return new WaitForSeconds(delay);
        action();
    }


    protected void PlayTween(UITweener tween, System.Action onEnd) {
        tween.enabled = true;
        tween.ResetToBeginning();
        tween.PlayForward();

        EventDelegate.Set(tween.onFinished, () => { onEnd(); });
    }
    protected void StopTween(UITweener tween) {
        tween.enabled = false;

        // Only TweenPosition and TweenScale are handled here, and anything that is not a
        // TweenPosition is read as a TweenScale. StopTween restores the from pose and SkipTween
        // the to pose.
        if (tween is TweenPosition) {
            tween.transform.localPosition = (tween as TweenPosition).from;
        }
        else {
            tween.transform.localScale = (tween as TweenScale).from;
        }
    }
    protected void SkipTween(UITweener tween) {
        tween.enabled = false;

        if (tween is TweenPosition) {
            tween.transform.localPosition = (tween as TweenPosition).to;
        }
        else {
            tween.transform.localScale = (tween as TweenScale).to;
        }
    }







    //Event
    public void OnClick_Skip() {
        // One button serves both roles: during a list it skips, and between lists it starts the
        // next one.
        if (IsActing()) {
            Skip(() => { });
        }
        else {
            Play(() => { });
        }
    }
}
