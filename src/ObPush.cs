/*
 * Obstacle behaviour that pushes the car while it is inside. On entry it works out an offset from
 * the car's and the obstacle's direction indices and registers it with the effect parameters under
 * the obstacle uid. On exit it clears the offset for that uid. The offset is fixed at entry, so a
 * later turn by the car does not update it.
 */
using UnityEngine;
using System;

[Serializable]
public class ObPush : ObstacleBehaviour
{
	[Range(0F, 5F)]
	public float speed;
	public TYPE_OBSTACLE_FACING facing = TYPE_OBSTACLE_FACING.forward;
	public bool clamped = true;

	public ObPush()
	{
		active = true;
		triggerType = TYPE_TRIGGER.stay;
		effectType = TYPE_OBSTACLE_EFFECT.none;
	}

	#region Step
	public override void DoIgnore(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec) { }
	
	public override void DoEnter(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
	{
		Vector3 v = CalcOffset(_ctlParam.move.dirIdx, _obs.dirIdx);
		_ctlParam.effect.AddPushOffset(_obs.uid, v, clamped);
	}
	
	public override void DoStay(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec) { }

	public override void DoExit(Obstacle _obs, CarActor _ctlCar, ParamControl _ctlParam, MissionManager _mgrMission, ActionLogger _ctlLogger, GhostRecorder _ghostRec)
	{
		_ctlParam.effect.ClearPushOffset(_obs.uid);
	}
	#endregion

	/// <summary>
	/// Direction indices 0 to 3 each map to one signed axis of speed. A car whose direction does
	/// not meet the facing's condition gets a zero offset.
	/// </summary>
	private Vector3 CalcOffset(int _carDirIdx, int _obsDirIdx)
	{
		Vector3 offset = Vector3.zero;
		switch (facing)
		{
			case TYPE_OBSTACLE_FACING.forward:
				// Forward pushes only a car heading the same way as the obstacle: with both at 0,
				// offset.z is -speed.
				if (_obsDirIdx == _carDirIdx)
				{
					switch (_carDirIdx)
					{
						case 0: offset.z = -speed; break;
						case 1: offset.x = -speed; break;
						case 2: offset.z = speed; break;
						case 3: offset.x = speed; break;
					}
				}
				break;
			case TYPE_OBSTACLE_FACING.backward:
				// Backward matches a car heading opposite the obstacle, found by adding 2 to the
				// obstacle's index. With obstacle 0 and car 2, offset.z is -speed.
				if (MathUtil.AddDirectionIndex(_obsDirIdx, 2) == _carDirIdx)
				{
					switch (_carDirIdx)
					{
						case 0: offset.z = speed; break;
						case 1: offset.x = speed; break;
						case 2: offset.z = -speed; break;
						case 3: offset.x = -speed; break;
					}
				}
				break;
			case TYPE_OBSTACLE_FACING.sideways:
				// Sideways matches a car one index step to either side. With obstacle 1 and car 2,
				// offset.x is -speed.
				if (MathUtil.AddDirectionIndex(_obsDirIdx, 1) == _carDirIdx || MathUtil.AddDirectionIndex(_obsDirIdx, -1) == _carDirIdx)
				{
					switch (_carDirIdx)
					{
						case 0: offset.x = (_obsDirIdx == 3) ? speed : -speed; break;
						case 1: offset.z = (_obsDirIdx == 2) ? speed : -speed; break;
						case 2: offset.x = (_obsDirIdx == 1) ? -speed : speed; break;
						case 3: offset.z = (_obsDirIdx == 0) ? -speed : speed; break;
					}
				}
				break;
			case TYPE_OBSTACLE_FACING.upward:
				// Upward gives no horizontal push.
				break;
		}

		return offset;
	}
}
