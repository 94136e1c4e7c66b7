/*
 * Obstacle behaviour that damages the car once on entry. It takes amount from the energy parameter
 * and sends a battery damage event with the same value through the global dispatcher.
 */
using UnityEngine;
using System;

[Serializable]
public class ObDamageValueOnce : ObstacleBehaviour
{
	[Range(1, 10)]
	public int amount;

	public ObDamageValueOnce()
	{
		active = true;
		triggerType = TYPE_TRIGGER.once;
		effectType = TYPE_OBSTACLE_EFFECT.damage;
	}

	#region Step
	public override void DoIgnore(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec) { }
	
	public override void DoEnter(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
	{
		int dmg = amount;

		// A zero or negative amount changes nothing and sends no event. The inspector range is 1
		// to 10.
		if (dmg > 0)
		{
			_ctlParam.energy.Incr(-dmg);
			G.ED.DispatchEvent(EventCreator.BatteryDamageEvent(dmg));
		}
	}
	
	public override void DoStay(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec) { }

	public override void DoExit(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec) { }
	
	#endregion
}
