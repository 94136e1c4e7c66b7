/*
 * Plays a set of particle systems after a delay and reports when they end. Awake stops every
 * particle so nothing plays at load. Play waits in a coroutine, starts every particle and hands
 * _onEnd to endChecker, which decides when it is called. The coroutine runs on this component, so
 * its object must be active; ItemStageWorld activates it first.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class StageWorldUnlockActor : MonoBehaviour
{
    [SerializeField] private ParticleEndChecker endChecker = null;

    [SerializeField] private List<ParticleSystem> particleList = null;

    public void Play(float _delay, Action _onEnd)
    {
        StartCoroutine(DoAfterDelay(() =>
        {
            PlayParticle();
            // Checking starts only after the particles are playing, so the delay is not counted as
            // finished.
            endChecker.Check(_onEnd);
        }, _delay));
    }

    void Awake()
    {
        StopParticle();
    }

    void PlayParticle()
    {
        for (int i = 0; i < particleList.Count; ++i)
        {
            particleList[i].Play();
        }
    }

    void StopParticle()
    {
        for (int i = 0; i < particleList.Count; ++i)
        {
            particleList[i].Stop();
        }
    }

    IEnumerator DoAfterDelay(Action _do, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        _do();
    }
}
