/*
 * Coroutine wait that counts its duration down by Game.deltaTime on each check, holding while the
 * game is not ready or is paused.
 */
using UnityEngine;


public class WELVANIXWaitForSeconds : CustomYieldInstruction
{
    float duration;


    public WELVANIXWaitForSeconds(float _duration)
    {
        duration = _duration;
    }

    public override bool keepWaiting
    {
        get
        {
            if (!Game.isReady || Game.isPaused)
            {
                return true;
            }

            // For example, 1.0 with deltas of 0.25 ends on the fourth active check.
            duration -= Game.deltaTime;
            return duration > 0;
        }
    }
}
