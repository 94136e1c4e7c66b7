/*
 * On entry, rolls a chance and, on success, adds a fixed amount to the game score. The chance
 * value is the configured probability multiplied by a per-obstacle scale read from the settings by
 * the obstacle's gid and tid.
 */
using UnityEngine;

[System.Serializable]
public class ObScoreOnce : ObstacleBehaviour
{
    /// <summary>
    /// Score passed as is to IncrScore on each successful roll; it is not scaled.
    /// </summary>
    public int amount;

    [Range(0f, 1f)]
    public float prob = 1f;

    public ObScoreOnce() : base()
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
        float scale = _ctlParam.setting.GetObstacleEffectScale(_obs.gid, _obs.tid);

        // For example, prob 0.5 with a scale of 0.4 gives a chance value of 0.2 for the roll.
        if (MathUtil.Chance01(prob * scale))
        {
            _ctlCar.ctlGame.mgrScore.IncrScore(amount, false);
        }
    }

    public override void DoStay(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }

    public override void DoExit(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }
}
