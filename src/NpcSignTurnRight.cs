/*
 * Sign marker that sends the turnRight sign to an entering obstacle.
 */
using UnityEngine;

public class NpcSignTurnRight : NpcSignBase
{
    public override void OnSignAction(Obstacle _obs)
    {
        _obs.OnSignTriggerEnter(TYPE_OBSTACLE_SIGN.turnRight, this);
    }
}
