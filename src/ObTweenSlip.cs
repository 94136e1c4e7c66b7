/*
 * On entry, starts a slip tween toward a random coordinate across the obstacle, picking the x or z
 * axis from the movement setting useX. The target is drawn so the car's body stays inside a
 * one-unit span centred on the obstacle.
 */
using UnityEngine;

[System.Serializable]
public class ObTweenSlip : ObstacleBehaviour
{
    [Range(0, 10)]
    public float duration;

    public ObTweenSlip() : base()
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
        if (_ctlParam.move.useX)
        {
            // The range is the obstacle's coordinate plus or minus 0.5, narrowed by the car's
            // half-width on each side: pos.x 3 and halfWidth 0.2 give 2.7 to 3.3.
            _ctlCar.mgrAnimation.CreateTween_Slip(duration, Random.Range(_obs.pos.x - 0.5f + _ctlCar.bodyBounds.halfWidth, _obs.pos.x + 0.5f - _ctlCar.bodyBounds.halfWidth));
        }
        else
        {
            _ctlCar.mgrAnimation.CreateTween_Slip(duration, Random.Range(_obs.pos.z - 0.5f + _ctlCar.bodyBounds.halfWidth, _obs.pos.z + 0.5f - _ctlCar.bodyBounds.halfWidth));
        }
    }

    public override void DoStay(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }

    public override void DoExit(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }
}
