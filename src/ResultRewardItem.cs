/*
 * Animates one reward slot, which starts in the Off state. PlayAct fires its particle effects and
 * sound, then, after 30% of the longest effect duration, switches to the On state showing the
 * amount and reports completion. SkipAct cancels those pending steps and lands directly on the On
 * state.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class ResultRewardItem : MonoBehaviour
{
	#region Inspector
	[SerializeField] List<GameObject>      stateList;
	[SerializeField] UISprite              icon;
	[SerializeField] UILabel               lblAmount;
	[SerializeField] List<ParticleSystem> effects;
	[SerializeField] AudioSource          sound;
	#endregion


	#region Enumeration
	/// <summary>
	/// The values index stateList, so its first entry must be the On object and its second the Off
	/// object.
	/// </summary>
	private enum State
	{
		On,
		Off,
	}
	#endregion


	#region Field
	Coroutine coroutineDelayOn;
	Coroutine coroutineEnd;

	int       amount;
	float     maxDuration;
	#endregion


	#region Public
	public void Init(DReward _reward)
	{
		SetIcon(_reward.icon);
		SetAmount(_reward.amount);
	}


	/// <summary>
	/// Changes the stored amount without redrawing: Init with 100 then AddAmount(50) keeps showing
	/// 100 until PlayAct or SkipAct shows 150.
	/// </summary>
	public void AddAmount(int _amount)
	{
		amount += _amount;
	}


	public void PlayAct(System.Action _onEnd)
	{
		PlayEffect();
		PlaySound();

		// 기본 상태에서 숫자 출력 상태로 바뀌기
		coroutineDelayOn = StartCoroutine(DoAfterDelay(GetEffectDuration() * 0.3f,
			()=>
			{
				SetAmount(amount);
				SetState(State.On);
			}));

		// Uses the same delay as the state switch, so completion is reported as the amount
		// appears; with a 2s longest effect, both run at 0.6s.
		coroutineEnd = StartCoroutine(DoAfterDelay(GetEffectDuration() * 0.3f,
			() =>
			{
				_onEnd();
			}));
	}


	public void SkipAct(System.Action _onEnd)
	{
		if(coroutineDelayOn != null)
			StopCoroutine(coroutineDelayOn);

		if (coroutineEnd != null)
			StopCoroutine(coroutineEnd);

		// A sound still playing from PlayAct is left alone rather than restarted.
		if (!sound.isPlaying)
		{
			PlaySound();
		}

		StopEffect();

		SetAmount(amount);
		SetState(State.On);

		_onEnd();
	}
	#endregion


	#region UnityCallback
	void Awake()
	{
		StopEffect();

		InitMaxDuration();

		// Default State
		SetState(State.Off);
	}
	#endregion


	#region PrivateMethod
	void PlayEffect()
	{
		for (int ii = 0; ii < effects.Count; ++ii)
		{
			effects[ii].gameObject.SetActive(true);
			effects[ii].time = 0f;
			effects[ii].Play();
		}
	}


	void StopEffect()
	{
		for (int ii = 0; ii < effects.Count; ++ii)
		{
			effects[ii].gameObject.SetActive(false);
			effects[ii].Stop();
		}
	}


	void PlaySound()
	{
		sound.Stop();
		sound.time = 0f;
		sound.Play();
	}


	float GetEffectDuration()
	{
		return maxDuration;
	}


	void InitMaxDuration()
	{
		// Seeded from the first effect, so the list needs at least one entry.
		maxDuration = effects[0].main.duration;
		for (int ii = 0; ii < effects.Count; ++ii)
		{
			if (maxDuration < effects[ii].main.duration)
				maxDuration = effects[ii].main.duration;
		}
	}


	void SetState(State _state)
	{
		for (int ii = 0; ii < stateList.Count; ++ii)
		{
			stateList[ii].SetActive(false);
		}

		stateList[(int)_state].SetActive(true);
	}


	void SetIcon(string _spriteName)
	{
		icon.spriteName = _spriteName;
	}


	void SetAmount(int _amount)
	{
		amount = _amount;

		// N0 gives grouped digits without decimals, e.g. 1234 as 1,234 in an English culture.
		lblAmount.text = amount.ToString("N0");
	}


	IEnumerator DoAfterDelay(float _delay, System.Action _do)
	{
		yield return new WaitForSeconds(_delay);

		_do();
	}
	#endregion
}
