using UnityEngine;

/// <summary>
/// 방향 상관없이 터치되고 트리거가 있는 경우 늦게 동작
/// </summary>
public class SignAttack : SignBase {
    /// <summary>
    /// Any direction counts as a valid touch for this sign.
    /// </summary>
    public Transform pivot;
    
    /// <summary>
    /// 터치가 방향 제어가 없으므로 항상 true를 반환함
    /// </summary>
    public override bool IsCorrectDirection(int _dirIdx) {
        return true;
    }
    
    public override void OnSignAction(CarActor _ctlCar) {
        base.OnSignAction(_ctlCar);
        _ctlCar.OnSign_Attack(this);
    }
}
