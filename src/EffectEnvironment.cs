/*
 * Applies weather penalties to the car's acc and speedMax and gathers push offsets from obstacles.
 * The constructor reads the weather's reduction fractions from the setting. ApplyWeatherEffect
 * saves the current values before reducing them, and RemoveWeatherEffect restores and clears them,
 * so the two are used as a pair. Push offsets are kept per obstacle id in a clamped group and a
 * free group. After every add or clear, the group totals pushClampOffset and pushOffset are
 * recomputed.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectEnvironment {

  public TYPE_WEATHER weather;
  public float accDecEffect;
  public float speedMaxDecEffect;
  public Vector3 pushClampOffset = Vector3.zero;
  public Vector3 pushOffset = Vector3.zero;
  public bool hasTween;

  ParamControl ctlParam;
  /// <summary>
  /// The dictionary finds an obstacle's entry by id, and the list holds the same OffsetInfo objects
  /// for summing, so both must change together.
  /// </summary>
  Dictionary<int, OffsetInfo> pushClampOffsets = new Dictionary<int, OffsetInfo>( 10 );
  List<OffsetInfo> pushClampOffsetValues = new List<OffsetInfo>( 10 );
  Dictionary<int, OffsetInfo> pushOffsets = new Dictionary<int, OffsetInfo>( 10 );
  List<OffsetInfo> pushOffsetValues = new List<OffsetInfo>( 10 );

  /// <summary>
  /// A class rather than a struct, so adding to pos through the dictionary also changes the object
  /// held in the list.
  /// </summary>
  class OffsetInfo {
    public Vector3 pos;
    public OffsetInfo(){}
  }

  public EffectEnvironment ( ParamControl _ctlParam, TYPE_WEATHER _weather ){
    ctlParam = _ctlParam;
    weather = _weather;
    // A weather missing from the table leaves the effect at 0, which means no reduction.
    if( ctlParam.setting.weatherEffectAcc.ContainsKey(weather) ){
      accDecEffect = ctlParam.setting.weatherEffectAcc[ weather ];
    }
    if( ctlParam.setting.weatherEffectSpeed.ContainsKey(weather) ){
      speedMaxDecEffect = ctlParam.setting.weatherEffectSpeed[ weather ];
    }
  }

  public void Reset() {
    pushClampOffset = Vector3.zero;
    pushClampOffsets.Clear();
    pushClampOffsetValues.Clear();
    pushOffset = Vector3.zero;
    pushOffsets.Clear();
    pushOffsetValues.Clear();
  }

  public void ApplyWeatherEffect () {
    var setting = ctlParam.setting;
    // For example, with rain acc 1.5 is saved and becomes 1.35. If the weather is ignored, the
    // value is saved but not reduced, so removing the effect restores the same value.
    if( accDecEffect > 0f ){
      setting.weatherEffectedParamOrig[ "acc" ] = setting.acc;
      if( !setting.weatherIgnore.ContainsKey( weather ) || !setting.weatherIgnore[ weather ] ) {
        setting.acc -= setting.acc * accDecEffect;
      }
    }
    if( speedMaxDecEffect > 0f ){
      setting.weatherEffectedParamOrig[ "speedMax" ] = setting.speedMax;
      if( !setting.weatherIgnore.ContainsKey( weather ) || !setting.weatherIgnore[ weather ] ) {
        setting.speedMax -= setting.speedMax * speedMaxDecEffect;
      }
    }
  }
  public void RemoveWeatherEffect () {
    var setting = ctlParam.setting;
    if( setting.weatherEffectedParamOrig.ContainsKey( "acc" ) ){
      setting.acc = setting.weatherEffectedParamOrig["acc"];
    }
    if( setting.weatherEffectedParamOrig.ContainsKey( "speedMax" ) ){
      setting.speedMax = setting.weatherEffectedParamOrig["speedMax"];
    }
    // Clearing the saved values makes a second RemoveWeatherEffect do nothing.
    setting.weatherEffectedParamOrig.Clear();
  }

  public void AddPushOffset ( int _obsUid, Vector3 _offset, bool _isClamp ) {
    if( _isClamp ) {
      // クランプオフセットの処理
      if( ! pushClampOffsets.ContainsKey( _obsUid ) ) {
        var info = new OffsetInfo();
        pushClampOffsets.Add( _obsUid, info );
        pushClampOffsetValues.Add( info );
      }
      // Repeated pushes from the same obstacle accumulate in its entry.
      pushClampOffsets[ _obsUid ].pos += _offset;
    }else {
      
      // 好きに動いていいオフセットの処理
      if( ! pushOffsets.ContainsKey( _obsUid ) ) {
        var info = new OffsetInfo();
        pushOffsets.Add( _obsUid, info );
        pushOffsetValues.Add( info );
      }
      pushOffsets[ _obsUid ].pos += _offset;
    }
    CalcPushOffset();
  }
  /// <summary>
  /// Drops the obstacle's entries from both groups; an unknown id only triggers the recomputation.
  /// </summary>
  public void ClearPushOffset ( int _obsUid ) {
    if( pushClampOffsets.ContainsKey( _obsUid ) ) {
      pushClampOffsetValues.Remove( pushClampOffsets[ _obsUid ] );
      pushClampOffsets.Remove( _obsUid );
    }
    if( pushOffsets.ContainsKey( _obsUid ) ) {
      pushOffsetValues.Remove( pushOffsets[ _obsUid ] );
      pushOffsets.Remove( _obsUid );
    }
    CalcPushOffset();
  }
  private void CalcPushOffset () {
    pushClampOffset = Vector3.zero;
    for( int i = 0; i < pushClampOffsetValues.Count; i ++ ) {
      pushClampOffset += pushClampOffsetValues[i].pos;
    }
    pushOffset = Vector3.zero;
    for( int i = 0; i < pushOffsetValues.Count; i ++ ) {
      pushOffset += pushOffsetValues[i].pos;
    }
  }

}
