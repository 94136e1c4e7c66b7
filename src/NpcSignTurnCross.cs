/*
 * Sign marker that sends the turnCross sign to an entering obstacle and exposes four flags for the
 * x and z directions.
 */
using UnityEngine;

public class NpcSignTurnCross : NpcSignBase
{
    public bool xPlus = true;
    public bool xMinus = true;
    public bool zPlus = true;
    public bool zMinus = true;

    public override void OnSignAction(Obstacle _obs)
    {
        _obs.OnSignTriggerEnter(TYPE_OBSTACLE_SIGN.turnCross, this);
    }
}
