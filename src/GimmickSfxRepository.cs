/*
 * Singleton lookup from sound type to effect prefab, where GetSoundPrefab returns null for any
 * type without an entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class GimmickSfxRepository : SingletonMB2<GimmickSfxRepository> {
	private Dictionary<SoundType, GameObject> sfxPrefabs = new Dictionary<SoundType, GameObject>();

	public void AddSfx(List<SoundType> _soundTypeList) {
		for (int i = 0; i < _soundTypeList.Count; ++i) {
			if (SoundType.None == _soundTypeList[i]) {
				continue;
			}
			if (sfxPrefabs.ContainsKey(_soundTypeList[i])) {
				continue;
			}
		}
	}

	public GameObject GetSoundPrefab(SoundType _soundType) {
		// Checking the key first avoids the KeyNotFoundException that the dictionary indexer would
		// raise.
		if (false == sfxPrefabs.ContainsKey(_soundType)) {
			return null;
		}
		return sfxPrefabs[_soundType];
	}
}
