/*
 * Sign marker that sends the jumpToRand sign, passing itself so the obstacle can reach its array
 * of end markers.
 */
using UnityEngine;

public class NpcSignJumpTransRand : NpcSignBase
{
    public NpcSignJumpTransEnd[] jumpTo = null;

    public override void OnSignAction(Obstacle _obs)
    {
        _obs.OnSignTriggerEnter(TYPE_OBSTACLE_SIGN.jumpToRand, this);
    }
}
