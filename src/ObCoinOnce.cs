/*
 * Obstacle behaviour that, once on entry, may give the car a coin. The chance is prob multiplied
 * by an effect scale that the param settings look up by the obstacle's gid and tid.
 */
using UnityEngine;
using System;

[Serializable]
public class ObCoinOnce : ObstacleBehaviour
{
	[Range(1, 10)]
	public int amount;
	[Range(0F, 1F)]
	public float prob = 1F;

	public ObCoinOnce()
	{
		active = true;
		triggerType = TYPE_TRIGGER.once;
		effectType = TYPE_OBSTACLE_EFFECT.none;
	}

	#region Step
	public override void DoIgnore(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec) { }
	
	public override void DoEnter(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
	{
		float p = _ctlParam.setting.GetObstacleEffectScale(_obs.gid, _obs.tid);

		// Example: prob 0.5 with a scale of 0.6 passes 0.3 to Chance01.
		if (MathUtil.Chance01(prob * p))
		{
			_ctlCar.OnHit_FieldItem(3, TYPE_ITEM.coin);
		}
	}
	
	public override void DoStay(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec) { }

	public override void DoExit(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec) { }
	
	#endregion
}
