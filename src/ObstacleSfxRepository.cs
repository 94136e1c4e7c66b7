/*
 * Collects the obstacle sound types a stage needs, counting how often each is requested, then
 * loads one prefab per type and creates a sound pool for it sized to that count plus a fixed
 * margin. AddSfx must run for every request before Init, since Init reads the counts and type list
 * built there; GetSoundPrefab returns only prefabs Init has stored. Boss sounds load from asset
 * bundles named by the current chapter's bundle id, other obstacle sounds from fixed resource
 * paths.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObstacleSfxRepository : SingletonMB2<ObstacleSfxRepository>
{
	/// <summary>
	/// Added to each type's request count to get its pool size: a type requested 4 times gets a
	/// pool of 7.
	/// </summary>
	readonly int EXTRA = 3;

	Dictionary<int, GameObject> sfxPrefabs = new Dictionary<int, GameObject> ();
	Dictionary<int, int> sfxPrefabCounts = new Dictionary<int, int> ();
	/// <summary>
	/// Keeps the order in which new types were first seen, since Init walks this list rather than
	/// the dictionary.
	/// </summary>
	List<SoundType> sfxTypes = new List<SoundType> ();
	/// <summary>
	/// Cached chapter and its bundle id, so the stage table is read only when G.chapterId differs
	/// from the last chapter seen; -1 forces a lookup on first use.
	/// </summary>
	int chapterId = -1;
	int chapterBundleId = -1;

	public ObstacleSfxRepository() { }

	public void Init()
	{
		int soundType = 0;
		int poolSize = 0;

		for (int i = 0; i < sfxTypes.Count; i++ ) {
			soundType = (int)sfxTypes [i];
			poolSize = sfxPrefabCounts [soundType] + EXTRA;
			// Dictionary.Add throws on a key already present, so a second Init on the same
			// instance fails at its first type; when CreatePrefab returns null, that null is
			// stored and GetSoundPrefab returns null for the type.
			sfxPrefabs.Add (soundType, CreatePrefab (sfxTypes [i], poolSize));
		}
	}

	public void AddSfx( List<SoundType> _soundTypeList)
	{
		for (int i = 0; i < _soundTypeList.Count; i++ ) {
			// None entries are skipped, so they never get a count or a pool.
			if (_soundTypeList [i] == SoundType.None)
				continue;

			int soundType = (int)_soundTypeList [i];

			if (!sfxPrefabCounts.ContainsKey (soundType)) {
				sfxPrefabCounts.Add (soundType, 0);
				sfxTypes.Add (_soundTypeList [i]);
			}
				
			sfxPrefabCounts [soundType]++;
		}
	}
                
	public GameObject GetSoundPrefab( SoundType _soundType )
	{
		if (!sfxPrefabs.ContainsKey ((int)_soundType))
			return null;

		return sfxPrefabs[(int)_soundType];
	}
        
	GameObject CreatePrefab( SoundType _soundType, int _poolSize )
	{
		string path = string.Empty;
		GameObject prefab = null;

        if (chapterId != G.chapterId)
        {
            chapterId = G.chapterId;
            chapterBundleId = Singleton<TableStage>.instance.GetChapterInfo(chapterId).bundle;
        }

		switch (_soundType) {
		// Boss clips are per chapter: with bundle id 3 the Idle case builds
		// PO_Audio_SFX_Boss_Idle_C03, the {1:00} format padding the id to two digits.
		case SoundType.BossIdle:            path = string.Format("PO_Audio_SFX_Boss_{0}_C{1:00}", "Idle", chapterBundleId); break;
		case SoundType.BossAttackReady:     path = string.Format("PO_Audio_SFX_Boss_{0}_C{1:00}", "Ready", chapterBundleId); break;
		case SoundType.BossAttack:          path = string.Format("PO_Audio_SFX_Boss_{0}_C{1:00}", "Action", chapterBundleId); break;
		}

		if( !string.IsNullOrEmpty( path ) ) {
			string bundleName = AssetBundleSettings.instance.GetBundleName (path);
			prefab = ResourceAssetService.Load<GameObject> (path, bundleName);
		} else {
			// Non-boss types map to fixed resource paths; a type missing from that switch gets an
			// empty path.
			path = FindPrefabPath(_soundType);
			prefab = ResourceAssetService.Load<GameObject>(path);
		}

		if (prefab != null) {
			prefab.CreatePool_Sound (_poolSize);
		}

        return prefab;
	}

	string FindPrefabPath(SoundType _soundType)
	{
		switch (_soundType) {
		case SoundType.ObstaclePress_Default:       return "Sound/SFX/Base/SFX_NpcFollow_Default"; 
		case SoundType.ObstaclePress_Car:           return "Sound/SFX/Base/SFX_NpcPressCar_Default";
		case SoundType.ObstacleSpikePoleMoving:     return "Sound/SFX/Obstacle/SFX_ObstacleSpikePoleMoving";
		case SoundType.ObstacleCannon:              return "Sound/SFX/Obstacle/SFX_ObstacleCannon";
		case SoundType.ObstaclePressS:              return "Sound/SFX/Obstacle/SFX_ObstaclePressS";
		case SoundType.ObstaclePressL:              return "Sound/SFX/Obstacle/SFX_ObstaclePressL";
		case SoundType.ObstacleSpikePollRoll:       return "Sound/SFX/Obstacle/SFX_ObstacleSpikePollRoll";
		case SoundType.ObstacleSnowBroken:          return "Sound/SFX/Obstacle/SFX_ObstacleSnowBroken";
		case SoundType.ObstacleGearOpen:            return "Sound/SFX/Obstacle/SFX_ObstacleGearOpen";
		case SoundType.ObstacleFireBall:            return "Sound/SFX/Obstacle/SFX_ObstacleFireBall";
		case SoundType.ObstacleSwingS:              return "Sound/SFX/Obstacle/SFX_ObstacleSwingS";
		case SoundType.ObstacleSwingL:              return "Sound/SFX/Obstacle/SFX_ObstacleSwingL";
		case SoundType.ObstacleCubeMove:            return "Sound/SFX/Obstacle/SFX_ObstacleCubeMove";
		case SoundType.ObstacleWaterUp:             return "Sound/SFX/Obstacle/SFX_ObstacleWaterUp";
		case SoundType.ObstacleLighting:            return "Sound/SFX/Obstacle/SFX_ObstacleLightning";
		}

		return string.Empty;
	}


	int GetPoolSize(SoundType _soundType)
	{
		int poolSize = 0;

		switch (_soundType) {
		case SoundType.ObstacleWaterUp:     poolSize = 5;             break;
		default:                            poolSize = 1;             break;
		}

		return poolSize;
	}

}
