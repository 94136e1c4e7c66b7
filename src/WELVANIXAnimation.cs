/*
 * Component front end that forwards playback calls to a lazily created back end and drives it from
 * Unity's Update with its pause-free flag. Awake runs Init once, and OnEnable restarts the back
 * end only after that. The first Play through any overload fires onPlayFirst a single time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Front end that picks one of two playback back ends from G.welvanixAnimType the first time it is
/// needed.
/// </summary>
public class WELVANIXAnimation : MonoBehaviour {
    public enum Type {
        Original,           // 유니티 애니메이션 처리방식
        Simulation          // 직접 계산해서 시간처리를 하는 방식
    }


    public TYPE_WELVANIX_END_ACTION endAction;
    public List<string> customActions;

    /// <summary>
    /// Defaults to an empty action, so Invoke needs no null check unless a caller assigns null.
    /// </summary>
    public Action onPlayFirst = () => {};
    private bool playFirst;
    private bool pauseFree;
    private WELVANIXAnimBase welvanixAnim;

    public bool isPlaying => GetWELVANIXAnim().IsPlaying();

    #region initialize

    private bool init;

    /// <summary>
    /// GetWELVANIXAnim already runs Init on creation, so the back end's Init runs twice on first setup.
    /// </summary>
    public void Init() {
        if (init)
            return;

        GetWELVANIXAnim().Init(gameObject, endAction, customActions);
        GetWELVANIXAnim().InitAnimationEvents(gameObject);

        init = true;
    }

    public void SetPauseFree(bool _b) {
        pauseFree = _b;
    }

    public void SetCullType(AnimationCullingType _type) {
        // Reads the field directly, so the back end must already exist, which Awake ensures.
        welvanixAnim.SetCullType(_type);
    }
    #endregion

    #region event

    private void Awake() {
        if (init)
            return;

        Init();
    }

    private void OnEnable() {
        if (init)
            GetWELVANIXAnim().Enable();
    }

    #endregion

    private WELVANIXAnimBase GetWELVANIXAnim() {
        if (welvanixAnim == null) {
            if (G.welvanixAnimType == Type.Original) {
                welvanixAnim = new WELVANIXAnimOriginal();
            }
            else {
                welvanixAnim = new WELVANIXAnimSimulation();
            }

            // The back end is created once per component, and G.welvanixAnimType is read only at
            // that moment, so later changes to it do not swap the back end.
            welvanixAnim.Init(gameObject, endAction, customActions);
        }

        return welvanixAnim;
    }

    public void TurnOn() {
        GetWELVANIXAnim().TurnOn();
    }

    public void TurnOff() {
        GetWELVANIXAnim().TurnOff();
    }

    public void SetSpeed(float _speed) {
        GetWELVANIXAnim().SetSpeed(_speed);
    }

    public void SetAutoResetState(bool _enable) {
        GetWELVANIXAnim().SetAutoResetState(_enable);
    }

    public bool IsPlaying(string _stateName) {
        return GetWELVANIXAnim().IsPlaying(_stateName);
    }

    public void Play() {
        GetWELVANIXAnim().Play();
        CheckPlayingFirst();
    }

    public AnimationState Play(string _stateName) {
        AnimationState result = GetWELVANIXAnim().Play(_stateName);
        CheckPlayingFirst();

        return result;
    }

    public void Play(string _stateName, WrapMode _mode) {
        GetWELVANIXAnim().Play(_stateName, _mode);
        CheckPlayingFirst();
    }

    public void Stop(bool _clearList = false) {
        GetWELVANIXAnim().Stop(_clearList);
    }

    public void Stop(string _stateName) {
        GetWELVANIXAnim().Stop(_stateName);
    }

    public void SetEndCallback(Action _onEnd) {
        GetWELVANIXAnim().SetEndCallback(_onEnd);
    }

    private void Update() {
        // Runs every frame even when nothing is playing; both back ends return early when not
        // started.
        GetWELVANIXAnim().Update(pauseFree);
    }

    private void CheckPlayingFirst() {
        if (playFirst == false) {
            playFirst = true;
            onPlayFirst.Invoke();
        }
    }
}
