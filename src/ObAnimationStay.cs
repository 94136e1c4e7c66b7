/*
 * Obstacle behaviour tied to a car staying inside the obstacle. On entry it starts modelAnim on
 * the car's animation manager, keyed by the obstacle uid and looping by default. On exit it stops
 * the animation with the same uid and name.
 */
using UnityEngine;
using System;

[Serializable]
public class ObAnimationStay : ObstacleBehaviour
{
	public string modelAnim;
	public string bodyAnim;
	public WrapMode wrapMode = WrapMode.Loop;

	public ObAnimationStay()
	{
		active = true;
		triggerType = TYPE_TRIGGER.stay;
		effectType = TYPE_OBSTACLE_EFFECT.none;
	}

	#region Step
	public override void DoIgnore(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec) { }
	
	public override void DoEnter(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
	{
		// A duration of 0 is passed here, and the stop comes from DoExit.
		_ctlCar.mgrAnimation.PlayAnimation(_obs.uid, 0F, modelAnim, wrapMode);
	}
	
	public override void DoStay(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec) { }

	public override void DoExit(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
	{
		_ctlCar.mgrAnimation.StopAnimation(_obs.uid, modelAnim);
	}
	
	#endregion
}
