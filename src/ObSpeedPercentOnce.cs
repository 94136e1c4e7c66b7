/*
 * On entry, changes the car's speed by a percentage scaled by the per-obstacle setting, passing
 * along a minimum speed converted with ConvertSpeedH2M.
 */
using UnityEngine;

[System.Serializable]
public class ObSpeedPercentOnce : ObstacleBehaviour
{
    /// <summary>
    /// Signed factor limited to -3 to 3 in the inspector; it is multiplied by the setting scale, so
    /// percent 0.2 with scale 0.5 passes 0.1.
    /// </summary>
    [Range(-3f, 3f)]
    public float percent;
    /// <summary>
    /// Minimum speed in the unconverted unit; it is converted on every entry rather than cached.
    /// </summary>
    public float speedMin = 36f;

    public ObSpeedPercentOnce() : base()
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
        _ctlParam.move.IncrSpeedPercent(percent * scale, ConvertUtil.ConvertSpeedH2M(speedMin));
    }

    public override void DoStay(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }

    public override void DoExit(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }
}
