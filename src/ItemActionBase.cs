/*
 * Base class for timed item effects; subclasses override Execute and Rollback.
 */
using UnityEngine;

public class ItemActionBase
{
    public float time { get { return duration; } }
    public float duration;
    public TYPE_ITEM type;
    public float elapsedTime;
    protected ItemActionManager owner;

    /// <summary>
    /// Each read adds one frame's delta to elapsedTime, so reading it twice in a frame counts the
    /// time twice.
    /// </summary>
    public bool isFinished
    {
        get
        {
            elapsedTime += Game.deltaTime;

            if (elapsedTime >= duration)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Restarts the effect from zero, running Rollback before Execute.
    /// </summary>
    public void Reset()
    {
        elapsedTime = 0f;
        Rollback();
        Execute();
    }

    public virtual void Execute() { }
    public virtual void Rollback(bool _immediately = false) { }
}
