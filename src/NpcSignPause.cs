/*
 * Sign marker that sends the pause sign to an entering obstacle, passing itself so the obstacle
 * can read its wait time, position and random settings.
 */
using UnityEngine;

public class NpcSignPause : NpcSignBase
{
    public float waitTime = 2.0F;
    public bool useRandomPosition = true;
    public float radius = 1.0F;
    public bool useRandom = true;
    public float randomP = 0.3F;

    public override void OnSignAction(Obstacle _obs)
    {
        _obs.OnSignTriggerEnter(TYPE_OBSTACLE_SIGN.pause, this);
    }
}
