using UnityEngine;

/// <summary>
/// 한 방향에 대해서만 가중치를 처리함
/// </summary>
public class SignAlignCenter : SignBase {    
    public override bool NeedTouchGuide(int _dirIdx) {
        return this.IsCorrectDirection(_dirIdx);
    }
    
    public override void OnSignAction(CarActor _ctlCar) {
        base.OnSignAction(_ctlCar);
        _ctlCar.OnSign_Align(pos, 0);
    }
}
