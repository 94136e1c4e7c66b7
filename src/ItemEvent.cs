/*
 * Shows one event step. Init fills the day labels, the condition text and the reward widget from a
 * DEvent. UpdateStamp shows the stamp and matching background by earned state, and with a positive
 * duration it also plays a drop-in scale animation and a delayed stamp sound.
 */
using System;
using UnityEngine;

using DG.Tweening;

public class ItemEvent : MonoBehaviour
{
	public WidReward widReward;
	public UILabel[] lblDay;
	public UISprite sprStamp;
	public UISprite[] sprBg;
	public UILabel lblAmount;
	public UILabel lblCond;
	public AudioSource sfxStamp;
	[NonSerialized]
	public DEvent info;
	protected Sequence tween;

	public void Init(int _id, DEvent _info, string _condLabel)
	{
		this.info = _info;
		string text = _id.ToString();
		// Both day labels get the same 1-based step number.
		this.lblDay[0].text = (this.lblDay[1].text = text);
		this.lblCond.text = _condLabel + " ×" + _info.cond;
		this.widReward.Init(this.info);
	}

	public void UpdateStamp(float _duration)
	{
		NGUITools.SetActive(this.sprStamp.gameObject, this.info.earned);
		NGUITools.SetActive(this.sprBg[0].gameObject, this.info.earned);
		NGUITools.SetActive(this.sprBg[1].gameObject, !this.info.earned);
		if (_duration > 0f)
		{
			var transform = this.sprStamp.transform;
			// Scales from 4x down to 0.93x over _duration. The sound fires at 80% of it, e.g. 0.28
			// s of 0.35 s.
			transform.localScale = new Vector3(4f, 4f, 4f);
			this.tween = DOTween.Sequence();
			this.tween.SetLoops(1, LoopType.Yoyo);
			this.tween.Insert(0f, transform.DOScale(new Vector3(0.93f, 0.93f, 0.93f), _duration).SetEase(Ease.OutSine));
			this.tween.Play<Sequence>();
			// Invoke finds the method by its name string, so it must match PlayStampSound.
			base.Invoke("PlayStampSound", _duration * 0.8f);
		}
	}

	private void PlayStampSound()
	{
		this.sfxStamp.Play();
	}
}
