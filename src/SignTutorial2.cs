/*
 * A configurable tutorial sign. Init parses a string array into flags, a group, an end action, a
 * list of tutorial infos and an optional arrow. Start announces the sign through an event. On
 * entry it can pause the game, hide itself and clear the car's blockTouch, then opens an action
 * popup. The popup gets a close callback that dispatches the end action when one is set. A
 * positive group also makes the track manager deactivate that tutorial group.
 */
using System.Collections.Generic;
using UnityEngine;

public class SignTutorial2 : SignBase {
    public bool gamePause = true;
    public bool deactive = true;
    public bool cancelBlockTouch = false;
    public int group;
    public TYPE_GAME_TUTORIAL_ACTION endAction;
    public List<GameTutorialInfo> infos;
    public TYPE_TUTORIAL_ARROW arrowType;
    public Vector3 arrowPos;
    public Vector3 arrowRot;

    public void Init( string[] _config ) {
        // Entry 0 is skipped, and entries 1–5 are fixed fields, so the first marker is read at
        // index 6. Booleans are true only for the exact string "1". int.Parse throws on text that
        // is not numeric.
        var idx = 1;
        gamePause = ( _config[idx] == "1" ); idx++;
        deactive = ( _config[idx] == "1" ); idx++;
        cancelBlockTouch = ( _config[idx] == "1" ); idx++;
        group = int.Parse( _config[idx] ); idx++;
        endAction = (TYPE_GAME_TUTORIAL_ACTION)int.Parse( _config[idx] ); idx++;
        infos = new List<GameTutorialInfo>();
        // A token that is neither "I" nor "A" is skipped.
        while ( idx < _config.Length ) {
            // An "I" marker is followed by 13 values and the next marker is 14 places on, so a
            // marker at 6 uses 7–19 and the next one is at 20. The array must hold all 13 values
            // or the indexing throws.
            if ( _config[idx] == "I" ) {
                infos.Add(new GameTutorialInfo() {
                    focusPos = (TYPE_GAME_TUTORIAL_POS)int.Parse( _config[idx + 1] )
                    , textPos = (TYPE_GAME_TUTORIAL_POS)int.Parse( _config[idx + 2] )
                    , message = "@" + _config[idx + 3]
                    , pointerPos = (TYPE_GAME_TUTORIAL_POS)int.Parse( _config[idx + 4] )
                    , animName = (TYPE_TUTORIAL_ARROW_ANIM)int.Parse(_config[idx+5])
                    , useArrowAnim = ( _config[idx + 6] == "1" )
                    , useGuideAnim = ( _config[idx + 7] == "1" )
                    , animSpeed = float.Parse( _config[idx + 8] )
                    , repeatDelay = float.Parse( _config[idx + 9] )
                    , camTarget = (TYPE_TUTORIAL_ARROW_CAMERA_TARGET)int.Parse( _config[idx + 10] )
                    , waitTime = float.Parse( _config[idx + 11] )
                    , startAction = (TYPE_GAME_TUTORIAL_ACTION)int.Parse( _config[idx + 12] )
                    , endAction = (TYPE_GAME_TUTORIAL_ACTION)int.Parse( _config[idx + 13] ) } );
                idx += 14;
            } else if ( _config[idx] == "A" ) {
                arrowType = (TYPE_TUTORIAL_ARROW)int.Parse( _config[idx + 1] );
                if ( arrowType != TYPE_TUTORIAL_ARROW.none ) {
                    arrowPos = ( _config[idx + 2] + "," + _config[idx + 3] + "," + _config[idx + 4] ).ToVector3();
                    arrowRot = _config[idx + 5].ToQuaternion().eulerAngles;
                }
                break;
            } else {
                idx++;
            }
        }
    }

    protected override void Awake() {
        base.Awake();
        useTriggerEnter = true;
    }
    
    void Start() {
        // Dispatched in Start, after Init, when it was called right after creation, and after
        // Awake have set the fields.
        G.DispatchEvent(EventCreator.CreateSignTutorial_2(this));
    }

    public override void OnSignAction( CarActor _ctlCar ) {
        base.OnSignAction( _ctlCar );

        if ( gamePause ) {
            Game.isPaused = true;
        }

        if ( deactive ) {
            gameObject.SetActive( false );
        }

        if ( cancelBlockTouch ) { _ctlCar.blockTouch = false; }

        // The close callback is passed only when an end action is set, so closing the popup
        // dispatches an event only in that case.
        if ( endAction != TYPE_GAME_TUTORIAL_ACTION.none ) {
            SingletonMB2<InGameTutorialControl>.instance.OpenActionPopup( this, OnCloseTutorialPanel );
        } else {
            SingletonMB2<InGameTutorialControl>.instance.OpenActionPopup( this );
        }

        // Group 0 or a negative value leaves other tutorial signs untouched.
        if ( group > 0 ) {
            _ctlCar.ctlGame.mgrTrack.SetDeactiveTutorialSign( group );
        }
    }

    void OnCloseTutorialPanel() {
        G.ED.DispatchEvent( EventCreator.TutorialActionEvent( endAction ) );
    }
}
