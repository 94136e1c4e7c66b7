/*
 * Manages one player's tag on a horizontal rank gauge. Init stores the user and sets the panel
 * depth. It loads the car image as a default picture, then the user's picture, and shows the frame
 * only for the local player. SetRank sets a target x of (rank-1)*140 and a duration proportional
 * to the distance. Update eases the tag there with sine-in and shows the new rank number only on
 * arrival.
 */
using UnityEngine;
using UnityEngine.Assertions;

/// <summary>
/// ゴースト順位タグのアイテムクラス
/// </summary>
public class ItemGhostUserRankTag : MonoBehaviour
{
	[SerializeField]
	private ProfilePictureSetter pictureSetter = null;

	[SerializeField]
	private UITexture defaultPicture = null;

	public UISprite sprBgL;
	public UISprite sprBgR;
	public UISprite sprFrame;
	public UILabel lblRank;

	private DUser info;
	/// <summary>
	/// A rank of -1 means no rank has been set yet, and Update stays idle until SetRank is called.
	/// </summary>
	private int rank = -1;
	private float elapsed = 0.0F;
	private float duration = 0.0F;
	private float[] tweenParam = new float[2];
	private Transform trans;

	public ItemGhostUserRankTag ()
	{	}

	/// <summary>
	/// 順位タグの初期化
	/// </summary>
	public void Init (DUser _info, int _depth)
	{
		info = _info;
		trans = transform;

		UIPanel thisPanel = GetComponent<UIPanel>();
		thisPanel.depth = _depth;

		SetPicture ();

		NGUITools.SetActive(sprFrame.gameObject, info.uid == G.ME.uid);
		// The label reads "0" until the first SetRank completes.
		lblRank.text = "0";
	}
	
	/// <summary>
	/// 順位タグの位置をセット
	/// </summary>
	public void SetRank (int _rank)
	{
		// Repeating the same rank does not restart a running tween.
		if (_rank != rank) {
			rank = _rank;

			elapsed = 0F;
			float curValue = trans.localPosition.x;
			float endValue = (float)(rank - 1) * 140F;
			if (curValue == endValue) {
				duration = 0F;
				lblRank.text = rank.ToString();
			} else {
				// Moving from x 0 to rank 3 (x 280) takes 280 × 0.1 / 50 = 0.56 s.
				duration = Mathf.Abs(endValue - curValue) * 0.1F / 50.0F;
				tweenParam[0] = curValue;
				// tweenParam holds the start x and the total change that SineIn expects.
				tweenParam[1] = endValue - curValue;
			}
		}
	}

	/// <summary>
	/// 自分のフレーム表示切り替え
	/// </summary>
	/// <param name="_b"></param>
	public void ToggleFrame (bool _b)
	{
		NGUITools.SetActive(sprFrame.gameObject, _b);
	}

	/// <summary>
	/// 毎フレーム更新
	/// </summary>
	private void Update ()
	{
		if (rank == -1) {
			return;
		}
		if (duration == 0F) {
			return;
		}
		elapsed += Time.deltaTime;
		if (elapsed >= duration) {
			duration = 0F;
			lblRank.text = rank.ToString();
			// The final frame snaps exactly to the target, so easing error does not remain.
			trans.SetLocalPositionX((rank - 1) * 140);
		} else {
			trans.SetLocalPositionX(EasingUtil.SineIn(elapsed, tweenParam[0], tweenParam[1], duration));
		}
	}

	private void SetPicture ()
	{
		ResourceAssetService.SetTexture (defaultPicture,
		                                 PrefabUtil.GetCarImg (info.carMid),
		                                 "image/car");
		pictureSetter.Set (info);
	}
}
