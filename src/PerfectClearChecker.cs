/*
 * Tracks whether a run stays perfect by listening on the global dispatcher, from Awake until
 * OnDestroy, for battery damage and turn results. Damage, or a good or bad turn, latches a flag.
 * IsPerfectClear is true only while neither flag is set.
 */
using UnityEngine;

public class PerfectClearChecker : MonoBehaviour {
    private bool damage;
    private bool fail;
    
    /// <summary>
    /// Both flags only ever go from false to true here, so one hit or one failing turn ends the
    /// perfect state for this object's lifetime.
    /// </summary>
    public bool IsPerfectClear() {
        return false == this.damage && false == fail;
    } // IsPerfectClear();
    
    void Awake() {
        G.ED.AddEventListener<EBatteryEvent>     (SolvonorEventType.BATTERY_DAMAGE, this.OnDamage);
        G.ED.AddEventListener<EActionEvent>     (SolvonorEventType.TURN, this.OnTurn);
    } // Awake();
    
    void OnDestroy() {
        if(G.ED != null) {
            G.ED.RemoveEventListener<EBatteryEvent>    (SolvonorEventType.BATTERY_DAMAGE, this.OnDamage);
            G.ED.RemoveEventListener<EActionEvent>    (SolvonorEventType.TURN, this.OnTurn);
        }
    } // OnDestroy();
    
    void OnDamage(EBatteryEvent _e) {
        this.damage = true;
    } // OnDamage();
    
    void OnTurn(EActionEvent _e) {
        // A good turn also breaks the perfect run; only great results keep it.
        if(_e.result == (int)ACTION_RESULT.good || _e.result == (int)ACTION_RESULT.bad) {
            this.fail   = true;
        }
    } // OnTurn();
} // class : PerfectClearChecker
