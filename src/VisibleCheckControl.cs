/*
 * Combines the visibility of every renderer under a GameObject into one visible or invisible
 * signal. The constructor attaches or reuses a VisibleCheck on each renderer and gives it an index
 * into states. OnVisible fires the visible callbacks only when a renderer turns visible while all
 * were invisible; OnInvisible fires the invisible callbacks whenever a report leaves none visible.
 */
using System.Collections.Generic;
using UnityEngine;

public class VisibleCheckControl
{
    List<bool> states = new List<bool>();
    List<VisibleCheck> visibleCheckList = new List<VisibleCheck>();
    
    List<System.Action> onVisibles = new List<System.Action>();
    List<System.Action> onInvisibles = new List<System.Action>();

    public VisibleCheckControl(GameObject _owner)
    {
        InitChild(_owner);
    }

    public void CheckImmediately()
    {
        for (int i = 0; i < visibleCheckList.Count; ++i)
        {
            visibleCheckList[i].Check();
        }
    }

    public void AddListener(System.Action _onVisible, System.Action _onInvisible)
    {
        onVisibles.Add(_onVisible);
        onInvisibles.Add(_onInvisible);
    }

    public void OnVisible(int _id)
    {
        // Reads the old state before setting the flag: with states [false,false] a report for id 1
        // fires the callbacks, but a later one for id 0, seeing [false,true], does not.
        bool before = IsAllInvisible();
        states[_id] = true;

        if (before)
        {
            for (int i = 0; i < onVisibles.Count; i++)
            {
                onVisibles[i].Invoke();
            }
        }
    }

    public void OnInvisible(int _id)
    {
        states[_id] = false;

        // Fires on every invisible report while none is visible, so CheckImmediately with all
        // renderers hidden calls each callback once per renderer.
        if (IsAllInvisible())
        {
            for (int i = 0; i < onInvisibles.Count; i++)
            {
                onInvisibles[i].Invoke();
            }
        }
    }

    void InitChild(GameObject _owner)
    {
        // includeInactive is true, so disabled renderers also get an index; their flag stays false
        // until they report visible.
        Renderer[] renderers = _owner.GetComponentsInChildren<Renderer>(true);

        VisibleCheck visibleCheck = null;
        int idIndex = 0;
        for (int i = 0; i < renderers.Length; ++i)
        {
            visibleCheck = renderers[i].GetComponent<VisibleCheck>();
            if (null == visibleCheck)
            {
                visibleCheck = renderers[i].gameObject.AddComponent<VisibleCheck>();
            }

            // The id equals the position in states and visibleCheckList; a reused VisibleCheck is
            // re-pointed at this control.
            visibleCheck.Init(this, renderers[i], idIndex++);
            states.Add(false);
            visibleCheckList.Add(visibleCheck);
        }
    }

    bool IsAllInvisible()
    {
        bool isAllInvisible = true;
        for (int i = 0; i < states.Count; i++)
        {
            if (states[i])
            {
                isAllInvisible = false;
                break;
            }
        }

        return isAllInvisible;
    }
}
