/*
 * Moves tutorial markers every 0.1 s so each one follows its destination object on screen. Awake
 * calls the subclass Init, which fills destList and paddingList, then starts a loop that calls
 * SetAllPos. The four lists are parallel, so every index passed to SetPos must be valid in
 * targetRootList, targetList, destList and paddingList alike.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チュートリアル目標座標更新の共通部分。
/// </summary>
public abstract class TutorialPosBase : MonoBehaviour
{
	/// <summary>
	/// 実際に移動させるTutorial側のTransform
	/// </summary>
	[SerializeField]
	List<GameObject>	targetRootList;

	[SerializeField]
	protected List<Transform>	targetList;

	protected abstract void Init();
	protected abstract void SetAllPos();

	/// <summary>
	/// 参照先ターゲットと補正値
	/// </summary>
	protected List<Transform> destList = new List<Transform>();
	protected List<Vector3> paddingList = new List<Vector3>();


	/// <summary>
	/// 座標設定
	/// </summary>
	protected void SetPos(Camera _destObjCam, int _index)
	{
		// 念のためロジックからガード節
		if( !this.targetRootList[_index].activeSelf )
		{
			// A marker whose root object is inactive stays where it was.
			return;
		}

		var _target = targetList[_index];
		// NGUIを使っている前提
		// 差し込む必要があるオブジェクトのWorldPositionをスクリーン座標に変換
		Vector3 point = _destObjCam.WorldToScreenPoint( destList[_index].position );
		point.z = 0;

		// オフセットオブジェクトのzを保持
		float lastPosZ = _target.position.z; 

		// オフセットオブジェクトの座標をここで設定
		Vector3 worldPos = UICamera.mainCamera.ScreenToWorldPoint( point );
		// The UI camera is fetched on every call. The target's old world z is kept, and the
		// padding entry with the same index is applied to local x and y.
		worldPos.z = lastPosZ;
		_target.position = worldPos;
		_target.localPosition = new Vector2( _target.localPosition.x + paddingList[_index].x, _target.localPosition.y + paddingList[_index].y );
	}

	/// <summary>
	/// メインカメラを取得
	/// </summary>
	protected Camera GetGameCamera()
	{
        return GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
	}

	/// <summary>
	/// UIカメラを取得
	/// </summary>
	protected Camera GetUICamera()
	{
		return UICamera.mainCamera;
	}

	private void Awake()
	{
		Init();

    // 更新させる
		StartCoroutine( Update_Coroutine() );
	}

	/// <summary>
	/// Updateだと多すぎるから、せめて周期的にしましょう
	/// </summary>
	private IEnumerator Update_Coroutine()
	{
		while( true )
		{
			SetAllPos();

			// Repeats until the object is deactivated or destroyed.
			yield return new WaitForSeconds( 0.1f );
		}
	}
}
