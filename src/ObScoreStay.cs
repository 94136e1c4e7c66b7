/*
 * While the car stays in the trigger, rolls the scaled chance every duration seconds and adds
 * amount to the score on each success. Entry primes the timer so the first stay tick already
 * rolls, and exit clears it for the next visit.
 */
using UnityEngine;

[System.Serializable]
public class ObScoreStay : ObstacleBehaviour
{
    public int amount;

    [Range(0, 10)]
    public float duration;

    [Range(0f, 1f)]
    public float prob = 1f;

    public ObScoreStay() : base()
    {
        active = true;
        triggerType = TYPE_TRIGGER.stay;
        effectType = TYPE_OBSTACLE_EFFECT.none;
    }

    public override void DoIgnore(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }

    public override void DoEnter(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
        // Priming elapsed to the full duration makes the first CheckElapsed call succeed: duration
        // 2 and a 0.02 s frame give 2.02, which rolls and keeps 0.02.
        elapsed = duration;
    }

    public override void DoStay(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
        if (!CheckElapsed(duration))
        {
            return;
        }

        float scale = _ctlParam.setting.GetObstacleEffectScale(_obs.gid, _obs.tid);

        if (MathUtil.Chance01(prob * scale))
        {
            _ctlCar.ctlGame.mgrScore.IncrScore(amount, false);
        }
    }

    public override void DoExit(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
        elapsed = 0f;
    }
}
