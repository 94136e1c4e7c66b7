/*
 * Stay version of the coin obstacle. While the car stays inside, each step that passes
 * CheckElapsed(duration) rolls prob times the effect scale for a coin. Entry presets the shared
 * elapsed counter to duration, and exit sets it back to 0.
 */
using UnityEngine;
using System;

[Serializable]
public class ObCoinStay : ObstacleBehaviour
{
	[Range(1, 10)]
	public int amount;
	[Range(0F, 10F)]
	public float duration;
	[Range(0F, 1F)]
	public float prob = 1F;

	public ObCoinStay()
	{
		active = true;
		triggerType = TYPE_TRIGGER.stay;
		effectType = TYPE_OBSTACLE_EFFECT.none;
	}

	#region Step
	public override void DoIgnore(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec) { }
	
	public override void DoEnter(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
	{
		elapsed = duration;
	}
	
	public override void DoStay(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
	{
		if (CheckElapsed(duration) == false)
			return;
		
		// The scale is read again on every passing step, so a change to the settings during a stay
		// is used from the next roll.
		float p = _ctlParam.setting.GetObstacleEffectScale(_obs.gid, _obs.tid);

		if (MathUtil.Chance01(prob * p))
		{
			_ctlCar.OnHit_FieldItem(3, TYPE_ITEM.coin);
		}
	}

	public override void DoExit(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
	{
		elapsed = 0F;
	}
	
	#endregion
}
