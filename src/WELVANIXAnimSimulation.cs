/*
 * Advances animation states by hand instead of letting Unity play them. Each state runs at speed
 * 0, and its normalized time is set every frame from an elapsed counter over a duration scaled by
 * the playback speed. Several states can run together in playList. CheckPlaying drops finished
 * non-looping states, and when none remain the start flag clears and OnEnd runs. Animation events
 * read from an AniEventListenerBase are sent as messages at their clip times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WELVANIXAnimSimulation : WELVANIXAnimBase {
    #region class AnimEvent

    /// <summary>
    /// A per-clip event queue sorted by time. idx points at the next event, and ready turns off
    /// after the last one until Reset rearms the queue on loop or stop.
    /// </summary>
    private class WELVANIXAnimationEvent {
        private GameObject listener;
        public List<AniEventListenerBase.AnimEventData> datas = new List<AniEventListenerBase.AnimEventData>();
        private bool ready;
        private int idx;

        public WELVANIXAnimationEvent(GameObject _listener) {
            listener = _listener;
        }

        public void Reset() {
            ready = true;
            idx = 0;
        }

        public bool CanFireEvent(float _time) {
            return (ready && _time >= datas[idx].time);
        }

        public void Fire() {
            // A string parameter wins; otherwise an int parameter is sent only when it is above
            // -1, and an event with neither is skipped but still consumed.
            if (string.IsNullOrEmpty(datas[idx].stringParam)) {
                if (datas[idx].intParam > -1)
                    listener.SendMessage(datas[idx].eventName, datas[idx].intParam, SendMessageOptions.DontRequireReceiver);
            }
            else {
                listener.SendMessage(datas[idx].eventName, datas[idx].stringParam, SendMessageOptions.DontRequireReceiver);
            }

            ++idx;
            if (idx == datas.Count) {
                idx = 0;
                ready = false;
            }
        }
    }

    #endregion

    private Dictionary<string, WELVANIXAnimationEvent> animEvents;
    /// <summary>
    /// Elapsed and duration are real seconds after speed scaling, and a duration of 0 marks a state
    /// as not playing.
    /// </summary>
    private Dictionary<string, float> elapsedList = new Dictionary<string, float>();
    private Dictionary<string, float> durationList = new Dictionary<string, float>();
    private List<string> playList = new List<string>();
    /// <summary>
    /// speedN is the speed in hundredths, used to ignore changes that round to the same value;
    /// speedF is the inverse speed that stretches durations.
    /// </summary>
    protected int speedN = 100;
    protected float speedF = 1.0f;

    public override AnimationState Play(string _stateName) {
        _stateName = FixStateName(_stateName);
        if (string.IsNullOrEmpty(_stateName))
            return null;

        // Stopping the state first zeroes its duration, so CheckPlaying drops any old entry before
        // it is re-added and a state appears in playList at most once.
        Stop(_stateName);
        anim.Play(_stateName);
        AnimationState curState = anim[_stateName];
        ResetState(curState);
        elapsedList[_stateName] = 0f;
        // At speed 2, speedF is 0.5 and a 1-second clip lasts 0.5 seconds.
        durationList[_stateName] = curState.length * speedF;
        playList.Add(_stateName);
        lastStateName = _stateName;

        SetStartFlag(true);

        return curState;
    }

    public override void Stop(bool _clearList = false) {
        if (anim != null)
            anim.Stop();

        // Entries stay in the list unless _clearList is set; their zero durations make the next
        // CheckPlaying remove them.
        foreach (string str in playList) {
            elapsedList[str] = 0f;
            durationList[str] = 0f;
            ResetState(anim[str]);

            if (animEvents.Has(str))
                animEvents[str].Reset();
        }

        if (_clearList) {
            if (playList.IsNullOrEmpty() == false)
                playList.Clear();
        }

        SetStartFlag(false);
    }

    public override void Stop(string _stateName) {
        _stateName = FixStateName(_stateName);
        if (_stateName != string.Empty) {
            anim.Stop(_stateName);
            elapsedList[_stateName] = 0f;
            durationList[_stateName] = 0f;
            ResetState(anim[_stateName]);

            if (animEvents.Has(_stateName))
                animEvents[_stateName].Reset();
        }
        CheckPlaying();
    }

    public override void SetSpeed(float _speed) {
        // Zero or negative speeds are ignored.
        if (_speed > 0f) {
            int newN = Mathf.RoundToInt(_speed * 100f);

            if (speedN == newN)
                return;

            speedN = newN;
            float oldF = speedF;
            speedF = 1.0f / _speed;
            if (IsStarted()) {
                // For example, 0.3 elapsed of a 1-second duration at speed 1 becomes 0.15 of 0.5
                // at speed 2, still 30 percent of the way through.
                foreach (string str in playList) {
                    // Elapsed time is scaled by the ratio of new to old factor, so progress is
                    // kept.
                    elapsedList[str] *= speedF / oldF;
                    durationList[str] = anim[str].length * speedF;
                }
            }
        }
    }

    public override bool IsPlaying(string _stateName) {
        _stateName = FixStateName(_stateName);

        if (string.IsNullOrEmpty(_stateName) == true)
            return false;

        if (durationList[_stateName] == 0f)
            return false;

        return (elapsedList[_stateName] < durationList[_stateName]);
    }

    public override bool IsPlaying() {
        if (string.IsNullOrEmpty(lastStateName) == true)
            return false;

        if (durationList[lastStateName] == 0f)
            return false;

        // Unlike the per-state overload, the exact end still counts as playing.
        return (elapsedList[lastStateName] <= durationList[lastStateName]);
    }

    public override void Init(GameObject _owner, TYPE_WELVANIX_END_ACTION _endAction, List<string> _customActions) {
        base.Init(_owner, _endAction, _customActions);

        // Seeds every clip so that lookups by name in both dictionaries find an entry.
        foreach (string str in nameList) {
            elapsedList[str] = 0f;
            durationList[str] = 0f;
        }
    }

    public override void InitAnimationEvents(GameObject _owner) {
        var animEvent = _owner.GetComponent<AniEventListenerBase>();
        if (animEvent != null && animEvent.animEventDataList.IsNullOrEmpty() == false) {
            animEvents = new Dictionary<string, WELVANIXAnimationEvent>();
            var keys = new List<string>();
            // Groups event data by clip name, creating one queue per clip the first time that clip
            // appears.
            for (int i = 0, count = animEvent.animEventDataList.Count; i < count; i++) {
                AniEventListenerBase.AnimEventData data = animEvent.animEventDataList[i];
                string cName = data.clipName;
                if (animEvents.Has(cName) == false) {
                    keys.Add(cName);
                    animEvents[cName] = new WELVANIXAnimationEvent(_owner);
                }
                animEvents[cName].datas.Add(data);
            }

            for (int i = 0, count = keys.Count; i < count; i++) {
                animEvents[keys[i]].datas.Sort(delegate (AniEventListenerBase.AnimEventData _a, AniEventListenerBase.AnimEventData _b) {
                    // Compares in milliseconds, so times less than half a millisecond apart are
                    // treated as equal.
                    return Mathf.RoundToInt(_a.time * 1000f - _b.time * 1000f);
                });
            }
        }
    }

    public override void Update(bool _pauseFree) {
        if (IsStarted() == false)
            return;

        // Pause-free components keep advancing while the game is paused or not ready.
        var tDeltaTime = _pauseFree || (Game.isReady && !Game.isPaused)
                        ? Game.deltaTime
                        : 0f;
        string curName = string.Empty;
        for (int i = 0, count = playList.Count; i < count; i++) {
            curName = playList[i];
            AnimationState curState = anim[curName];

            elapsedList[curName] += tDeltaTime;

            // Dividing by speedF converts back to clip time to match the event's authored time; at
            // most one event per state fires each frame.
            if (animEvents.Has(curName) && animEvents[curName].CanFireEvent(elapsedList[curName] / speedF))
                animEvents[curName].Fire();

            curState.normalizedTime = Mathf.Clamp01(elapsedList[curName] / durationList[curName]);

            if (elapsedList[curName] >= durationList[curName]) {
                if (animEvents.Has(curName))
                    animEvents[curName].Reset();

                if (curState.wrapMode == WrapMode.Loop) {
                    // Carrying the overshoot keeps loops in step: 1.1 elapsed on a 1.0 duration
                    // restarts at 0.1.
                    elapsedList[curName] -= durationList[curName];
                    curState.normalizedTime = Mathf.Clamp01(elapsedList[curName] / durationList[curName]);
                }
                else {
                    // A zero duration marks the state as finished for CheckPlaying.
                    durationList[curName] = 0f;
                }
            }
        }

        CheckPlaying();
        if (IsStarted() == false)
            OnEnd();
    }

    private AnimationState ResetState(AnimationState _state) {
        if (autoResetState)
            _state.normalizedTime = 0f;

        _state.enabled = true;
        // Speed 0 stops Unity from advancing the state, which leaves normalizedTime entirely to
        // Update.
        _state.speed = 0f;

        return _state;
    }

    private void CheckPlaying() {
        if (playList.IsNullOrEmpty()) {
            SetStartFlag(false);
            return;
        }

        // Walks backwards so that RemoveAt does not skip the next entry.
        for (int i = playList.Count - 1; i > -1; --i) {
            var pName = playList[i];
            var pState = anim[pName];
            var res = durationList[pName] == 0f;
            if (pState.wrapMode != WrapMode.Loop &&
                 elapsedList[pName] >= durationList[pName])
                res = true;

            if (res) {
                ResetState(anim[pName]);
                playList.RemoveAt(i);
            }
        }

        if (playList.IsNullOrEmpty())
            SetStartFlag(false);
    }
}
