/*
 * On entry, puts the car into the stun status for the configured duration; no tween, score or
 * speed change is involved, and the other callbacks are empty.
 */
using UnityEngine;

[System.Serializable]
public class ObStun : ObstacleBehaviour
{
    /// <summary>
    /// Stun length in seconds passed straight to SetStun, without the per-obstacle setting scale
    /// used by the speed and score behaviours.
    /// </summary>
    [Range(0, 10)]
    public float duration;

    public ObStun() : base()
    {
        active = true;
        triggerType = TYPE_TRIGGER.once;
        effectType = TYPE_OBSTACLE_EFFECT.none;
    }

    public override void DoIgnore(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }

    public override void DoEnter(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
        _ctlParam.status.SetStun(duration);
    }

    public override void DoStay(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }

    public override void DoExit(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }
}
