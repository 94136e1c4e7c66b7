/*
 * Makes the car flicker while the unbeatable state is on by toggling every direct child of the
 * CarAnimationEventListener object every 0.02 seconds. Init registers the start and end events and
 * collects those children. A start event restarts the flicker, an end event stops it, and stopping
 * always leaves the children visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnBeatableStateActor : MonoBehaviour
{
    Coroutine actCoroutine = null;
    List<Transform> bodyList = new List<Transform>();

    public void Init()
    {
        G.ED.AddEventListener<EActionEvent>(SolvonorEventType.START_UNBEATABLE_SOLVONOR, OnStartUnBeatableSolvonor);
        G.ED.AddEventListener<EActionEvent>(SolvonorEventType.END_UNBEATABLE_SOLVONOR, OnEndUnBeatableSolvonor);
        InitBody();
    }

    void OnDestroy()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EActionEvent>(SolvonorEventType.START_UNBEATABLE_SOLVONOR, OnStartUnBeatableSolvonor);
            G.ED.RemoveEventListener<EActionEvent>(SolvonorEventType.END_UNBEATABLE_SOLVONOR, OnEndUnBeatableSolvonor);
        }
    }

    void InitBody()
    {
        // Only the first such component among this object's children is used; without one, the
        // body list stays empty and the flicker does nothing.
        CarAnimationEventListener carAnimationEventListener = gameObject.GetComponentInChildren<CarAnimationEventListener>();
        if (null == carAnimationEventListener)
        {
            return;
        }
        for (int i = 0; i < carAnimationEventListener.transform.childCount; i++)
        {
            bodyList.Add(carAnimationEventListener.transform.GetChild(i));
        }
    }

    void OnStartUnBeatableSolvonor(EActionEvent _e)
    {
        // Stopping first keeps a repeated start event from running two flicker coroutines.
        StopAct();
        StartAct();
    }

    void OnEndUnBeatableSolvonor(EActionEvent _e)
    {
        StopAct();
    }

    void StartAct()
    {
        actCoroutine = StartCoroutine(ActCoroutine());
    }

    void StopAct()
    {
        if (actCoroutine != null)
        {
            StopCoroutine(actCoroutine);
            actCoroutine = null;
        }

        // Runs even when no flicker was active, so every stop leaves the body shown.
        SetBodyActive(true);
    }

    void SetBodyActive(bool _enabled)
    {   
        for (int i = 0; i < bodyList.Count; i++)
        {
            bodyList[i].gameObject.SetActive(_enabled);
        }
    }

    IEnumerator ActCoroutine()
    {
        // Starts true and flips before the first set, so the first toggle hides the body.
        bool _enabled = true;

        while (true)
        {
            _enabled = !_enabled;
            SetBodyActive(_enabled);
            yield return new WaitForSeconds(0.02f);
        }
    }
}
