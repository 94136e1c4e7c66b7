/*
 * Recharge rules for abilities: each subclass decides how the shared count becomes non-zero, from
 * combo events, battery events or time spent moving. The constructor sets the type and starting
 * count, Init registers the event listeners, the handlers or Update raise count, and Use resets
 * progress once the ability is spent. Each progress getter reports the cooldown fraction during
 * cooltime, 1 while waiting, and otherwise how far the rule is toward its next charge.
 * SetFullCharge and SetScale let callers fill the charge or scale its requirement.
 */
using System;
using Cubi;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

// 콤보 카운트: count만큼 콤보하면 1회 충전
public class ArsComboCount : AbilityRechargeStrategy {
    protected int comboTotal;
    protected int comboCount;

    public ArsComboCount(int _comboTotal) {
        type = TYPE_ABILITY_RECHARGE.comboCount;
        comboTotal = _comboTotal;
        count = 0;
    }

    public override float progress {
        get {
            switch (updateState) {
            case STATE_UPDATE.cooltime:
                return Mathf.Clamp01(cooltime / cooltimeDuration);
            case STATE_UPDATE.wait:
                return 1f;
            default:
                // Example: comboTotal 10 after 4 counted combo events gives 0.4; once a charge is
                // held it shows 1.
                return count == 0 ? Mathf.Clamp01(comboCount / (comboTotal * 1f)) : 1f;
            }
        }
    }

    public override void SetFullCharge() { count = comboTotal; }
    /// <summary>
    /// The scaled total is floored and kept at least 1, e.g. 10 * 0.75 gives 7 and 1 * 0.5 gives 1.
    /// </summary>
    public override void SetScale(float _scale) { comboTotal = Mathf.Max(1, Mathf.FloorToInt(comboTotal * _scale)); }

    #region INIT
    public override void Init(Action _onEndCooltime) {
        base.Init(_onEndCooltime);

        G.ED.AddEventListener<EActionEvent>(SolvonorEventType.COMBO, OnEvent_ActionCombo);
    }
    #endregion

    #region METHOD
    public override void Use() {
        count = 0;
        comboCount = 0;
    }
    #endregion

    #region ON_EVENT
    private void OnEvent_ActionCombo(EActionEvent _e) {
        // Combo events are ignored during cooldown or waiting and while a charge is held, so
        // comboCount stops at the total until Use resets it.
        if (updateState != STATE_UPDATE.normal || count > 0) {
            return;
        }

        ++comboCount;
        if (comboCount >= comboTotal) {
            count = 1;
        }
    }
    #endregion
}

// 콤보 실패: 콤보 실패 직전 콤보가 조건 이상이면 1회 충전
public class ArsComboFail : AbilityRechargeStrategy {
    protected int comboCond;
    protected int comboLast;

    public ArsComboFail(int _comboCond) {
        type = TYPE_ABILITY_RECHARGE.comboFail;
        comboCond = _comboCond;
        // -1 marks that no combo has been seen since the last use or charge, so a failure with no
        // combo before it never charges for any comboCond of 0 or more.
        comboLast = -1;
        count = 0;
    }

    public override float progress {
        get {
            switch (updateState) {
            case STATE_UPDATE.cooltime:
                return Mathf.Clamp01(cooltime / cooltimeDuration);
            case STATE_UPDATE.wait:
                return 1f;
            default:
                return count > 0 ? 1f : 0f;
            }
        }
    }

    public override void SetFullCharge() { count = 1; }

    #region INIT
    public override void Init(Action _onEndCooltime) {
        base.Init(_onEndCooltime);

        G.ED.AddEventListener<EActionEvent>(SolvonorEventType.COMBO, OnEvent_ActionCombo);
        G.ED.AddEventListener<EActionEvent>(SolvonorEventType.COMBO_FAIL, OnEvent_ActionComboFail);
    }
    #endregion

    #region METHOD
    public override void Use() {
        count = 0;
        comboLast = -1;
    }
    #endregion

    #region ON_EVENT
    private void OnEvent_ActionCombo(EActionEvent _e) {
        // Records the latest combo value in every update state, so the check at failure sees the
        // combo reached just before it.
        comboLast = _e.combo;
    }

    private void OnEvent_ActionComboFail(EActionEvent _e) {
        if (updateState != STATE_UPDATE.normal || count > 0) {
            return;
        }

        Debug.Log(string.Format("OnEvent_ActionCombo: {0} / las={1} / cond={2}", _e.combo, comboLast, comboCond));
        // Example: comboCond 20 with a last combo of 25 charges; 15 does not, and comboLast then
        // stays 15 until the next combo event.
        if (comboLast >= comboCond) {
            count = 1;
            comboLast = -1;
        }
    }
    #endregion
}

// 콤보 배율: 콤보 count의 배수 시점 회복 5 -> 10 -> 15 (파라미터 작성 편의를 위해 float이 아닌 int 배수만 가능)
public class ArsComboMax : AbilityRechargeStrategy {
    protected int comboMax;
    protected int comboCount;
    protected int comboLast;

    public ArsComboMax(int _comboMax) {
        type = TYPE_ABILITY_RECHARGE.comboMax;
        comboMax = _comboMax;
        count = 0;
    }

    public override float progress {
        get {
            switch (updateState) {
            case STATE_UPDATE.cooltime:
                return Mathf.Clamp01(cooltime / cooltimeDuration);
            case STATE_UPDATE.wait:
                return 1f;
            default:
                // Shows progress toward the next multiple, e.g. comboMax 5 and combo 7 give 2 / 5
                // = 0.4.
                return count == 0 ? Mathf.FloorToInt(comboCount % comboMax) / (comboMax * 1f) : 1f;
            }
        }
    }

    public override void SetFullCharge() { count = comboMax; }
    public override void SetScale(float _scale) { comboMax = Mathf.Max(1, Mathf.FloorToInt(comboMax * _scale)); }

    #region INIT
    public override void Init(Action _onEndCooltime) {
        base.Init(_onEndCooltime);

        G.ED.AddEventListener<EActionEvent>(SolvonorEventType.COMBO, OnEvent_ActionCombo);
    }
    #endregion

    #region METHOD
    public override void Use() {
        count = 0;
        // Resetting comboLast to 0 lets a multiple charge again after Use even if that value was
        // reached before, e.g. combo 5 again after the combo dropped.
        comboLast = 0;
    }
    #endregion

    #region ON_EVENT
    private void OnEvent_ActionCombo(EActionEvent _e) {
        comboCount = _e.combo;
        // Unlike the other combo rules this handler does not check the update state. Requiring the
        // combo to exceed comboLast stops a repeated event with the same value from charging
        // twice; with comboMax 5 charges come at 5, 10 and 15.
        if (comboCount > comboLast && comboCount % comboMax == 0) {
            count = 1;
            comboLast = comboCount;
        }
    }
    #endregion
}

// 개별 카운트: Count 획득 (개발중)
public class ArsCount : AbilityRechargeStrategy {
    /// <summary>
    /// Starts with the given number of charges and gains one per SetFullCharge; no event adds to
    /// it.
    /// </summary>
    public ArsCount(int _count) {
        type = TYPE_ABILITY_RECHARGE.count;
        count = _count;
    }

    public override void SetFullCharge() { count++; }
}

// 하트 타임 (남은 수량 기준 1회) (개발중)
public class ArsHeartRemain : AbilityRechargeStrategy {
    protected int heartRemain;
    protected int heartCond;

    public ArsHeartRemain(int _heartCond) {
        type = TYPE_ABILITY_RECHARGE.heartRemain;
        heartCond = _heartCond;
    }

    public override float progress {
        get {
            switch (updateState) {
            case STATE_UPDATE.cooltime:
                return Mathf.Clamp01(cooltime / cooltimeDuration);
            case STATE_UPDATE.wait:
                return 1f;
            default:
                return count > 0 ? 1f : heartRemain == heartCond ? 1f : 0f;
            }
        }
    }

    public override void SetFullCharge() { count = 1; }

    #region INIT
    public override void Init(Action _onEndCooltime) {
        base.Init(_onEndCooltime);

        G.ED.AddEventListener<EBatteryEvent>(SolvonorEventType.BATTERY_CHARGE, OnEvent_BatteryChange);
        G.ED.AddEventListener<EBatteryEvent>(SolvonorEventType.BATTERY_DAMAGE, OnEvent_BatteryChange);
    }
    #endregion

    #region METHOD
    public override void Use() {
        count = 0;
        heartRemain = 0;
    }
    #endregion

    #region ON_EVENT
    private void OnEvent_BatteryChange(EBatteryEvent _e) {
        if (updateState != STATE_UPDATE.normal || count > 0) {
            return;
        }

        heartRemain = Game.carEnergy;
        // Only an exact match charges: with heartCond 1, energy falling from 2 to 1 charges, while
        // a fall from 2 straight to 0 does not.
        if (heartRemain == heartCond) {
            count = 1;
        }
    }
    #endregion
}

// 하트 전용 (남은 수량 기준 소모 형식) (개발중)
public class ArsHeartUse : AbilityRechargeStrategy {
    protected int heartRemain;
    protected int heartCond;
    protected int freeCount;

    private ParamControl ctlParam;

    public ArsHeartUse(int _heartCond, ParamControl _ctlParam) {
        type = TYPE_ABILITY_RECHARGE.heartUse;
        heartCond = _heartCond;
        ctlParam = _ctlParam;
        count = 1; // 초회제공
    }

    public override int total {
        // Free charges from SetFullCharge add to the energy-based charge here and in available.
        get { return count + freeCount; }
    }

    public override float progress {
        get {
            switch (updateState) {
            case STATE_UPDATE.cooltime:
                return Mathf.Clamp01(cooltime / cooltimeDuration);
            case STATE_UPDATE.wait:
                return 1f;
            default:
                return (count + freeCount) > 0 ? 1f : heartRemain > heartCond ? 1f : 0f;
            }
        }
    }

    public override bool available {
        get { return updateState == STATE_UPDATE.normal && (count + freeCount) > 0; }
    }

    /// <summary>
    /// Sets rather than adds, so repeated full charges still leave a single free use.
    /// </summary>
    public override void SetFullCharge() { freeCount = 1; }

    #region INIT
    public override void Init(Action _onEndCooltime) {
        base.Init(_onEndCooltime);

        G.ED.AddEventListener<EBatteryEvent>(SolvonorEventType.BATTERY_CHARGE, OnEvent_BatteryChange);
        G.ED.AddEventListener<EBatteryEvent>(SolvonorEventType.BATTERY_DAMAGE, OnEvent_BatteryChange);
    }
    #endregion

    #region METHOD
    public override void Use() {
        count = 0;
        heartRemain = 0;
        // A free charge is spent first and costs no energy; otherwise heartCond is taken from
        // energy and a battery damage event is dispatched.
        if (freeCount > 0) {
            freeCount--;
        } else {
            ctlParam.energy.Incr(-heartCond);
            G.ED.DispatchEvent(EventCreator.BatteryDamageEvent(heartCond));
        }
    }

    protected override void OnEnd() {
        base.OnEnd();
        heartRemain = Game.carEnergy;
        // Recomputes the charge from current energy, which must be strictly greater than the cost,
        // e.g. heartCond 2 needs energy 3.
        count = heartRemain > heartCond ? 1 : 0;
    }
    #endregion

    #region ON_EVENT
    private void OnEvent_BatteryChange(EBatteryEvent _e) {
        // Unlike the other rules this runs in every update state and can also clear count when
        // energy falls to heartCond or below.
        heartRemain = Game.carEnergy;
        count = heartRemain > heartCond ? 1 : 0;
    }
    #endregion
}

// 이동 중 시간 누적 (개발중)
public class ArsTime : AbilityRechargeStrategy {
    protected float duration;
    protected float elapsed;

    public ArsTime(float _duration) {
        type = TYPE_ABILITY_RECHARGE.time;
        duration = _duration;
        elapsed = 0f;
    }

    public override float progress {
        get {
            switch (updateState) {
            case STATE_UPDATE.cooltime:
                return Mathf.Clamp01(cooltime / cooltimeDuration);
            case STATE_UPDATE.wait:
                return 1f;
            default:
                return Mathf.Clamp01(elapsed / duration);
            }
        }
    }

    public override void SetFullCharge() { elapsed = duration; }

    /// <summary>
    /// Duration scales without rounding, e.g. 4 * 1.5 gives 6.
    /// </summary>
    public override void SetScale(float _scale) { duration *= _scale; }

    #region METHOD
    public override void Use() {
        count = 0;
        elapsed = 0f;
    }
    #endregion

    #region MONOBEHAVIOUR
    public override void Update() {
        base.Update();

        // Time accrues only in the normal state while no charge is held.
        if (available || updateState != STATE_UPDATE.normal) {
            return;
        }

        // Time counts only while the car's moved distance is above a small threshold.
        if (Game.carMovedDistance <= 0.0001f) {
            return;
        }

        elapsed += Game.deltaTime;
        // Example: duration 5 needs five seconds of accumulated moving time; Use resets elapsed to
        // 0.
        if (elapsed >= duration) {
            count = 1;
        }
    }
    #endregion
}
