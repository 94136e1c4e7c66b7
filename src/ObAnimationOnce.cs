/*
 * Obstacle behaviour that fires once when a car enters. It asks the car's animation manager to
 * play modelAnim for duration with the configured wrap mode, keyed by the obstacle's uid. The
 * ignore, stay and exit steps do nothing.
 */
using UnityEngine;
using System;

[Serializable]
public class ObAnimationOnce : ObstacleBehaviour
{
	public string modelAnim;
	public string bodyAnim;
	/// <summary>
	/// The inspector limits duration to the range 0 through 10.
	/// </summary>
	[Range(0F, 10F)]
	public float duration;
	public WrapMode wrapMode = WrapMode.Once;

	public ObAnimationOnce()
	{
		active = true;
		triggerType = TYPE_TRIGGER.once;
		effectType = TYPE_OBSTACLE_EFFECT.none;
	}

	#region Step
	public override void DoIgnore(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec) { }
	
	public override void DoEnter(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
	{
		_ctlCar.mgrAnimation.PlayAnimation(_obs.uid, duration, modelAnim, wrapMode);
	}
	
	public override void DoStay(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec) { }

	public override void DoExit(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec) { }
	
	#endregion
}
