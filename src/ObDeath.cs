/*
 * Obstacle that ends the run on entry. It first applies damage to energy and dispatches a battery
 * damage event, then calls ProcDead with the instant-death game-over type.
 */
using UnityEngine;
using System;

[Serializable]
public class ObDeath : ObstacleBehaviour
{
	[Range(1, 10)]
	public int damage;

	public ObDeath()
	{
		active = true;
		triggerType = TYPE_TRIGGER.once;
		effectType = TYPE_OBSTACLE_EFFECT.death;
	}

	#region Step
	public override void DoIgnore(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec) { }
	
	public override void DoEnter(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
	{
		int dmg = damage;

		if (dmg > 0)
		{
			_ctlParam.energy.Incr(-dmg);
			G.ED.DispatchEvent(EventCreator.BatteryDamageEvent(dmg));
		}
		// This runs even when damage is 0, so the death does not depend on the energy update.
		_ctlCar.ProcDead(TYPE_GAMEOVER.instanceDeath);
	}
	
	public override void DoStay(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec) { }

	public override void DoExit(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec) { }
	
	#endregion
}
