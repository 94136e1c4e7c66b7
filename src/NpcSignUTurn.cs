/*
 * Sign marker that sends the turnBack sign to an entering obstacle.
 */
using UnityEngine;

public class NpcSignUTurn : NpcSignBase
{
    public override void OnSignAction(Obstacle _obs)
    {
        _obs.OnSignTriggerEnter(TYPE_OBSTACLE_SIGN.turnBack, this);
    }
}
