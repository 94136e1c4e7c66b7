/*
 * Tracks three markers. Index 0 follows the nav_home object through the UI camera, and indices 1
 * and 2 both follow the object tagged GachaBtn through the game camera.
 */
using UnityEngine;

/// <summary>
/// TutorialStageGacha0001用目標座標更新
/// </summary>
public class TutorialPosStage_0002 : TutorialPosBase
{
    private Camera _gameCam;
	private Camera _uiCam;

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Init()
	{
		// GACHAボタン参照がアレだから
		var _gachaBtn = GameObject.FindGameObjectWithTag( "GachaBtn" );

		// カメラを参照して保持
		this._gameCam = GetGameCamera();
		this._uiCam = GetUICamera();

		// 参照先となるターゲットの登録
		var _destNav = GameObject.FindGameObjectWithTag( "nav_home" );
		destList.Add( _destNav.transform );
		paddingList.Add( Vector3.zero );

		// Entries 1 and 2 point at the same button, so with the zero padding used here both
		// markers land on one spot.
		var _destBaseCapsule = _gachaBtn;
		destList.Add( _destBaseCapsule.transform );
		paddingList.Add( Vector3.zero );

		var _destPresentCapsule = _gachaBtn;
		destList.Add( _destPresentCapsule.transform );
		paddingList.Add( Vector3.zero );
	}

	// ここで実際に補正をかける
	protected override void SetAllPos()
	{
		SetPos( this._uiCam, 0 );
		SetPos( this._gameCam, 1 );
		SetPos( this._gameCam, 2 );
	}
}
