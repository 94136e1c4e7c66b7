/*
 * Animates the player's global rank when it changes. Init stores the old and new rank; only when
 * the rank changed does it fill in the player's name and picture and seed both counters. PlayAct
 * runs both counters together and finishes through the delta counter. SkipAct stops them and shows
 * the new rank.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

public class ResultGlobalRank : MonoBehaviour
{
    [SerializeField] UILabel lblName;
    [SerializeField] NumberPlusActor rankAct;
    [SerializeField] NumberPlusActor deltaAct;
    [SerializeField] ProfilePictureSetter pictureSetter;

    int oldRank;
    int newRank;
    int deltaRank;
    

    /// <summary>
    /// Example: old 10 and new 7 give a deltaRank of -3, so the rank counter starts at 10 and the
    /// delta counter at 3.
    /// </summary>
    public void Init(int _oldRank, int _newRank)
    {
        oldRank = _oldRank;
        newRank = _newRank;
        deltaRank = newRank - oldRank;

        if (IsRankChanged())
        {
            SetName();
            SetPicture();

            rankAct.Init(oldRank);
            deltaAct.Init(-1*deltaRank);
        }
    }

    public void PlayAct(System.Action _onEnd)
    {
        if (!IsRankChanged())
        {
            _onEnd();
            return;
        }

        // The empty callback leaves completion to deltaAct alone.
        rankAct.Plus(deltaRank, 0.3f, ()=> 
        {
            
        });

        deltaAct.Plus(deltaRank, 0.3f, ()=> 
        {
            NGUITools.SetActive(deltaAct.gameObject, false);
            // The handle is kept so SkipAct can stop this delay if a skip arrives during the wait.
            coroutineDelay = StartCoroutine(DoAfterDelay(0.1f, () => 
            {
                _onEnd();
            }));
        });
    }

    public void SkipAct(System.Action _onEnd)
    {
        if (!IsRankChanged())
        {
            _onEnd();
            return;
        }

        if (coroutineDelay != null)
        {
            StopCoroutine(coroutineDelay);
        }
        rankAct.Stop();
        rankAct.SetNumberDirectly(newRank);
        if (deltaAct.gameObject.activeSelf)
        {
            deltaAct.Stop();
            NGUITools.SetActive(deltaAct.gameObject, false);
        }

        _onEnd();
    }

    Coroutine coroutineDelay;
    

    /// <summary>
    /// True only when the new rank number is smaller than the old one; equal or larger counts as no
    /// change.
    /// </summary>
    public bool IsRankChanged()
    {
        return newRank < oldRank;
    }

    void SetName()
    {
        lblName.text = G.ME.name;
    }

    void SetPicture()
    {
        pictureSetter.Set(G.ME);
    }

    IEnumerator DoAfterDelay(float _delay, System.Action _do)
    {
        yield return new WaitForSeconds(_delay);
        _do();
    }
}
