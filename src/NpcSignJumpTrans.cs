/*
 * Sign marker that sends the jumpTo sign, passing itself so the obstacle can reach its end marker.
 */
using UnityEngine;

public class NpcSignJumpTrans : NpcSignBase
{
    public NpcSignJumpTransEnd jumpTo = null;

    public override void OnSignAction(Obstacle _obs)
    {
        _obs.OnSignTriggerEnter(TYPE_OBSTACLE_SIGN.jumpTo, this);
    }
}
