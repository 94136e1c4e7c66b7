/*
 * Runs a timed fever state with its own speedMax and acc. Use starts it with scaled values, a
 * logger entry and start events. Update advances the elapsed time by Game.deltaTime, only for the
 * actor car, and ends the fever with end events once the duration is reached. Reset ends an active
 * fever early with the same end events, while Toggle switches the state directly without any
 * events.
 */
using UnityEngine;

public class FeverParam {

  public bool active;
  public float duration;
  public float speedMax;
  public float acc;

  ParamControl ctlParam;
  float elapsed;

  public FeverParam ( ParamControl _ctlParam ) {
    ctlParam = _ctlParam;
    active = false;
  }

  public bool available {
    get { return !active; }
  }
  public float percent {
    get {
      if( active ){
        // Fraction of the fever still left, for example 1 second elapsed of 2.5 gives 0.6.
        return 1f - Mathf.Clamp01( elapsed / duration );
      }else {
        return 0f;
      }
    }
  }

  public void Reset() {
    if(active){
      G.ED.DispatchEvent( EventCreator.FeverEndEvent() );
      G.ED.DispatchEvent( EventCreator.CarParamChangeEvent( "fever", false ) );
    }
    active = false;
  }

  public void Update () {
    if( !ctlParam.isActor ){ return; }
    if( !active ){ return; }
    elapsed += Game.deltaTime;
    if( elapsed >= duration ){
      active = false;
      G.ED.DispatchEvent( EventCreator.FeverEndEvent() );
      G.ED.DispatchEvent( EventCreator.CarParamChangeEvent( "fever", false ) );
    }
  }

  public float Use () {
    // The booster duration is used once and zeroed, so the next Use falls back to feverDuration.
    if( ctlParam.setting.boosterFeverDuration > 0f ){
      var boosterDuration = ctlParam.setting.boosterFeverDuration;
      ctlParam.setting.boosterFeverDuration = 0f;
      return Use( boosterDuration, ctlParam.setting.feverSpeedMax );
    }
    return Use( ctlParam.setting.feverDuration, ctlParam.setting.feverSpeedMax );
  }
  public float Use ( float _duration, float _speedMax ) {
    active = true;
    // For example, feverSpeedMax 3.0 with a feverSpeedScale of 1.2 gives 3.6; the duration is
    // scaled by feverTimeScale in the same way.
    speedMax = _speedMax * ctlParam.setting.feverSpeedScale;
    acc = ctlParam.setting.feverAcc;
    duration = _duration * ctlParam.setting.feverTimeScale;
    elapsed = 0f;
    (ctlParam.ctlCar as CarActionRecevier).ctlLogger.AddActionFever( ctlParam.ctlCar.pos );
    G.ED.DispatchEvent( EventCreator.FeverStartEvent( ctlParam.ctlCar.pos, duration ) );
    G.ED.DispatchEvent( EventCreator.CarParamChangeEvent( "fever", true ) );
    return duration;
  }

  /// <summary>
  /// Bypasses the speed and time scales and leaves acc at its last value.
  /// </summary>
  public void Toggle( bool _b ){
    active = _b;
    if( active ){
      duration = 10f;
      elapsed = 0f;
      speedMax = ctlParam.setting.feverSpeedMax;
    }else {
      duration = 0f;
    }
  }

}
