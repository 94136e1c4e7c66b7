/*
 * Maps each SoundType to an array of pooled prefabs and hands out one of them at random. Awake
 * reseeds Unity's random generator from the clock and then calls the derived InitAllPool. Entries
 * reach the map only through AddSound, and GetSoundPrefab picks among a type's variants again on
 * each call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class SoundRepositoryBase : MonoBehaviour
{
    /// <summary>
    /// Keyed by the SoundType cast to int. This class never creates the dictionary, so it must
    /// exist before AddSound or GetSoundPrefab runs.
    /// </summary>
    protected Dictionary<int, GameObject[]> soundPrefabList;

    /// <summary>
    /// This class never reads these protected counts; derived classes can pass them as the
    /// _poolSize argument of InitPool.
    /// </summary>
    protected readonly int DEFAULT_SIZE = 2;
    protected readonly int JUMP_SIZE = 2;
    protected readonly int DOUBLE_JUMP_SIZE = 2;
    protected readonly int FEVER_START_SIZE = 2;
    protected readonly int FEVER_HIT_SIZE = 10;
    protected readonly int TELEPORT_SIZE = 2;
    protected readonly int OBSTACLE_HIT_SIZE = 2;
    protected readonly int BREAKABLE_HIT_SIZE = 3;
    protected readonly int STAGE_CLEAR_SIZE = 1;
    protected readonly int STAGE_FAIL_OIL_EMPTY_SIZE = 1;
    protected readonly int STAGE_FAIL_FALL_SIZE = 1;
    protected readonly int STAGE_FAIL_CRASH_SIZE = 2;
    protected readonly int CHECK_POINT_SIZE = 2;
    protected readonly int SIGN_BEST_SIZE = 10;
    protected readonly int SIGN_NORMAL_SIZE = 10;
    protected readonly int SIGN_BAD_SIZE = 3;
    protected readonly int SIGN_JUMP_SIZE = 3;
    protected readonly int GETTING_BIG_COIN_SIZE = 5;
    protected readonly int GETTING_COIN_SIZE = 10;
    protected readonly int GETTING_SCORE_ITEM_SIZE = 10;
    protected readonly int GETTING_BIG_SCORE_ITEM_SIZE = 5;
    protected readonly int GETTING_FIELD_ITEM_SIZE = 3;
    protected readonly int OUT_OF_GAS_SIZE = 2;
    protected readonly int GETTING_MISSION_ITEM_SIZE = 2;
    protected readonly int CHECK_POINT_APPER_SIZE = 2;
    protected readonly int SCENE_PORTAL_SIZE = 2;
    protected readonly int FOOT_STEP_SIZE = 5;
    protected readonly int FOOT_STEP_DESERT_SIZE = 5;
    protected readonly int FOOT_STEP_GRAVEL_SIZE = 5;
    protected readonly int FOOT_STEP_SNOW_SIZE = 5;
    protected readonly int FOOT_STEP_WATER_SIZE = 5;
    protected readonly int PAUSE_SIZE = 2;
    protected readonly int SIGN_RESULT_SIZE = 15;
    protected readonly int SIGN_RESULT_FANFARE_SIZE = 1;

    public virtual GameObject GetSoundPrefab(SoundType _soundType)
    {
        int soundType = (int)_soundType;

        // An unregistered type returns null rather than throwing.
        if (soundPrefabList.ContainsKey(soundType) == false)
        {
            return null;
        }

        return Pick(soundPrefabList[soundType]);
    }



    protected GameObject[] InitPool(GameObject[] _soundPrefabs)
    {
        return InitPool(_soundPrefabs, 1);
    }



    protected GameObject[] InitPool(GameObject[] _soundPrefabs, int _poolSize)
    {
        for (int i = 0; i < _soundPrefabs.Length; i++)
        {
            // Each prefab gets its own pool of the same size, and the same array is returned so it
            // can go straight into AddSound.
            _soundPrefabs[i].CreatePool_Sound(_poolSize);
        }

        return _soundPrefabs;
    }

    protected void AddSound(SoundType _soundType, GameObject[] _sounds)
    {
        // Dictionary.Add throws if the type is already registered.
        soundPrefabList.Add((int)_soundType, _sounds);
    }

    void Awake()
    {
        // Reseeds the global UnityEngine.Random, which also affects its other users such as
        // Chance01; the long tick count is cut down to an int.
        UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);
        InitAllPool();
    }

    protected abstract void InitAllPool();

    GameObject Pick(GameObject[] _soundList)
    {
        if (_soundList.Length == 0)
        {
            return null;
        }

        // Range's upper bound is exclusive for ints, so every index from 0 to Length - 1 can come
        // up.
        int index = UnityEngine.Random.Range(0, _soundList.Length);

        return _soundList[index];
    }

}
