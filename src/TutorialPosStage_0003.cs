/*
 * Tracks three markers. Index 0 sits on nav_race through the UI camera, and indices 1 and 2 sit on
 * the RaceBtn-tagged object through the game camera.
 */
using UnityEngine;

/// <summary>
/// TutorialStage0003用目標座標更新
/// </summary>
public class TutorialPosStage_0003 : TutorialPosBase
{
    private Camera _gameCam;
	private Camera _uiCam;

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Init()
	{
		// レースボタンとレース用スクロール参照がアレだから
		var _raceScroll = GameObject.FindGameObjectWithTag( "RaceBtn" );

		// カメラを参照して保持
		this._gameCam = GetGameCamera();
		this._uiCam = GetUICamera();

		// 参照先となるターゲットの登録
		var _destNav = GameObject.FindGameObjectWithTag( "nav_race" );
		destList.Add( _destNav.transform );
		paddingList.Add( Vector3.zero );

		// Both later entries share the RaceBtn object. The order of these adds fixes the indices
		// that SetAllPos uses.
		var _destRaceBtn = _raceScroll;
		destList.Add( _destRaceBtn.transform );
		paddingList.Add( Vector3.zero );

		var _destRaceCource = _raceScroll;
		destList.Add( _destRaceCource.transform );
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
