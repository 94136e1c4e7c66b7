/*
 * Keeps one tutorial marker, index 0, on the fourth stage map holder through the game camera.
 */
using UnityEngine;

/// <summary>
/// TutorialStage0008用目標座標更新
/// </summary>
public class TutorialPosStage_0008 : TutorialPosBase
{
    private Camera _gameCam;

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Init()
	{
		// カメラを参照して保持
		this._gameCam = GetGameCamera();

		// 参照先となるターゲットの登録
		var mapHolderList = MapHolderManagerBase<StageMapHolderManager>.GetHolderList();
		// Index 3 requires at least four holders in the list.
		var _destNetherlands = mapHolderList[3];
		destList.Add( _destNetherlands );
		paddingList.Add( Vector3.zero );
	}

	// ここで実際に補正をかける
	protected override void SetAllPos()
	{
    SetPos( this._gameCam, 0 );
	}
}
