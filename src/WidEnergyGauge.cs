/*
 * Draws an energy gauge with three bars: barCurr shows the displayed energy, barDecr a trailing
 * bar that shrinks after damage, and barIncr the target while barCurr climbs after a charge.
 * SetDamage and SetCharge choose a state of norm, decr or incr and set start, target and per-call
 * step values. SetEnergy then supplies the actual energy and advances one step, and UpdateDecr
 * advances a fall without new energy. DrawAll writes a bar only when its value changed.
 */
using UnityEngine;
using DG.Tweening;

public class WidEnergyGauge : MonoBehaviour
{
    [System.Serializable]
    private enum STATE
    {
        norm = 0,
        decr = 1,
        incr = 2,
    }
    
    public UIProgressBar barCurr;
    public UIProgressBar barDecr;
    public UIProgressBar barIncr;
    public UIProgressBar barBase;
    public UILabel lblGas;
    public UIWidget widEnergyLowAlert;
    public UIWidget widEnergyEmptyAlert;

    private float decr = 0;
    private float incr = 0;
    private float curr = 1.0f;
    /// <summary>
    /// Time an animation is meant to take in seconds. Each step is the distance divided by the
    /// number of frames at the current Time.deltaTime that fit in it, so the frame count is fixed
    /// when the step is set.
    /// </summary>
    private float duration = 0.9f;
    
    private STATE state;
    private float energyMax;
    private float energyBarCurr;

    private float damageBarCurr;
    private float damageBarFrom;
    private float damageBarTo;
    private float damageBarStep;

    private float chargeBarCurr;
    private float chargeBarFrom;
    private float chargeBarTo;
    private float chargeBarStep;

    private bool energyLowAlertEnabled = false;
    private bool energyEmptyAlertEnabled = false;
    
    // --------------------------------------------------
    // Awake

    private void Awake() {
        // The empty alert starts hidden, and the gauge stays deactivated until Init shows it.
        NGUITools.SetActive(this.widEnergyEmptyAlert.gameObject, this.energyEmptyAlertEnabled);
        NGUITools.SetActive(this.gameObject, false);
    }

    // --------------------------------------------------
    // Init
    
    public void Init(float _curr, float _limit)
    {
        NGUITools.SetActive(this.gameObject, true);
        this.energyMax = _curr;
        this.curr = this.energyMax;
        // Init fills barCurr to the starting energy and sets barBase to _limit once.
        this.barCurr.value = this.curr;
        this.barCurr.ForceUpdate();
        
        this.barBase.value = _limit;
        this.barBase.ForceUpdate();
    }
    
    // --------------------------------------------------
    // Set
    
    public void SetEnergy(float _curr) {
        this.energyBarCurr = _curr;
        this.UpdateAll();
    }
    
    // --------------------------------------------------
    // Set Damage
    
    public void SetDamage(float _curr, float _amount) {   
        // While already falling, damage lowers the target, and the step is recomputed from
        // damageBarFrom rather than the current trailing position, so the remaining fall speeds
        // up. Example: from 0.8, old target 0.6, new damage 0.1, deltaTime 1/60 gives a step of
        // 0.3 / 54 ≈ 0.0056.
        if (this.state == STATE.decr) {
            this.damageBarTo -= _amount;
            this.damageBarStep = (this.damageBarFrom - this.damageBarTo) / (this.duration / Time.deltaTime);
        }
        else if (this.state == STATE.incr) {
            // During a charge, damage lowers the charge target. If the target drops below the
            // displayed charge, the gauge switches to a fall that starts at the displayed charge.
            // Example: chargeBarCurr 0.6, chargeBarTo 0.8 and damage 0.3 give a target of 0.5,
            // below 0.6, so with _curr 0.5 the fall runs from 0.6 to 0.5.
            this.chargeBarTo -= _amount;
            if (this.chargeBarTo < this.chargeBarCurr) {
                this.state = STATE.decr;
                this.damageBarTo = _curr;
                this.damageBarFrom = this.damageBarTo + (this.chargeBarCurr - this.chargeBarTo);
                this.damageBarCurr = this.damageBarFrom;
                this.damageBarStep = (this.damageBarFrom - this.damageBarTo) / (this.duration / Time.deltaTime);
            }
        }
        else {
            // From rest, the trailing bar starts at the energy before the hit. Example: _curr 0.4,
            // _amount 0.2 and deltaTime 1/60 fall from 0.6 to 0.4 in steps of 0.2 / 54 ≈ 0.0037.
            this.state = STATE.decr;
            this.damageBarTo = _curr;
            this.damageBarFrom = this.damageBarTo + _amount;
            this.damageBarCurr = this.damageBarFrom;
            this.damageBarStep = (this.damageBarFrom - this.damageBarTo) / (this.duration / Time.deltaTime);
        }
    }
    
    // --------------------------------------------------
    // Set Charge
    
    public void SetCharge(float _curr, float _amount) {
        // A new charge during a charge continues the climb from the displayed value toward the new
        // _curr.
        if (this.state == STATE.incr) {
            this.chargeBarTo = _curr;
            this.chargeBarFrom = this.chargeBarCurr;
            this.chargeBarStep = (this.chargeBarTo - this.chargeBarFrom) / (this.duration / Time.deltaTime);
        }
        else if (this.state == STATE.decr) {
            // During a fall, a charge raises the damage target. Once the target passes the
            // trailing bar, the gauge switches to a climb that starts from the trailing bar's
            // position.
            this.damageBarTo += _amount;
            if (this.damageBarTo > this.damageBarCurr) {
                this.state = STATE.incr;
                this.chargeBarTo = _curr;
                this.chargeBarFrom = this.damageBarCurr;
                this.chargeBarCurr = this.chargeBarFrom;
                this.chargeBarStep = (this.chargeBarTo - this.chargeBarFrom) / (this.duration / Time.deltaTime);
            }
        }
        else {
            // From rest, the climb starts at the energy before the charge, which is _curr minus
            // _amount.
            this.state = STATE.incr;
            this.chargeBarTo = _curr;
            this.chargeBarFrom = this.chargeBarTo - _amount;
            this.chargeBarCurr = this.chargeBarFrom;
            this.chargeBarStep = (this.chargeBarTo - this.chargeBarFrom) / (this.duration / Time.deltaTime);
        }
    }

    public void ToggleEnergyEmptyAlert(bool _b) {
        if (this.energyEmptyAlertEnabled != _b) {
            this.energyEmptyAlertEnabled = _b;
            NGUITools.SetActive(this.widEnergyEmptyAlert.gameObject, this.energyEmptyAlertEnabled);
        }
    }
    
    // --------------------------------------------------
    // Update
    
    public void UpdateDecr() {
        // This matches the decr branch of UpdateAll but reuses the last energy given to SetEnergy,
        // and it does nothing outside a fall.
        if (this.state != STATE.decr) { return; }
        this.incr = 0;
        this.curr = this.energyBarCurr;
        this.damageBarTo = this.energyBarCurr;
        this.damageBarCurr -= this.damageBarStep;
        if (this.damageBarCurr <= this.damageBarTo) {
            this.state = STATE.norm;
            this.decr = 0;
        }
        else {
            this.decr = this.damageBarCurr;
        }
        this.DrawAll();
    }

    private void UpdateAll() {
        // Each call moves the animation by one step. During a fall, barCurr jumps to the new
        // energy while barDecr trails down to it, and the target follows the latest energy.
        if (this.state == STATE.decr) {
            this.incr = 0;
            this.curr = this.energyBarCurr;
            this.damageBarTo = this.energyBarCurr;
            this.damageBarCurr -= this.damageBarStep;
            if (this.damageBarCurr <= this.damageBarTo) {
                this.state = STATE.norm;
                this.decr = 0;
            }
            else {
                this.decr = this.damageBarCurr;
            }
        }
        else if (this.state == STATE.incr) {
            // During a climb, barIncr shows the actual energy while barCurr rises by
            // chargeBarStep; reaching it ends the climb and clears barIncr.
            this.decr = 0;
            this.incr = this.energyBarCurr;
            this.chargeBarTo = this.energyBarCurr;
            this.chargeBarCurr += this.chargeBarStep;
            if (this.chargeBarCurr >= this.chargeBarTo) {
                this.state = STATE.norm;
                this.incr = 0;
                this.curr = this.energyBarCurr;
            }
            else {
                this.curr = this.chargeBarCurr;
            }
        }
        else {
            this.decr = this.incr = 0;
            this.curr = this.energyBarCurr;
        }
        this.DrawAll();
    }

    // --------------------------------------------------
    // Draw

    private void DrawAll() {
        if (this.barCurr.value != this.curr) {
            this.barCurr.value = this.curr;
            this.barCurr.ForceUpdate();
        }
        if (this.barDecr.value != this.decr) {
            this.barDecr.value = this.decr;
            this.barDecr.ForceUpdate();
        }
        if (this.barIncr.value != this.incr) {
            this.barIncr.value = this.incr;
            this.barIncr.ForceUpdate();
        }
        if (!this.energyLowAlertEnabled && Game.carEnergy == 2) {
            this.energyLowAlertEnabled = true;
        }
        else if (this.energyLowAlertEnabled && Game.carEnergy != 2) {
            this.energyLowAlertEnabled = false;
        }
    }
}
