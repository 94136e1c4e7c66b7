/*
 * Plays named clips on an Animation: the start clip on enable, then idle after a delay, while any
 * clip played in between cancels that pending idle switch.
 */
using UnityEngine;
using System;
using System.Collections;

public class LobbyBtnAnimation : MonoBehaviour {

    [SerializeField] Animation ani;
    [SerializeField] float startDelay = 0.7f;
    Coroutine idleAniPlayCoroutine;

    public void PlayClick()
    {
        PlayAni("Action");
    }

    public void PlayIdle()
    {
        PlayAni("Idle");
    }

    void OnEnable()
    {
        PlayAni("Start");

        // The handle is kept so PlayAni can stop it; with the default 0.7 s, idle starts 0.7 s
        // after enabling unless another clip plays first.
        idleAniPlayCoroutine = StartCoroutine(DoAfterDelay(startDelay, ()=> 
        {
            PlayIdle();
        }));
    }

    void PlayAni(string _aniName)
    {
        // With no Animation assigned nothing plays and the pending idle switch is left running.
        if (null == ani)
            return;

        if (null != idleAniPlayCoroutine)
        {
            StopCoroutine(idleAniPlayCoroutine);
            idleAniPlayCoroutine = null;
        }

        ani.Play(_aniName);
    }

    IEnumerator DoAfterDelay(float _delay, Action _do)
    {
        yield return new WaitForSeconds(_delay);
        _do();
    }
}
