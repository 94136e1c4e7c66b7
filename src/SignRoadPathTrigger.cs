/*
 * Sets the car's road-path index when it enters this trigger. The index is stored index + 1, so a
 * trigger initialised with 3 sets 4. Nothing happens while the game is paused, before Init has
 * supplied a ready game mode, or when the collider gives no car control.
 */
using UnityEngine;

public class SignRoadPathTrigger : MonoBehaviour {
    GameModeBase ctlGame;

    int idx;

    public void Init( GameModeBase _ctlGame, int _idx ) {
        idx = _idx;
        ctlGame = _ctlGame;
    }
    void OnTriggerEnter( Collider _collider ) {
        if ( Game.isPaused ) { return; }
        if ( ctlGame == null || !ctlGame.ready || !ctlGame.isActorReady ) { return; }

        var ctlCar = SingletonMB2<IdentityQuery>.instance.GetCarControl(_collider);
        if ( ctlCar == null ) { return; }
        ctlCar.roadPathChecker.SetPathIndex( idx + 1 );
    }
}
