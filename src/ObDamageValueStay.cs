/*
 * Repeating damage while the car stays inside. Each step that passes CheckElapsed(duration)
 * subtracts amount from energy and dispatches a battery damage event. Entry presets elapsed to
 * duration and exit sets it to 0, so each new stay starts from the same counter state.
 */
using UnityEngine;
using System;

[Serializable]
public class ObDamageValueStay : ObstacleBehaviour
{
	[Range(1, 10)]
	public int amount;
	[Range(0F, 10F)]
	public float duration;

	public ObDamageValueStay()
	{
		active = true;
		triggerType = TYPE_TRIGGER.stay;
		effectType = TYPE_OBSTACLE_EFFECT.damage;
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
		
		// With amount 2, every passing step lowers energy by 2 and reports 2.
		int dmg = amount;

		if (dmg > 0)
		{
			_ctlParam.energy.Incr(-dmg);
			G.ED.DispatchEvent(EventCreator.BatteryDamageEvent(dmg));
		}
	}

	public override void DoExit(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
	{
		elapsed = 0F;
	}
	
	#endregion
}
