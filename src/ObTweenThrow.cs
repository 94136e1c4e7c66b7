/*
 * On entry, tweens the car out to a point offset from the obstacle and schedules an instant-death
 * game over just after the tween's duration; effectType is set to death.
 */
using UnityEngine;

[System.Serializable]
public class ObTweenThrow : ObstacleBehaviour
{
    [Range(0f, 7f)]
    public float distance;
    [Range(0f, 7f)]
    public float height;
    [Range(0, 10)]
    public float duration;

    public ObTweenThrow() : base()
    {
        active = true;
        triggerType = TYPE_TRIGGER.once;
        effectType = TYPE_OBSTACLE_EFFECT.death;
    }

    public override void DoIgnore(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }

    public override void DoEnter(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
        // The target is the obstacle's transform position moved distance units along the vector at
        // dirIdx in Constants.DIRECTIONS, then raised by height.
        Vector3 targetPos = _obs.compTransform.position + Constants.DIRECTIONS[_obs.dirIdx] * distance;
        targetPos.y += height;

        _ctlCar.mgrAnimation.CreateTween_Outside(duration, targetPos);
        // Schedules the death 0.07 s past the tween duration, so duration 1 gives 1.07.
        _ctlCar.ProcTimedDead(TYPE_GAMEOVER.instanceDeath, duration + 0.07f);
    }

    public override void DoStay(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }

    public override void DoExit(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }
}
