/*
 * Drives the car's timed reactions, such as slipping, bouncing back, being knocked away and
 * playing an animation, each kept as one DOTween sequence per tween type. Starting a type first
 * discards any sequence of that type, logs an enter action when the car is the actor and ghost
 * recording is allowed, and sets the effect's hasTween flag. Moving tweens end through their
 * callback and fake tweens through a coroutine. Both clear their slot, and when no slot is left
 * the flag drops and the model's local rotation and position reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class AnimationManager {
    #region CONTROLLER
    [NonSerialized] public GameModeBase ctlGame;
    [NonSerialized] public CarControl ctlCar;
    #endregion

    #region TWEEN
    /// <summary>
    /// At most one sequence per type; an empty dictionary means no reaction is running.
    /// </summary>
    private Dictionary<TYPE_CAR_TWEEN, Sequence> tweens = new Dictionary<TYPE_CAR_TWEEN, Sequence>();
    #endregion

    public AnimationManager(GameModeBase _ctlGame, CarControl _ctlCar) {
        ctlGame = _ctlGame;
        ctlCar = _ctlCar;
    }

    #region METHOD
    public void PlayAnimation(int _obsUid, float _duration, string _animName, WrapMode _wrapMode) {
        // With a positive duration an animation-type fake tween stops the model animation when it
        // expires; otherwise the animation plays with no timed stop here.
        if (_duration > 0f) {
            CreateTween_Fake(_duration, TYPE_CAR_TWEEN.animation);
        }
        ctlCar.modelAnim.Play(_animName, _wrapMode);
    }

    public void StopAnimation(int _obsUid, string _animName) { }
    #endregion

    #region TWEEN
    /// <summary>
    /// 미끄러짐.
    /// 기존에 미끄러지는 중이었다면 취소 후 다시 미끄러진다.
    /// </summary>
    /// <param name="_duration">시간</param>
    /// <param name="_xz">이동축(x 또는 z)의 도착 좌표</param>
    public void CreateTween_Slip(float _duration, float _xz) {
        // Slips use the spin slot, so a new slip replaces an unfinished one.
        if (tweens.Has(TYPE_CAR_TWEEN.spin)) {
            ClearTween(TYPE_CAR_TWEEN.spin, false);
        }

        if (ctlCar.isActor) {
            AddGhostLog(TYPE_CAR_TWEEN.spin, _duration, 0, _xz);
        }

        ctlCar.ctlParam.effect.hasTween = true;
        // A single loop, so the yoyo type has no effect and the move runs once.
        Sequence tween = DOTween.Sequence().SetLoops(1, LoopType.Yoyo);
        // Only the axis chosen by the move settings is moved to _xz; the other keeps its value.
        if (ctlCar.ctlParam.move.useX) {
            tween.Insert(0f, ctlCar.compTransform.DOMoveX(_xz, _duration).SetEase(Ease.OutSine));
        } else {
            tween.Insert(0f, ctlCar.compTransform.DOMoveZ(_xz, _duration).SetEase(Ease.OutSine));
        }
        WELVANIXTween.Add(tween, OnEndTween_Slip);
        tweens[TYPE_CAR_TWEEN.spin] = tween;
    }

    private void OnEndTween_Slip(Sequence _tween) {
        ClearTween(TYPE_CAR_TWEEN.spin, true);
    }

    /// <summary>
    /// 튕김(반전). 방향에 따른 애니메이션이 없으므로 가짜 트윈으로 처리한다.
    /// 기존에 반전 중이었다면 취소 후 다시 반전한다.
    /// </summary>
    /// <param name="_duration">시간</param>
    public void CreateTween_Reverse(float _duration) {
        if (tweens.Has(TYPE_CAR_TWEEN.spring)) {
            ClearTween(TYPE_CAR_TWEEN.spring, false);
        }

        if (ctlCar.isActor) {
            AddGhostLog(TYPE_CAR_TWEEN.spring, _duration, 0, 0f);
        }

        ctlCar.ctlParam.effect.hasTween = true;
        CreateTween_Fake(_duration, TYPE_CAR_TWEEN.spring);
    }

    /// <summary>
    /// 장애물로 충돌로 인해 차량이 멀리 튕겨나간다.
    /// </summary>
    /// <param name="_duration">시간</param>
    /// <param name="_toPos">도착할 위치</param>
    public void CreateTween_Outside(float _duration, Vector3 _toPos) {
        if (tweens.Has(TYPE_CAR_TWEEN.outside)) {
            ClearTween(TYPE_CAR_TWEEN.outside, false);
        }

        if (ctlCar.isActor) {
            AddGhostLog(TYPE_CAR_TWEEN.outside, _duration, 0, 0f);
            G.DispatchEvent(EventCreator.StartFlyingByObstacle());
        }

        ctlCar.ctlParam.effect.hasTween = true;
        Sequence tween = DOTween.Sequence().SetLoops(1, LoopType.Yoyo);

        // X and Z move linearly while Y eases out, covering most of its height change early.
        tween.Insert(0f, ctlCar.compTransform.DOMoveX(_toPos.x, _duration).SetEase(Ease.Linear));
        tween.Insert(0f, ctlCar.compTransform.DOMoveZ(_toPos.z, _duration).SetEase(Ease.Linear));
        tween.Insert(0f, ctlCar.compTransform.DOMoveY(_toPos.y, _duration).SetEase(Ease.OutSine));
        WELVANIXTween.Add(tween, OnEndTween_Outside);
        tweens[TYPE_CAR_TWEEN.outside] = tween;
    }

    private void OnEndTween_Outside(Sequence _tween) {
        ClearTween(TYPE_CAR_TWEEN.outside, true);
    }

    /// <summary>
    /// 가짜(TYPE_CAR_TWEEN.fake) 트윈(연기연출 상태).
    /// </summary>
    /// <param name="_duration">시간</param>
    public void CreateTween_Fake(float _duration) {
        CreateTween_Fake(_duration, TYPE_CAR_TWEEN.fake);
    }

    /// <summary>
    /// 가짜 트윈(연기연출 상태).
    /// </summary>
    /// <param name="_duration">시간</param>
    public void CreateTween_Fake(float _duration, TYPE_CAR_TWEEN _type) {
        if (tweens.ContainsKey(_type)) {
            ClearTween(_type, false);
        }

        if (ctlCar.isActor) {
            AddGhostLog(_type, _duration, 0, 0f);
        }

        ctlCar.ctlParam.effect.hasTween = true;
        // The sequence holds no moves; it only fills the slot and identifies this run to its
        // coroutine.
        Sequence tween = DOTween.Sequence().SetLoops(1, LoopType.Yoyo);
        tweens[_type] = tween;

        StoppableCoroutine coroutine = new StoppableCoroutine(CreateTween_FakeLoop(_type, _duration, tween));
        ctlCar.StartCoroutine(coroutine);
    }

    private IEnumerator CreateTween_FakeLoop(TYPE_CAR_TWEEN _type, float _duration, Sequence _tween) {
        yield return new WELVANIXWaitForSeconds(_duration);

        Sequence current;
        // A newer tween of the same type may have replaced this one, so the slot is cleared only
        // if it still holds this sequence. Example: a 2 s fake at t=0 and another at t=1; the
        // first wakes at t=2 and does nothing, the second clears at t=3.
        if (tweens.TryGetValue(_type, out current) && current == _tween) {
            ClearTween(_type, true);
        }
    }

    private void AddGhostLog(TYPE_CAR_TWEEN _type, float _duration, int _amount, float _xz) {
        if (ctlCar.canRecordGhost) {
            // Packs speed, tween type number, duration, amount and axis coordinate as
            // bar-separated text.
            ctlCar.ghostRec.AddAction(TYPE_GHOST_ACTION.hitObsEnvOnceEnter, ctlCar.pos, string.Format("{0}|{1}|{2}|{3}|{4}", ctlCar.ctlParam.move.speed, (int) _type, _duration, _amount, _xz));
        }
    }

    private void OnEndTween(TYPE_CAR_TWEEN _type) {
        ClearTween(_type, true);
    }

    private void ClearTween(TYPE_CAR_TWEEN _type, bool _checkEmpty) {
        if (!tweens.Has(_type)) {
            return;
        }

        Sequence tween = tweens[_type];
        // Removed before it is killed, so the count check below already excludes it.
        tweens.Remove(_type);
        tween.Pause();
        tween.Kill();
        tween = null;

        if (_type == TYPE_CAR_TWEEN.animation) {
            ctlCar.modelAnim.Stop(false);
        }

        // A replacement passes false here, so the flag and model reset wait until a tween ends
        // with no other left.
        if (_checkEmpty && tweens.Count == 0) {
            ctlCar.ctlParam.effect.hasTween = false;
            ctlCar.modelTransform.localRotation = Quaternion.identity;
            ctlCar.modelTransform.localPosition = Vector3.zero;
        }

        // An exit action is recorded on every clear, replacements included, while enter also needs
        // the actor check.
        if (ctlCar.canRecordGhost) {
            ctlCar.ghostRec.AddAction(TYPE_GHOST_ACTION.hitObsEnvOnceExit, ctlCar.pos, string.Format("{0}", ctlCar.ghostRec.GetElapsedTime(TYPE_GHOST_ACTION.hitObsEnvOnceExit)));
        }
    }
    #endregion
}
