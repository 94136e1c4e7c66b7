/*
 * Sign marker that sends the jump1 sign to an entering obstacle.
 */
using UnityEngine;

public class NpcSignJump1 : NpcSignBase
{
    public override void OnSignAction(Obstacle _obs)
    {
        _obs.OnSignTriggerEnter(TYPE_OBSTACLE_SIGN.jump1, this);
    }
}
