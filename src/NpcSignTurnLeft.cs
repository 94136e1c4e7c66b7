/*
 * Sign marker that sends the turnLeft sign to an entering obstacle.
 */
using UnityEngine;

public class NpcSignTurnLeft : NpcSignBase
{
    public override void OnSignAction(Obstacle _obs)
    {
        _obs.OnSignTriggerEnter(TYPE_OBSTACLE_SIGN.turnLeft, this);
    }
}
