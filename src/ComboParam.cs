/*
 * Tracks one car's combo count, which starts at -1 so the first successful first-touch action
 * brings it to 0. A failure is turned into a success by using up one comboCancelIgnoreCount or by
 * a lucky roll; otherwise the count returns to -1 and a combo-fail event fires at the car's
 * position.
 */
using UnityEngine;

public class ComboParam {

  public int count;

  ParamControl ctlParam;

  public ComboParam ( ParamControl _ctlParam ){
    ctlParam = _ctlParam;
    count = -1;
  }

  public void Reset () {
    if( ctlParam.setting.comboCancelIgnoreCount > 0 ){
      ctlParam.setting.comboCancelIgnoreCount --;
    }else {
      count = -1;
      G.ED.DispatchEvent( EventCreator.ActionComboFailEvent( ctlParam.ctlCar.compTransform.position ) );
    }
  }

  /// <summary>
  /// Result 2 means success. The count grows only on a first touch, so later touches of the same
  /// action keep it unchanged.
  /// </summary>
  public void CalcCombo ( int _actionResult, bool _isFirstTouch ) {
    if( _actionResult != 2 && ctlParam.setting.comboCancelIgnoreCount > 0 ){
      // コンボ途切れを無効に
      ctlParam.setting.comboCancelIgnoreCount -- ;
      _actionResult = 2;
    }
    if( _actionResult != 2 && ctlParam.setting.IsPossibleIgnoreComboCancel() ){
      _actionResult = 2;
    }

    if( _actionResult == 2 ){
      if( _isFirstTouch ){
        count ++;
      }
    }else {
      count = -1;
      G.ED.DispatchEvent( EventCreator.ActionComboFailEvent( ctlParam.ctlCar.compTransform.position ) );
    }
  }

}
