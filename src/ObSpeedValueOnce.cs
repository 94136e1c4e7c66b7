/*
 * On entry, adds a fixed speed amount to the car, scaled by the per-obstacle setting and converted
 * with ConvertSpeedH2M, together with a converted minimum speed.
 */
using UnityEngine;

[System.Serializable]
public class ObSpeedValueOnce : ObstacleBehaviour
{
    public int amount;
    public float speedMin = 36f;

    public ObSpeedValueOnce() : base()
    {
        active = true;
        triggerType = TYPE_TRIGGER.once;
        effectType = TYPE_OBSTACLE_EFFECT.speed;
    }

    public override void DoIgnore(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }

    public override void DoEnter(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
        float scale = _ctlParam.setting.GetObstacleEffectScale(_obs.gid, _obs.tid);
        // Scaling happens before the unit conversion: amount 10 with scale 1.5 converts 15. The
        // int amount becomes a float in the product, so fractional results are kept.
        _ctlParam.move.IncrSpeed(ConvertUtil.ConvertSpeedH2M(amount * scale), ConvertUtil.ConvertSpeedH2M(speedMin));
    }

    public override void DoStay(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }

    public override void DoExit(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }
}
