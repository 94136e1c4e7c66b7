/*
 * At Start, connects an AnimationCull on this object to a new visibility checker and runs an
 * immediate check.
 */
using UnityEngine;

public class ItemOptimization : MonoBehaviour
{
    void Start()
    {
        AnimationCull aniCull = GetComponent<AnimationCull>();
        if (null != aniCull)
        {
            VisibleCheckControl visibleCheck = new VisibleCheckControl(gameObject);
            aniCull.SetVisibleCallback(visibleCheck);
            // Runs after the listeners are added, so the current visibility reaches AnimationCull
            // at once.
            visibleCheck.CheckImmediately();
        }
    }
}
