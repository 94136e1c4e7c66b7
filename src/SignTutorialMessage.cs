/*
 * A tutorial sign that, on a direction-checked entry, opens a message popup for itself and hides
 * itself when deactive is set. Init fills deactive, text position, message and wait time from
 * config entries 1 to 4.
 */
using UnityEngine;

public class SignTutorialMessage : SignBase {
    public TYPE_GAME_TUTORIAL_POS textPos;
    public string message;
    public float waitTime;
    public bool deactive = true;

    public void Init( string[] _config ) {
        var idx = 1;
        deactive = ( _config[idx] == "1" ); idx++;
        textPos = (TYPE_GAME_TUTORIAL_POS)int.Parse( _config[idx] ); idx++;
        // The stored message is the config text with "@" in front of it.
        message = "@" + _config[idx]; idx++;
        waitTime = float.Parse( _config[idx] ); idx++;
    }

    protected override void Awake() {
        base.Awake();
        useTriggerEnter = true;
    }

    public override void OnSignAction( CarActor _ctlCar ) {
        base.OnSignAction( _ctlCar );

        if ( deactive ) {
            gameObject.SetActive( false );
        }

        SingletonMB2<InGameTutorialControl>.instance.OpenMessagePopup( this );
    }
}
