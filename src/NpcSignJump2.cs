/*
 * Sign marker that sends the jump2 sign to an entering obstacle.
 */
using UnityEngine;

public class NpcSignJump2 : NpcSignBase
{
    public override void OnSignAction(Obstacle _obs)
    {
        _obs.OnSignTriggerEnter(TYPE_OBSTACLE_SIGN.jump2, this);
    }
}
