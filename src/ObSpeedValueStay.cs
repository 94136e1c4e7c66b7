/*
 * While the car stays in the trigger, adds the scaled and converted speed amount every duration
 * seconds. Entry primes the timer so the first stay tick applies at once and caches the converted
 * minimum speed; exit zeroes the timer for the next visit.
 */
using UnityEngine;

[System.Serializable]
public class ObSpeedValueStay : ObstacleBehaviour
{
    public int amount;
    [Range(0, 10)]
    public float duration;

    public float speedMin = 36f;

    /// <summary>
    /// Cached in DoEnter so each tick skips that conversion; DoStay assumes DoEnter ran first.
    /// </summary>
    float speedMinH2M;

    public ObSpeedValueStay() : base()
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
        // With duration 0 the check passes on every call, so the change is applied each tick.
        if (!CheckElapsed(duration))
        {
            return;
        }

        float scale = _ctlParam.setting.GetObstacleEffectScale(_obs.gid, _obs.tid);
        _ctlParam.move.IncrSpeed(ConvertUtil.ConvertSpeedH2M(amount * scale), speedMinH2M);
    }

    public override void DoExit(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
        elapsed = 0f;
    }
}
