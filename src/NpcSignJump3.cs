/*
 * Sign marker that sends the jump3 sign to an entering obstacle.
 */
using UnityEngine;

public class NpcSignJump3 : NpcSignBase
{
    public override void OnSignAction(Obstacle _obs)
    {
        _obs.OnSignTriggerEnter(TYPE_OBSTACLE_SIGN.jump3, this);
    }
}
