/*
 * Tracks three markers that all follow the object tagged StageWorldBtn through the game camera,
 * each with zero padding.
 */
using UnityEngine;

/// <summary>
/// TutorialStage0006用目標座標更新
/// </summary>
public class TutorialPosStage_0006 : TutorialPosBase
{
    private Camera _gameCam;

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Init()
	{
		// カメラを参照して保持
		this._gameCam = GetGameCamera();

		// ここだけ共通部分あるから値持っておく
		var _stageWorldBtn = GameObject.FindGameObjectWithTag( "StageWorldBtn" );

		// 参照先となるターゲットの登録
		var _destArecelona = _stageWorldBtn;
		// The tag is searched once, and the same transform fills indices 0, 1 and 2, so the three
		// markers share one screen position.
		destList.Add( _destArecelona.transform );
		paddingList.Add( Vector3.zero );

		var _destLosAngeles = _stageWorldBtn;
		destList.Add( _destLosAngeles.transform );
		paddingList.Add( Vector3.zero );

		var _destNetherlands = _stageWorldBtn;
		destList.Add( _destNetherlands.transform );
		paddingList.Add( Vector3.zero );
	}

	// ここで実際に補正をかける
	protected override void SetAllPos()
	{
		SetPos( this._gameCam, 0 );
		SetPos( this._gameCam, 1 );
		SetPos( this._gameCam, 2 );
	}
}
