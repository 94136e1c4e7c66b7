/*
 * Stops the sound manager's current playback, then hands it the result BGM source, followed by the
 * loop source when one is assigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameResultBgmPlayer : MonoBehaviour {
	[SerializeField] private AudioSource bgm;
	[SerializeField] private AudioSource bgmLoop;

	public void Play() {
		SingletonMB<SoundManager>.instance.StopAs();
		List<AudioSource> list = new List<AudioSource>();
		list.Add(bgm);
		if (null != bgmLoop) {
			list.Add(bgmLoop);
		}
		SingletonMB<SoundManager>.instance.PlayBgm(list);
	}
}
