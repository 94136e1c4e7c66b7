/*
 * Base for obstacle effects: subclasses set active, triggerType and effectType in their
 * constructors and override the enter, stay, exit and ignore callbacks, which all take the same
 * set of game objects. Timed stay effects run their elapsed accumulator through CheckElapsed.
 */
using UnityEngine;

public class ObstacleBehaviour
{
    public bool active { get; protected set; }

    [System.NonSerialized] public TYPE_TRIGGER triggerType;
    [System.NonSerialized] public TYPE_OBSTACLE_EFFECT effectType;

    protected float elapsed = 0f;

    public ObstacleBehaviour()
    {
    }

    public virtual void Init()
    {
    }

    public virtual void Reset()
    {
    }

    public virtual void DoIgnore(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }

    public virtual void DoEnter(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }

    public virtual void DoStay(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }

    public virtual void DoExit(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
    {
    }

    /// <summary>
    /// Adds the frame's delta and returns true once the total reaches _duration, subtracting it so
    /// leftover time carries over: duration 1, elapsed 0.99 and delta 0.03 return true and leave
    /// 0.02.
    /// </summary>
    protected bool CheckElapsed(float _duration)
    {
        elapsed += Game.deltaTime;

        if (elapsed < _duration)
        {
            return false;
        }

        elapsed -= _duration;
        return true;
    }
}
