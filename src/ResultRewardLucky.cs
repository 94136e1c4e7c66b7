/*
 * Animates an optional extra reward; with no reward, play and skip both just end. Playing waits
 * 0.2s, plays the sound and a scale tween, then starts the particles and reports completion when
 * the tween finishes. Skipping cancels the wait, plays the sound and particles, and snaps to full
 * scale.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class ResultRewardLucky : MonoBehaviour
{
	#region Inspector
	[SerializeField] UILabel lblAmount;
	[SerializeField] UISprite icon;
	[SerializeField] TweenScale tween;
	[SerializeField] AudioSource sfxLucky;
	[SerializeField] List<ParticleSystem> effects;
	#endregion


	#region Field
	DReward luckyReward;
	Coroutine coroutineDelay;
	#endregion


	#region Public
	public void Init(DReward _luckyReward)
	{
		luckyReward = _luckyReward;

		// A null reward still resets sound, effects and scale below, so a reused panel starts
		// hidden.
		if (luckyReward != null)
		{
			SetIcon(luckyReward.icon);
			SetAmount(luckyReward.amount);
		}

		InitSound();
		InitEffect();

		tween.enabled = false;
		tween.transform.localScale = tween.from;
	}


	public void PlayAct(System.Action _onEnd)
	{
		if (luckyReward == null)
		{
			_onEnd();
			return;
		}

		coroutineDelay = StartCoroutine(DoAfterDelay(0.2f, 
			() => 
			{
				PlaySound();

				// Set replaces the tween's previous finish handler instead of stacking another.
				EventDelegate.Set(tween.onFinished,
					() => 
					{
						PlayEffect();
						_onEnd();
					});

				tween.ResetToBeginning();
				tween.PlayForward();
			}));		
	}


	public void SkipAct(System.Action _onEnd)
	{
		if (luckyReward == null)
		{
			_onEnd();
			return;
		}

		if (coroutineDelay != null)
		{
			StopCoroutine(coroutineDelay);
		}


		PlaySound();
		PlayEffect();

		tween.enabled = false;
		tween.transform.localScale = tween.to;

		_onEnd();
	}
	#endregion


	#region PrivateMethod
	void InitSound()
	{
		sfxLucky.gameObject.SetActive(false);
	}

	void PlaySound()
	{
		// The object's active flag records that the sound has played; InitSound clears it. A skip
		// after play therefore does not restart the sound.
		if (!sfxLucky.gameObject.activeSelf)
		{
			sfxLucky.gameObject.SetActive(true);
			sfxLucky.Play();
		}
	}

	void InitEffect()
	{
		for (int ii = 0; ii < effects.Count; ++ii)
		{
			effects[ii].gameObject.SetActive(false);
		}
	}

	void PlayEffect()
	{
		for (int ii = 0; ii < effects.Count; ++ii)
		{
			// Same guard as the sound: effects already started are not restarted.
			if (!effects[ii].gameObject.activeSelf)
			{
				effects[ii].gameObject.SetActive(true);
				effects[ii].Play();
			}
		}
	}

	IEnumerator DoAfterDelay(float _delay, System.Action _do)
	{
		yield return new WaitForSeconds(_delay);

		_do();
	}

	void SetIcon(string _iconName)
	{
		icon.spriteName = _iconName;
	}

	void SetAmount(int _amount)
	{
		lblAmount.text = _amount.ToString("N0");
	}
	#endregion
}
