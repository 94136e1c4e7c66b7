/*
 * Base for trigger markers placed along a route. When a collider that resolves to an Obstacle
 * enters or leaves the trigger, the matching virtual hook is called with that obstacle. Subclasses
 * override the entry hook to pass their own sign type to it.
 */
using UnityEngine;

public class NpcSignBase : MonoBehaviour
{
    [System.NonSerialized]
    public Transform compTransform = null;

    protected virtual void Awake()
    {
        this.compTransform = this.transform;
    }

    public virtual void OnSignAction(Obstacle _obs)
    {

    }

    public virtual void OnSignActionEnd(Obstacle _obs)
    {

    }

    void OnTriggerEnter(Collider _collider)
    {
        Obstacle obs = SingletonMB2<IdentityQuery>.instance.GetObstacle(_collider);
        // Colliders with no Obstacle behind them are ignored.
        if (obs == null)
            return;
        OnSignAction(obs);
    }

    void OnTriggerExit(Collider _collider)
    {
        Obstacle obs = SingletonMB2<IdentityQuery>.instance.GetObstacle(_collider);
        if (obs == null)
            return;
        OnSignActionEnd(obs);
    }
}
