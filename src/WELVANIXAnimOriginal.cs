/*
 * Plays clips through Unity's own Animation playback while applying the game's time scale to the
 * current state's speed. TurnOff stops the component and only counts elapsed time. TurnOn then
 * restores the clip position from the saved time plus that count, so playback seems to have
 * continued in the background.
 */
using UnityEngine;

public class WELVANIXAnimOriginal : WELVANIXAnimBase {
    private AnimationState curState;
    private float curAniTime;
    private bool save;

    private float elapsedTime;
    /// <summary>
    /// Starts at an impossible scale so that the first Update always writes the speed.
    /// </summary>
    private float curTimeScale = -100f;
    private float originSpeed = 1f;
    private bool turnOn = true;

    public override AnimationState Play(string _stateName) {
        _stateName = FixStateName(_stateName);
        if (string.IsNullOrEmpty(_stateName))
            return null;

        Stop(_stateName);
        curState = anim[_stateName];
        curState.time = 0f;
        lastStateName = _stateName;
        SetStartFlag(true);

        if (turnOn)
            anim.Play(curState.name);
        else
            elapsedTime = 0f;

        SaveInfo();
        return curState;
    }

    public override void Stop(bool _clearList = false) {
        curState = null;
        SetStartFlag(false);

        if (turnOn)
            anim.Stop();
    }

    public override void Stop(string _stateName) {
        _stateName = FixStateName(_stateName);
        if (string.IsNullOrEmpty(_stateName))
            return;

        Stop(false);
    }

    public override void SetSpeed(float _speed) {
        // Only stored here; the state's speed is recomputed when the time scale next changes.
        originSpeed = _speed;
    }

    public override bool IsPlaying(string _stateName) {
        return anim.IsPlaying(_stateName);
    }

    public override bool IsPlaying() {
        return anim.isPlaying;
    }

    public override void TurnOn() {
        if (curState == null || turnOn)
            return;

        anim.enabled = true;
        if (!save)
            SaveInfo();

        UpdateInfo();

        if (IsStarted())
            anim.Play(curState.name);

        turnOn = true;
    }

    public override void TurnOff() {
        if (curState == null || !turnOn)
            return;

        SaveInfo();
        anim.Stop();
        anim.enabled = false;

        elapsedTime = 0;
        turnOn = false;
    }

    public override void Update(bool _pauseFree) {
        if (IsStarted() == false)
            return;

        // TimeScale 적용
        var timeScale = Game.timeScale;
        if (!_pauseFree) {
            if (!Game.isReady || Game.isPaused)
                timeScale = 0f;
        }

        if (curTimeScale != timeScale) {
            curTimeScale = timeScale;
            float newSpeed = originSpeed * curTimeScale;
            curState.speed = newSpeed;
        }

        if (turnOn == false)
            elapsedTime += Time.deltaTime * curState.speed;
        else if (IsPlaying() == false)
            OnEnd();
    }

    private void SaveInfo() {
        curAniTime = curState.time;
        save = true;
    }

    private void UpdateInfo() {
        // Wraps into the clip length: a saved 0.5 plus 1.7 elapsed on a 2-second clip resumes at
        // 0.2.
        curState.time = (curAniTime + elapsedTime) % curState.length;
    }
}
