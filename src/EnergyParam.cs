/*
 * Holds one car's remaining energy as an integer that Incr keeps between 0 and the setting's
 * energyMax. Percent, by contrast, is measured against the fixed limit of 18. For the actor car,
 * each update copies the value into Game.carEnergy and Game.carEnergyPercent and raises events
 * when 2 or 0 energy remain.
 */
using UnityEngine;

public class EnergyParam {

  public const int HEART_ONE = 2;
  public const int ENERGY_LIMIT = 18;
  public const float ENERGY_LIMIT_FLOAT = ENERGY_LIMIT * 1f;

  public int remains;
  private ParamControl ctlParam;

  public EnergyParam ( ParamControl _ctlParam ) {    
    ctlParam = _ctlParam;
    remains = Mathf.Min( ENERGY_LIMIT, ctlParam.setting.energyMax );
    UpdatePercent();
  }
  public float percent {
    // For example, 6 remaining gives 6 / 18 = 0.333.
    get { return Mathf.Clamp( remains, 0, ENERGY_LIMIT ) / ENERGY_LIMIT_FLOAT; }
  }

  /// <summary>
  /// Unlike Incr, this does not clamp to energyMax.
  /// </summary>
  public void Reset ( int _remains ) {
    remains = _remains;
    UpdatePercent();
  }

  public void UpdatePercent () {

    if( ctlParam.isActor ){
      Game.carEnergy = remains;
      Game.carEnergyPercent = percent;
      if( remains == 2 ){
        G.DispatchEvent( EventCreator.EnergyOneRemain() );
      }
      if( remains == 0 ){
        G.DispatchEvent( EventCreator.EnergyEmpty() );
      }
    }
  }

  /// <summary>
  /// Returns the amount actually applied: with 5 remaining and a cap of 6, adding 2 returns 1.
  /// Rising from 0 unlocks the actor's body animation.
  /// </summary>
  public int Incr ( int _point ) {
    var valueThen = remains + _point;
    if( valueThen > ctlParam.setting.energyMax ){
      _point = ctlParam.setting.energyMax - remains;
      valueThen = ctlParam.setting.energyMax;
    }
    if( valueThen < 0 ){
      _point = (0 - remains);
      valueThen = 0;
    }

    if( (remains == 0) && (valueThen > 0) && ctlParam.isActor ){
      ctlParam.ctlCar.bodyAnim.Unlock();
      ctlParam.ctlCar.bodyAnim.PlayBaseAnim();
    }

    remains = valueThen;
    UpdatePercent();
    return _point;
  }

}
