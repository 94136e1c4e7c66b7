/*
 * Waits until every particle system under a target has stopped, then calls one callback.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ParticleEndChecker : MonoBehaviour {
    [SerializeField]
    private GameObject target;

    private List<ParticleSystem> particleList;

    private Action onEnd                = () => { };

    public void Check(Action _onEnd) {
        // A second Check replaces the callback, so both running coroutines end up calling the
        // newest one.
        onEnd   = _onEnd;
        StartCoroutine(Check_Coroutine());
    }
    
    private void Awake() {
        // Collected once in Awake. Systems added under target later are not watched.
        particleList    = new List<ParticleSystem>(target.GetComponentsInChildren<ParticleSystem>());
    }

    private IEnumerator Check_Coroutine() {
        var _playingIndex       = -1;
        while (true) {
            _playingIndex       = particleList.FindIndex(_e => _e.isPlaying);
            // With no playing systems (or an empty list), onEnd runs on the coroutine's first
            // step, inside Check itself.
            if (_playingIndex == -1) {
                onEnd();
                break;
            }
            // Polls once per frame.
            yield return null;
        }
    }
}
