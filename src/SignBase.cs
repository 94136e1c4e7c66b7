/*
 * Base behaviour for track signs that react when the player's car passes through their trigger
 * collider. Awake caches the transform and works out a direction index from the rotation. It also
 * fixes, through the virtual GetCheckDirection, whether the car's heading is checked on entry, and
 * it collects child particle objects, which it shows or hides as game-quality events arrive.
 * Entry, stay and exit callbacks ignore any collider that is not the car. An accepted entry sets
 * triggerEntered and calls Reset. It then either runs OnSignAction at once or stores the sign in
 * Game.triggeredSign so other code can act on it. Subclasses switch these modes in their Awake
 * overrides and override the hooks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SignBase : MonoBehaviour {
    /// <summary>
    /// Cached in Awake. pos, GetTouchScore and UpdateDirection read it, so none of them work before
    /// Awake has run.
    /// </summary>
    [NonSerialized]
    public Transform compTransform;
    /// <summary>
    /// Set from the rotation in Awake. After the sign is rotated, UpdateDirection must be called or
    /// direction checks keep using the old index.
    /// </summary>
    [NonSerialized]
    public int dirIdx;  // カーブの方向 0.上 1.右 2.下 3.左
    public bool usePressState;
    public GameObject stateNormal;  // 長押しなし
    public GameObject statePress;   // 長押し
    public bool useResultState;
    public GameObject stateGreat;   // 判定「吉」
    public GameObject stateGood;    // 判定「並」
    public GameObject stateBad;     // 判定「凶」
    public bool useTouchRange = true;   // タッチ判定を距離のみで判定する
    public float distGreat = 0.3f;  // 判定「吉」の範囲
    public float distGood = 0.75f;  // 判定「並」の範囲
    public bool useGuideRange = true;   // ガイド判定を距離のみで判定する
    public float guideRadiusGreat = .36f;   // 先行ガイドタッチ判定「吉」の範囲
    public float guideRadiusGood = .44f;    // 先行ガイドタッチ判定「並」の範囲
    public float guideRadiusMax = .9f;  // 先行ガイド可能範囲の半径(次のカーブの位置と判定「良」の範囲から割り出した値)

    /// <summary>
    /// When false, entering only records the sign in Game.triggeredSign and OnSignAction is left to
    /// other code.
    /// </summary>
    protected bool useTriggerEnter; // トリガーに侵入したタイミングで動作させる
    /// <summary>
    /// When false, exit only clears Game.triggeredSign instead of calling OnSignActionEnd.
    /// </summary>
    protected bool useTriggerExit;  // トリガーから離脱したタイミングで動作させる
    /// <summary>
    /// Defaults to true and is overwritten in Awake by GetCheckDirection. The base version returns
    /// this field, so the base class keeps true.
    /// </summary>
    protected bool checkDirection = true;

    /// <summary>
    /// Gates the stay and exit callbacks so they act only after an accepted entry. It is cleared on
    /// exit, by TriggerCancel, or by a subclass to stop further stay calls.
    /// </summary>
    protected bool triggerEntered;  // トリガーに侵入した事を保存
    List<GameObject> particles = new List<GameObject>();

    /// <summary>
    /// Incremented only by the base OnSignAction. Subclasses that return before calling base leave
    /// it unchanged.
    /// </summary>
    public int touchCount { get; protected set; }

    /// <summary>
    /// The transform must be cached before the direction is derived from it. The quality listener
    /// is added only when G.ED exists, and OnDestroy removes it under the same condition.
    /// </summary>
    protected virtual void Awake() {
        compTransform = transform;
        dirIdx = compTransform.rotation.ToDirIndex();

        touchCount = 0;

        checkDirection = GetCheckDirection();

        InitParticles();

        if (G.ED != null) {
            G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_GAME_QUALITY, OnChangeGameQuality);
        }
    }

    void OnDestroy() {
        if (G.ED != null) {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_GAME_QUALITY, OnChangeGameQuality);
        }
    }

    void InitParticles() {
        // The true argument includes inactive children, so particles that are already hidden are
        // still collected and controlled.
        var ps = GetComponentsInChildren<ParticleSystem>(true);
        if (ps != null) {
            for (int i = 0; i < ps.Length; i++) {
                particles.Add(ps[i].gameObject);
            }
        }
        // Applies the current quality at once, so particles do not wait for the first
        // quality-change event.
        SetParticlesActive(G.gameQuality);
    }

    void SetParticlesActive(float _gameQuality) {
        // Particles stay on only when the quality matches QUALITY_HIGH through MathUtil.IsSame.
        // Any other value hides all of them.
        var isOn = MathUtil.IsSame(UserStorage.QUALITY_HIGH, _gameQuality);
        for (int i = 0; i < particles.Count; i++) {
            particles[i].SetActive(isOn);
        }
    }


    /// <summary>
    /// 現在レイキャスト判定中か
    /// </summary>
    /// <returns></returns>
    public bool IsMovable() {
        return false;
    }

    public Vector3 pos {
        get {
            return compTransform.position;
        }
    }
    
    protected virtual bool GetCheckDirection() {
        return checkDirection;
    }

    public virtual bool IsCorrectDirection(int _dirIdx) {
        return dirIdx == _dirIdx;
    }

    /// <summary>
    /// プレイヤーが対象のトリガーに向かっている場合
    /// </summary>
    /// <param name="_dirIdx"></param>
    /// <returns></returns>
    public virtual bool NeedTouchGuide(int _dirIdx) {
        return false;
    }

    /// <summary>
    /// 標識までの距離を0-1で返す
    /// </summary>
    /// <param name="_target"></param>
    /// <param name="_useXAxis">X軸のずれのみ返す</param>
    /// <returns></returns>
    public float GetTouchScore(Transform _target, bool _useXAxis) {
        var c0 = _target.position;
        var c1 = compTransform.position;
        c0.y = 0f;
        c1.y = 0f;
        if (_useXAxis) {
            c0.x = c1.x;
        } else {
            c0.z = c1.z;
        }
        return Mathf.Max(0f, Mathf.Min(1f, Vector3.Distance(c0, c1) * 2f));
    }

    /// <summary>
    /// 回転の向きに応じて現在の向きを再計算
    /// </summary>
    public void UpdateDirection() {
        dirIdx = compTransform.rotation.ToDirIndex();
    }

    /// <summary>
    /// 状態を初期化
    /// </summary>
    /// <param name="_ctlCar"></param>
    public virtual void Reset(CarActor _ctlCar) {
    }

    public virtual void ClearActionState() {
    }

    public virtual void OnSignAction(CarActor _ctlCar) {
        touchCount++;
    }

    public virtual void OnSignActionStay(CarActor _ctlCar) {
    }

    public virtual void OnSignActionEnd(CarActor _ctlCar) {
    }

    /// <summary>
    /// Hides every state object, then shows exactly one: 0 press, 1 bad, 2 good, 3 great. Any other
    /// value, such as the -1 subclasses pass, shows stateNormal, so stateNormal must always be
    /// assigned.
    /// </summary>
    public void ChangeActionState(int _state) {
        stateNormal.SetActive(false);
        if (statePress != null) {
            statePress.SetActive(false);
        }
        if (stateBad != null) {
            stateBad.SetActive(false);
        }
        if (stateGood != null) {
            stateGood.SetActive(false);
        }
        if (stateGreat != null) {
            stateGreat.SetActive(false);
        }
        switch (_state) {
            case 0: statePress.SetActive(true); break;  //長押し
            case 1: stateBad.SetActive(true); break;    //凶
            case 2: stateGood.SetActive(true); break;   //並
            case 3: stateGreat.SetActive(true); break;  //吉
            default: stateNormal.SetActive(true); break;
        }
    }

    /// <summary>
    /// Clearing the flag makes stay and exit ignore the car until a new entry. Game.triggeredSign
    /// is released only if it still points to this sign.
    /// </summary>
    public void TriggerCancel() {
        triggerEntered = false;
        if (Game.triggeredSign == this) {
            Game.triggeredSign = null;
        }
    }

    /// <summary>
    /// Entry is rejected when checkDirection is on and IsCorrectDirection refuses the car's current
    /// heading. In that case triggerEntered stays false, so the later stay and exit calls are
    /// ignored too.
    /// </summary>
    void OnTriggerEnter(Collider _collider) {
        if (!SingletonMB2<IdentityQuery>.instance.IsCarActor(_collider)) { return; }
        var ctlCar = SingletonMB2<IdentityQuery>.instance.GetCarActor();
        if (checkDirection) {
            // 進行方向の確認
            if (!IsCorrectDirection(ctlCar.ctlParam.move.dirIdx)) {
                return;
            }
        }
        triggerEntered = true;

        // Reset runs before any action hook so per-entry subclass state, such as a timer, starts
        // fresh.
        Reset(ctlCar);

        if (useTriggerEnter) {
            OnSignAction(ctlCar);
        } else {
            Game.triggeredSign = this;
        }
    }

    void OnTriggerStay(Collider _collider) {
        if (!triggerEntered) { return; }
        if (!SingletonMB2<IdentityQuery>.instance.IsCarActor(_collider)) { return; }
        var ctlCar = SingletonMB2<IdentityQuery>.instance.GetCarActor();
        // Stay hooks are skipped while the car has cancelUpdate set, so time-based subclasses do
        // not advance during that state.
        if (ctlCar.cancelUpdate) { return; }

        OnSignActionStay(ctlCar);
    }

    void OnTriggerExit(Collider _collider) {
        if (!triggerEntered) { return; }
        if (!SingletonMB2<IdentityQuery>.instance.IsCarActor(_collider)) { return; }
        var ctlCar = SingletonMB2<IdentityQuery>.instance.GetCarActor();

        // Cleared before the end hook, so a second exit without a new entry does nothing.
        triggerEntered = false;
        if (useTriggerExit) {
            OnSignActionEnd(ctlCar);
        } else {
            if (Game.triggeredSign == this) {
                Game.triggeredSign = null;
            }
        }
    }

    void OnChangeGameQuality(EUIEvent _e) {
        SetParticlesActive(_e.quality);
    }
}
