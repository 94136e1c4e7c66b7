/*
 * On the first contact, starts a reverse animation tween on the car and sets the car's reverse
 * status, both for the same duration, so the visual effect and the state run for equal lengths.
 * The other three callbacks are empty.
 */
using UnityEngine;

[System.Serializable]
public class ObReverse : ObstacleBehaviour
{
    /// <summary>
    /// Seconds handed unchanged to both the tween and the status; the inspector limits it to 0 to
    /// 10, and no setting scale is applied.
    /// </summary>
    [Range(0, 10)]
    public float duration;

    public ObReverse() : base()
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
        _ctlCar.mgrAnimation.CreateTween_Reverse(duration);
        _ctlParam.status.SetReverse(duration);
    }

    public override void DoStay(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }

    public override void DoExit(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }
}
