/*
 * Fades every UIRect under an object in or out together. Init adds the component to the target,
 * and Awake records each child rect with its starting alpha. Show and Hide stop any running fade,
 * then start a linear iTween value from 0 to 1 or from 1 to 0. On each update, OnUpdateTween
 * scales each rect's recorded alpha by that value.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UIの表示・非表示をフェードで切り替えるクラス
/// </summary>
public class UIHider : MonoBehaviour
{
	private List<UIRect> hideTargetList;
	/// <summary>
	/// Alphas are captured once in Awake, so Show restores those values rather than later changes,
	/// and rects added after Awake are never faded.
	/// </summary>
	private Dictionary<UIRect, float> orginAlphaValues = new Dictionary<UIRect, float>();

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_target">ターゲットオブジェクト</param>
	public static UIHider Init (Transform _target)
	{
		// AddComponent runs Awake at once on an active object, so the children are gathered at
		// this moment.
		return _target.gameObject.AddComponent<UIHider> ();
	}

	/// <summary>
	///  ターゲットを表示させます
	/// </summary>
	/// <param name="_duration">Duration.</param>
	public void Show (float _duration)
	{
		Stop ();
		// Show always starts from 0, so a partly visible UI blinks out before fading back in.
		iTween.ValueTo (
			gameObject,
			iTween.Hash (
				"name", "Tween_Show",
				"from", 0,
				"to", 1,
				"time", _duration,
				"easetype", "linear",
				"onupdate", "OnUpdateTween",
				"onupdatetarget", gameObject
			)
		);
	}
	
	/// <summary>
	/// ターゲットを非表示にします
	/// </summary>
	/// <param name="_duration">Duration.</param>
	public void Hide (float _duration)
	{
		// Hide does nothing when already hidden, so it does not restart a finished fade.
		if (IsHide ()) {
			return;
		}
		Stop ();
		iTween.ValueTo (
			gameObject,
			iTween.Hash (
				"name", "Tween_Hide",
				"from", 1,
				"to", 0,
				"time", _duration,
				"easetype", "linear",
				"onupdate", "OnUpdateTween",
				"onupdatetarget", gameObject
			)
		);
	}

	/// <summary>
	/// 起動直後に実行
	/// </summary>
	private void Awake ()
	{
		hideTargetList = new List<UIRect> (GetComponentsInChildren<UIRect> ());

		for (int i = 0; i < hideTargetList.Count; i++) {
			orginAlphaValues.Add (hideTargetList [i], hideTargetList[i].alpha);
		}
	}

	/// <summary>
	/// クラス破棄時実行
	/// </summary>
	private void OnDestroy ()
	{
		// Stopping on destroy keeps iTween from sending more updates to this object.
		Stop ();
	}
	
	/// <summary>
	/// 現在非表示かどうか
	/// </summary>
	private bool IsHide ()
	{
		// Only the first rect is checked; an empty list always counts as not hidden.
		return 0 < hideTargetList.Count && 0F == hideTargetList [0].alpha;
	}

	/// <summary>
	/// 実行中のTweenを強制停止
	/// </summary>
	private void Stop ()
	{
		iTween.StopByName (gameObject, "Tween_Show");
		iTween.StopByName (gameObject, "Tween_Hide");
	}
	
	private void OnUpdateTween (float _curValue)
	{
		for (int i = 0; i < hideTargetList.Count; i++) {
			// A recorded alpha of 0.8 at tween value 0.5 gives 0.4.
			float curAlpha = orginAlphaValues [hideTargetList [i]] * _curValue;
			hideTargetList [i].alpha = curAlpha;
		}
	}
}
