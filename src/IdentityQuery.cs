/*
 * Maps a collider back to the game object that owns it. Init subscribes to four game events. Each
 * handler registers its object under the object's collider, keeps the first entry for a collider
 * and ignores later ones. Player cars (CAR_INIT) and ghost cars (GHOST_INIT) share one map.
 * Lookups return null for an unknown collider. Init must run before these events fire, or those
 * registrations are missed.
 */
using UnityEngine;
using System.Collections.Generic;

public class IdentityQuery : SingletonMB2<IdentityQuery>
{
    /// <summary>
    /// Replaced on every CAR_INIT, even when that collider is already in cars.
    /// </summary>
    private CarActor carActor;
    private  Dictionary<Collider, Obstacle> obstacles = new Dictionary<Collider, Obstacle>();
    private Dictionary<Collider, BulletControlBase> bulletControls = new Dictionary<Collider, BulletControlBase>();
    private Dictionary<Collider, CarControl> cars = new Dictionary<Collider, CarControl>();

    public void Init()
    {
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.CAR_INIT, OnCarInit);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.INIT_OBSTACLE, OnInitObstacle);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.CREATE_BULLET_CONTROL, OnCreateBulletControl);
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.GHOST_INIT, OnGhostInit);
    }

    public CarActor GetCarActor()
    {
        return carActor;
    }

    public bool IsCarActor(Collider _collider)
    {
        // Returns false until a CAR_INIT has set carActor.
        return null != carActor && _collider == carActor.GetCollider();
    }

    public Obstacle GetObstacle(Collider _collider)
    {
        if (obstacles.ContainsKey(_collider))
        {
            return obstacles[_collider];
        }
        return null;
    }

    public BulletControlBase GetBullet(Collider _collider)
    {
        if (bulletControls.ContainsKey(_collider))
        {
            return bulletControls[_collider];
        }
        return null;
    }

    public CarControl GetCarControl(Collider _collider)
    {
        if (cars.ContainsKey(_collider))
        {
            return cars[_collider];
        }
        return null;
    }

    void AddObstacle(Obstacle _obs, Collider _obsCollider)
    {
        if (obstacles.ContainsKey(_obsCollider)) return;
        obstacles.Add(_obsCollider,_obs);
    }

    void OnCarInit(EGameEvent _e)
    {
        carActor = _e.carActor;
        Collider _collider = carActor.GetCollider();

        // A car whose collider is already registered keeps its existing entry, but carActor above
        // has still been updated.
        if (cars.ContainsKey(_collider)) return;

        cars.Add(_collider,carActor);
    }

    void OnInitObstacle(EGameEvent _e)
    {
        AddObstacle(_e.obstacle, _e.obstacle.coll);
    }

    void OnCreateBulletControl(EGameEvent _e)
    {
        if (bulletControls.ContainsKey(_e.bulletControl.GetCollider()))
        {
            return;
        }
        bulletControls.Add(_e.bulletControl.GetCollider(), _e.bulletControl);
    }

    void OnGhostInit(EGameEvent _e)
    {
        Collider _collider = _e.carControl.GetCollider();

        if (cars.ContainsKey(_collider)) return;

        cars.Add(_collider, _e.carControl);
    }
}
