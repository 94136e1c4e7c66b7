/*
 * While the car stays in the trigger, applies the scaled percentage speed change once every
 * duration seconds. Entry primes the elapsed timer so the first stay tick applies the change and
 * converts speedMin once; exit resets the timer to zero.
 */
using UnityEngine;

[System.Serializable]
public class ObSpeedPercentStay : ObstacleBehaviour
{
    [Range(-3f, 3f)]
    public float percent;
    [Range(0, 10)]
    public float duration;
    public float speedMin = 36f;

    /// <summary>
    /// Converted minimum speed filled in DoEnter; DoStay relies on entry having run before it.
    /// </summary>
    float speedMinH2M;

    public ObSpeedPercentStay() : base()
    {
        active = true;
        triggerType = TYPE_TRIGGER.stay;
        effectType = TYPE_OBSTACLE_EFFECT.speed;
    }

    public override void DoIgnore(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }

    public override void DoEnter(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
        elapsed = duration;
        speedMinH2M = ConvertUtil.ConvertSpeedH2M(speedMin);
    }

    public override void DoStay(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
        if (!CheckElapsed(duration))
        {
            return;
        }

        float scale = _ctlParam.setting.GetObstacleEffectScale(_obs.gid, _obs.tid);
        // The scale is read again on each application rather than once at entry.
        _ctlParam.move.IncrSpeedPercent(percent * scale, speedMinH2M);
    }

    public override void DoExit(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
        elapsed = 0f;
    }
}
