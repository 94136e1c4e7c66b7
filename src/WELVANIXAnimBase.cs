/*
 * Shared core for the two animation playback strategies: it caches the Animation component, its
 * state names and a default clip, and runs end-of-playback handling. Init must run before any
 * Play, because the subclasses read anim and nameList. Subclasses implement the actual play, stop,
 * speed and per-frame update. They call FixStateName to ignore unknown states, keep lastStateName
 * current, and call OnEnd when playback finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class WELVANIXAnimBase {
    protected List<string> nameList;
    protected Animation anim;
    protected GameObject owner;
    protected Dictionary<string, WELVANIXAnimationEndAction> endActionList;
    protected TYPE_WELVANIX_END_ACTION endAction;
    public Action onEnd = () => { };
    protected string lastStateName = string.Empty;
    protected bool autoResetState = true;
    private bool started;

    /// <summary>
    /// Stopping first makes the default clip restart from its beginning.
    /// </summary>
    public void Play() {
        Stop();
        Play(defaultAniName);
    }

    public void Play(string _stateName, WrapMode _mode) {
        AnimationState state = Play(_stateName);
        if (state != null)
            state.wrapMode = _mode;
    }

    public void SetAutoResetState(bool _enable) {
        autoResetState = _enable;
    }

    public void SetCullType(AnimationCullingType _type) {
        anim.cullingType = _type;
    }

    public abstract AnimationState Play(string _stateName);
    public abstract void Stop(bool _clearList = false);
    public abstract void Stop(string _stateName);
    public abstract void SetSpeed(float _speed);
    public abstract bool IsPlaying(string _stateName);
    public abstract bool IsPlaying();

    private string defaultAniName = string.Empty;

    public virtual void Init(GameObject _owner, TYPE_WELVANIX_END_ACTION _endAction, List<string> _customActions) {
        owner = _owner;
        endAction = _endAction;

        anim = _owner.GetComponent<Animation>();
        nameList = anim.GetAnimationNames();
        // With no default clip the first state is used, so the component needs at least one state.
        defaultAniName = (anim.clip)
            ? anim.clip.name
            : nameList[0];

        if (_customActions.IsNullOrEmpty() == false) {
            endActionList = new Dictionary<string, WELVANIXAnimationEndAction>();
            // Each entry has the form state|number|target; for example Open|1|Idle makes Idle play
            // after Open ends under the custom end action. A repeated state name replaces the
            // earlier entry.
            foreach (string line in _customActions) {
                string[] words = line.Split('|');
                endActionList[words[0]] = new WELVANIXAnimationEndAction {
                    type = (TYPE_WELVANIX_END_ACTION_ANIMATION)int.Parse(words[1]),
                    target = words[2]
                };
            }
        }
    }

    public virtual void InitAnimationEvents(GameObject _owner) { }

    public virtual void TurnOn() { }
    public virtual void TurnOff() { }

    public void Enable() {
        // The flag is read before Stop clears it, so a component that was playing when disabled
        // restarts its default clip on re-enable.
        bool wasStarted = started;
        Stop();
        if (anim.playAutomatically || wasStarted)
            started = true;

        if (started)
            Play();
    }

    public void Disable() {
        return;
    }

    public void SetEndCallback(Action _onEnd) {
        onEnd = _onEnd;
    }

    protected void OnEnd() {
        // The callback is detached before it runs, so each SetEndCallback fires at most once and
        // the callback itself may register a new one.
        Action act = onEnd;
        onEnd = null;
        if (act != null)
            act();

        switch (endAction) {
            case TYPE_WELVANIX_END_ACTION.deactivate:
                owner.SetActive(false);
                break;
            case TYPE_WELVANIX_END_ACTION.destroy:
                UnityEngine.Object.Destroy(owner);
                break;
            case TYPE_WELVANIX_END_ACTION.custom:
                if (endActionList.Has(lastStateName))
                    Play(endActionList[lastStateName].target);
                break;
        }
    }

    protected bool IsStarted() {
        return started;
    }

    protected void SetStartFlag(bool _started) {
        started = _started;
    }

    protected string FixStateName(string _stateName) {
        // Unknown names become empty, which the Play overrides treat as a request to do nothing.
        if (nameList.Contains(_stateName) == false)
            _stateName = string.Empty;

        return _stateName;
    }

    public virtual void Update(bool _pauseFree) { }
}
