/*
 * Tracks seven markers. Index 0 sits on nav_crazy through the UI camera. Through the game camera,
 * indices 1 to 4 sit on the first four crazy map holders, 5 on the reward box and 6 on the
 * character.
 */
using UnityEngine;

/// <summary>
/// TutorialStage0004用目標座標更新
/// </summary>
public class TutorialPosStage_0004 : TutorialPosBase
{
    private Camera _gameCam;
	private Camera _uiCam;

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Init()
	{
		// カメラを参照して保持
		this._gameCam = GetGameCamera();
		this._uiCam = GetUICamera();

		// 参照先となるターゲットの登録
		var _destNav = GameObject.FindGameObjectWithTag( "nav_crazy" );
		destList.Add( _destNav.transform );
		paddingList.Add( Vector3.zero );

		var mapHolderList = MapHolderManagerBase<CrazyMapHolderManager>.GetHolderList();
		// The holder list needs at least four entries; the loop fills indices 1 to 4 in list
		// order.
		for( int i = 0; i < 4; i++ )
		{
			destList.Add( mapHolderList[i].transform );
			paddingList.Add( Vector3.zero );
		}

		var _destRewardBox = GameObject.FindGameObjectWithTag( "CrazyRewardBox" );
		destList.Add( _destRewardBox.transform );
		paddingList.Add( Vector3.zero );

		// character
		var chara = LobbyCrazyMgr.GetCharacter();
		destList.Add(chara.transform);
		paddingList.Add( Vector3.zero );
	}

	// ここで実際に補正をかける
	protected override void SetAllPos()
	{
		// These calls must stay in step with the seven entries added in Init, and the serialized
		// target lists need seven elements too.
		SetPos( this._uiCam, 0 );
		SetPos( this._gameCam, 1 );
		SetPos( this._gameCam, 2 );
		SetPos( this._gameCam, 3 );
		SetPos( this._gameCam, 4 );
		SetPos( this._gameCam, 5 );
		SetPos( this._gameCam, 6 );
	}
}
