/*
 * Plays a list of background music sources in sequence: Play starts the first, and Update polls
 * the current one through a swappable delegate. Once a non-looping source passes endRate of its
 * clip, the next starts; after the last, the delegate becomes a no-op.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelBgmPlayer : MonoBehaviour
{
	[SerializeField]
	List<AudioSource> bgmList;
	[SerializeField]
	float endRate = 0.8f;

	float volumeSource;
	int curBgmIndex;

	System.Action bgmEndChecker = () => { };

	public void Play()
	{
        curBgmIndex = 0;
        PlayBgm();
		bgmEndChecker = CheckBgmEnd;
	}

    void Update()
    {
        bgmEndChecker();
    }

    void PlayBgm()
    {
        volumeSource = bgmList[curBgmIndex].volume;
        bgmList[curBgmIndex].Play();
        bgmList[curBgmIndex].volume = GetVolume();
    }

    void CheckBgmEnd()
    {
        if (bgmList[curBgmIndex].loop) return;
        // With endRate 0.8 and a 100-second clip, the next track starts at 80 seconds, before the
        // clip ends.
        float time = bgmList[curBgmIndex].clip.length * endRate;
        if (time <= bgmList[curBgmIndex].time)
        {
            ++curBgmIndex;
            if (curBgmIndex < bgmList.Count)
            {
                PlayBgm();
            }
            else
            {
                // bgm 체크 종료
                bgmEndChecker = () => { };
            }
        }
    }

	float GetVolume()
	{
        return volumeSource * UserStorage.Setting.bgmVolume;
	}
}
