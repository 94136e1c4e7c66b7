/*
 * Animates one reward icon in two legs: from where it sits to a first target, then a pause, then
 * on to a final target, with a scale tween on each leg. Init resets the icon, sets its sprite from
 * the reward type and starts the first leg. Each position tween's finish callback, wired once in
 * Awake, starts the next step. At the end, coin and cube rewards dispatch their add event with
 * perCount, and then onEnd runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ItemRewardAct : MonoBehaviour {

	[SerializeField]
	private UISprite icon;
	[SerializeField]
	private TweenPosition tweenPosToFirst;
	[SerializeField]
	private TweenPosition tweenPosToFinal;
	[SerializeField]
	private TweenScale tweenScaleToFirst;
	[SerializeField]
	private TweenScale tweenScaleToFinal;

	private Vector3 beginPos = Vector3.zero;
	private Transform iconHomeParent;
	private Vector3 iconHomeLocalPos = Vector3.zero;
	private bool iconHomeSaved = false;
	private Vector3 finalTargetPos = Vector3.zero;

	private TYPE_REWARD rewardType;
	private float finalDuration;
	private float finalStartDelay;
	private int perCount;

	private Action onEnd = () => {};	// Act가 끝났을 때

	public void Init(int _perCount, TYPE_REWARD _rewardType, Vector3 _firstTargetPos, float _firstDuration, Vector3 _finalTargetPos, float _finalDuration, float _finalStartDelay, Action _onEnd){
		// On the first Init, the icon's parent and local position are saved; on later calls they
		// are restored. The previous run left the icon parented under a tween object, and beginPos
		// must be read from the home spot.
		if (!this.iconHomeSaved) {
			this.iconHomeParent = icon.transform.parent;
			this.iconHomeLocalPos = icon.transform.localPosition;
			this.iconHomeSaved = true;
		} else {
			icon.transform.parent = this.iconHomeParent;
			icon.transform.localPosition = this.iconHomeLocalPos;
		}
		this.beginPos = icon.transform.position;
		this.perCount = _perCount;
		this.rewardType = _rewardType;
		this.onEnd = _onEnd;

		this.InitIcon();

		this.finalTargetPos = _finalTargetPos;
		this.finalDuration = _finalDuration;
		this.finalStartDelay = _finalStartDelay;
		this.TweenPosToFirstTarget (_firstTargetPos, _firstDuration);
	}

	void Awake(){
		this.InitTween ();
	}

	private void InitIcon(){
		this.icon.spriteName = this.GetIconSpriteName ();
	}

	/// <summary>
	/// Types without a case, such as car or pet, give an empty sprite name.
	/// </summary>
	private string GetIconSpriteName(){
		string iconName = string.Empty;

		switch (this.rewardType) {
			case TYPE_REWARD.coin:
				iconName = "Icon_Coin";
				break;
			case TYPE_REWARD.cube:
				iconName = "Icon_Gem";
				break;
			case TYPE_REWARD.bube:
				iconName = "Icon_BlackGem";
				break;
			case TYPE_REWARD.key1:
				iconName = "Icon_KeyAdventure";
				break;
			case TYPE_REWARD.key2:
				iconName = "Icon_KeyCrazy";
				break;
			case TYPE_REWARD.key3:
				iconName = "Icon_KeyRace";
				break;
			case TYPE_REWARD.revive:
				iconName = "Icon_Revive";
				break;
			case TYPE_REWARD.booster1:
				iconName = "Icon_Booster01";
				break;
			case TYPE_REWARD.booster2:
				iconName = "Icon_Booster02";
				break;
			case TYPE_REWARD.booster3:
				iconName = "Icon_Booster03";
				break;
		}

		return iconName;
	}

	private void InitTween(){
		// worldSpace makes from and to world positions, matching beginPos and the targets passed
		// to Init. The tweens stay disabled until PlayTweenPos or PlayTweenScale enables them.
		this.tweenPosToFirst.worldSpace = true;
		this.tweenPosToFirst.enabled = false;
		this.tweenPosToFirst.SetOnFinished (this.OnArriveAtFirstTarget);

		this.tweenPosToFinal.worldSpace = true;
		this.tweenPosToFinal.enabled = false;
		this.tweenPosToFinal.SetOnFinished (this.OnArriveAtFinalTarget);

		this.tweenScaleToFirst.enabled = false;

		this.tweenScaleToFinal.enabled = false;
	}

	/// <summary>
	/// Tween pos to first target.
	/// </summary>
	/// <param name="_targetPos">First target position.</param>
	/// <param name="_duration">First target arrive duration.</param>
	private void TweenPosToFirstTarget(Vector3 _targetPos, float _duration){
		// Attaching the icon at the tween object's origin with unit scale lets the tween's
		// movement and scale carry the icon.
		this.icon.transform.parent = this.tweenPosToFirst.transform;
		this.icon.transform.localPosition = Vector3.zero;
		this.icon.transform.localScale = Vector3.one;

		this.PlayTweenPos (this.tweenPosToFirst, this.beginPos, _targetPos, _duration);
		this.PlayTweenScale (this.tweenScaleToFirst, _duration);
	}

	/// <summary>
	/// Tween pos to final target.
	/// </summary>
	/// <param name="_targetPos">Final target position.</param>
	/// <param name="_duration">Final target arrive duration.</param>
	private void TweenPosToFinalTarget(Vector3 _targetPos, float _duration){
		this.icon.transform.parent = this.tweenPosToFinal.transform;
		this.icon.transform.localPosition = Vector3.zero;
		this.icon.transform.localScale = Vector3.one;

		// The final leg starts from the first tween object's world position, which is where the
		// icon arrived.
		this.PlayTweenPos (this.tweenPosToFinal, this.tweenPosToFirst.transform.position, _targetPos, _duration);
		this.PlayTweenScale (this.tweenScaleToFinal, _duration);
	}

	private void PlayTweenPos(TweenPosition _tweenPos, Vector3 _from, Vector3 _to, float _duration){
		_tweenPos.enabled = true;
		// ResetToBeginning runs before from and to are set, and PlayForward runs last, so each
		// play starts fresh with the new values.
		_tweenPos.ResetToBeginning();
		_tweenPos.from = _from;
		_tweenPos.to = _to;
		_tweenPos.duration = _duration;
		_tweenPos.PlayForward ();
	}

	private void PlayTweenScale(TweenScale _tweenScale, float _duration){
		_tweenScale.enabled = true;
		_tweenScale.ResetToBeginning ();
		_tweenScale.duration = _duration;
		_tweenScale.PlayForward ();
	}

	private void OnArriveAtFirstTarget (){
		// Disabling the finished tweens keeps them idle during the finalStartDelay wait.
		this.tweenPosToFirst.enabled = false;
		this.tweenScaleToFirst.enabled = false;

		this.StartCoroutine (this.DoAfterDelay (() => {
			this.TweenPosToFinalTarget(this.finalTargetPos, this.finalDuration);
		}, this.finalStartDelay));
	}

	private void OnArriveAtFinalTarget (){
		this.tweenPosToFinal.enabled = false;
		this.tweenScaleToFinal.enabled = false;

		if(this.rewardType == TYPE_REWARD.coin){
			G.DispatchEvent (EventCreator.AddCoin(this.perCount));
		} else if(this.rewardType == TYPE_REWARD.cube){
			G.DispatchEvent (EventCreator.AddCube(this.perCount));
		}

		this.onEnd ();
	}

	private IEnumerator DoAfterDelay(Action _do, float _delay){
		yield return new WaitForSeconds (_delay);
		_do ();
	}
}
