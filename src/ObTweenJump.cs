/*
 * On entry, starts CreateTween_Fake on the car for the configured duration and then makes the car
 * jump with custom down and forward speeds.
 */
using UnityEngine;

[System.Serializable]
public class ObTweenJump : ObstacleBehaviour
{
    /// <summary>
    /// Both speeds go to JumpCustom unscaled, each limited to 0 to 7 in the inspector.
    /// </summary>
    [Range(0f, 7f)]
    public float downSpeed;
    [Range(0f, 7f)]
    public float forwardSpeed;
    [Range(0, 10)]
    public float duration;

    public ObTweenJump() : base()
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
        // The tween is created before the jump is issued; duration goes only to the tween and is
        // not passed to the jump.
        _ctlCar.mgrAnimation.CreateTween_Fake(duration);
        _ctlCar.JumpCustom(downSpeed, forwardSpeed);
    }

    public override void DoStay(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }

    public override void DoExit(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }
}
