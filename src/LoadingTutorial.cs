/*
 * Freezes a set of animations and particle effects at chosen points so a still tutorial pose can
 * be shown, and returns a localized tip. In Awake, each listed animation is played, moved to its
 * frame and given zero speed, and each particle system is simulated forward to its time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoadingTutorial : MonoBehaviour {

    [SerializeField]
    private List<LoadingTutorial.AniPause> aniPauseList;
    [SerializeField]
    private List<LoadingTutorial.EffectPause> effectPauseList;

    [Serializable]
    private class AniPause {
        public Animation anim;
        public string name = String.Empty;
        public int frame;
    }

    [Serializable]
    private class EffectPause {
        public float time;
        public ParticleSystem particle;
    }

    [SerializeField]
    private string _tipID = String.Empty;

    public string GetTip()
    {
        // Looks up _tipID in Localization2.
        return Localization2.Get(_tipID);
    }

    private void Awake() {
        UpdateState();
    }

    private void UpdateState() {
        Animation _anim = null;
        AnimationState _state = null;
        for(int _index=0; _index < this.aniPauseList.Count; ++_index) {
            _anim = this.aniPauseList[_index].anim;
            _anim.Play(this.aniPauseList[_index].name);
            _state = _anim[this.aniPauseList[_index].name];
            // Frames become seconds through the clip's frame rate: frame 15 of a 30 fps clip is
            // 0.5 seconds.
            _state.time = this.aniPauseList[_index].frame * (1.0f/_state.clip.frameRate);
            // Zero speed holds the clip at that time instead of letting it play on.
            _state.speed = 0.0f;
        }

        for(int _index = 0; _index < this.effectPauseList.Count; ++_index) {
            // Simulate advances the effect by that many seconds at once, so it appears mid-play.
            this.effectPauseList[_index].particle.Simulate(this.effectPauseList[_index].time);
        }
    }
}
