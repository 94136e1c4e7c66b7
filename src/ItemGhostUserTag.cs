/*
 * Keeps a ghost car's tag above that car. Init sets the widget's depth and stacks face, frame and
 * arrow at depth +1, +2 and +3 so they draw in that order. It also points the follow component at
 * the owner's transform. SetAlpha fades all three parts together.
 */
using UnityEngine;

/// <summary>
/// ゴーストタグのアイテムクラス
/// </summary>
public class ItemGhostUserTag : MonoBehaviour
{
	public UITexture sprFace;
	public UISprite sprFrame;
	public UISprite sprArrow;


	/// <summary>
	/// ゴーストタグの初期化
	/// </summary>
	public void Init (GameObject _owner, DUser _info, int _depth)
	{
		UIWidget thisWidget = GetComponent<UIWidget>();
		thisWidget.depth = _depth;
		sprFace.depth = _depth + 1;
		sprFrame.depth = _depth + 2;
		sprArrow.depth = _depth + 3;

		UIFollowTransform thisFollow = GetComponent<UIFollowTransform>();
		thisFollow.target = _owner.transform;
	}
	
	/// <summary>
	/// ゴーストタグのアルファ値を一括設定
	/// </summary>
	public void SetAlpha (float _a)
	{
		sprArrow.alpha = sprFrame.alpha = sprFace.alpha = _a;
	}
}
