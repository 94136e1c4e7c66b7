/*
 * Obstacle behaviour that, once on entry, starts a momentary shield on the car's status parameters
 * for duration. The inspector limits duration to 0 through 10, and no other step does anything.
 */
using System;
using UnityEngine;

[Serializable]
public class ObMomentaryShield : ObstacleBehaviour
{
	[Range(0F, 10F)]
	public float duration;

	public ObMomentaryShield()
	{
		active = true;
		triggerType = TYPE_TRIGGER.once;
		effectType = TYPE_OBSTACLE_EFFECT.none;
	}

	#region Step
	public override void DoIgnore(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec) { }
	
	public override void DoEnter(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
	{
		_ctlParam.status.SetMomentaryShield(duration);
	}
	
	public override void DoStay(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec) { }

	public override void DoExit(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec) { }
	
	#endregion
}
