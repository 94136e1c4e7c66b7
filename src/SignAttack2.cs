using UnityEngine;

/// <summary>
/// 지정된 방향 이벤트에서만 가속한 뒤 부스터가 종료되는 지점을 알려줌
/// </summary>
public class SignAttack2 : SignBase {
    public bool isExit;
    public Transform exit;
    
    public override bool IsCorrectDirection(int _dirIdx) {
        // Accepts only this sign's configured direction.
        if(dirIdx == _dirIdx) {
            return true;
        } else {
            return false;
        } // fi
    } // IsCorrectDirection();
    
    public override bool NeedTouchGuide(int _dirIdx) {
        return this.IsCorrectDirection(_dirIdx);
    } // NeedTouchGuide();
    
    public override void ClearActionState() {
        // Signs with no exit keep their action state and touch count.
        if(this.exit == null) {
            return;
        } // fi
        
        touchCount      = 0;
        this.ChangeActionState(-1);
    } // ClearActionState();
    
    public override void OnSignAction(CarActor _ctlCar) {
        base.OnSignAction(_ctlCar);
        // Sets state 0 before notifying the car, so the car sees the sign as active.
        this.ChangeActionState(0);
        _ctlCar.OnSign_Attack2(this);
    } // OnSignAction();
} // class: SignAttack2
