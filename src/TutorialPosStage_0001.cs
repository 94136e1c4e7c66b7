/*
 * Keeps one tutorial marker, index 0, on the second stage map holder, projected through the main
 * game camera.
 */
using UnityEngine;

/// <summary>
/// TutorialStage0001用目標座標更新
/// </summary>
public class TutorialPosStage_0001 : TutorialPosBase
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
		// Index 1 requires the holder list to have at least two entries.
		var _destArecelona = mapHolderList[1];
		destList.Add( _destArecelona );
		paddingList.Add( Vector3.zero );
	}

	// ここで実際に補正をかける
	protected override void SetAllPos()
	{
        SetPos( this._gameCam, 0 );
	}
}
