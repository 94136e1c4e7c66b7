/*
 * Plays one clip from an inspector-assigned list through the required AudioSource; PlaySound uses
 * the first clip.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class AniSoundEventListener : MonoBehaviour {
	[SerializeField] private List<AudioClip> soundList;

	private AudioSource audioSource;

	void Awake() {
		if (0 == soundList.Count) {
			Debug.LogError("There is no sound");
		}
		audioSource = gameObject.GetComponent<AudioSource>();
	}

	void PlaySound() {
		PlaySoundAt(0);
	}
	void PlaySoundAt(int _index) {
		// The index must lie inside soundList, and an empty list is only logged in Awake.
		audioSource.clip = soundList[_index];
		audioSource.Play();
	}
}
