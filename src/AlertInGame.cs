/*
 * Moves and shrinks an in-game alert into one of several stacked slots. SetPos picks the slot:
 * slot 1 snaps straight to y 210, while slots 2 and 3 record the current y and scale and the
 * offset to y 420 or 605. Update then eases toward that slot over 0.25 s on a sine-out curve. Once
 * 5 s have passed since updates began, Update stops moving the alert altogether.
 */
using UnityEngine;

/// <summary>
/// ゲーム内アラート表示クラス
/// </summary>
public class AlertInGame : MonoBehaviour
{
	private float timeDestroy = 0F;
	private float timeTween = 0F;
	private float tweenY = 0F;
	private float tweenScale = 0F;
	private float tweenOrigY = 0F;
	private float tweenOrigScale = 0F;
	
	/// <summary>
	/// アラートのポジションを設定する処理
	/// </summary>
	/// <param name="_pos">アラートのポジション種別</param>
	public void SetPos (int _pos)
	{
		timeTween = 0F;
		if (_pos == 1) {
			// 中央
			transform.SetLocalPositionY(210F);
		} else if (_pos == 2) {
			// 上から1個目
			tweenOrigY = transform.localPosition.y;
			tweenOrigScale = transform.localScale.y;
			// tweenY is an offset, not a target, and Update only animates while it is positive, so
			// an alert already at or above 420 does not move; for example, a start y of 210 gives
			// an offset of 210.
			tweenY = 420F - tweenOrigY;
			// Scale is computed as origScale minus tweenScale times the eased value, so at the end
			// it is always 0.6 here, and 0.2 for slot 3, whatever the starting scale.
			tweenScale = tweenOrigScale - 0.6F;
		} else if (_pos == 3) {
			// 上から2個目
			tweenOrigY = transform.localPosition.y;
			tweenOrigScale = transform.localScale.y;
			tweenY = 605F - tweenOrigY;
			tweenScale = tweenOrigScale - 0.2F;
		}
	}
	
	/// <summary>
	/// 毎フレーム更新
	/// </summary>
	private void Update ()
	{
		timeDestroy += Time.deltaTime;
		// timeDestroy is never reset, not even by SetPos, so a SetPos call after 5 s has no
		// visible effect.
		if (timeDestroy >= 5.0F) {
			return;
		}

		if (tweenY > 0F) {
			timeTween += Time.deltaTime;
			// Zeroing tweenY ends the tween and leaves the last eased frame as it is; nothing
			// snaps the alert to the exact slot position.
			if (timeTween >= 0.25F) {
				tweenY = 0F;
				tweenScale = 0F;
			} else {
				float val = EasingUtil.SineOut(timeTween, 0.0F, 1.0F, 0.25F);
				transform.SetLocalPositionY(tweenOrigY + (tweenY * val));
				transform.localScale = Vector3.one * (tweenOrigScale - (tweenScale * val));
			}
		}
	}
}
