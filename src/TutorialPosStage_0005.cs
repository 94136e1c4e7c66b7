/*
 * Tracks two markers: index 0 on nav_home through the UI camera and index 1 on the GachaBtn-tagged
 * object through the game camera.
 */
using UnityEngine;

/// <summary>
/// TutorialStage0005用目標座標更新
/// </summary>
public class TutorialPosStage_0005 : TutorialPosBase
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

		// The button is looked up before the cameras but added second, so it becomes index 1.
		var _destGachaBtn = _gachaBtn;
		destList.Add( _destGachaBtn.transform );
		paddingList.Add( Vector3.zero );
	}

	// ここで実際に補正をかける
	protected override void SetAllPos()
	{
		SetPos( this._uiCam, 0 );
		SetPos( this._gameCam, 1 );
	}
}
