/*
 * Base for a per-type tutorial focus helper that places tutorial UI objects over targets seen by
 * another camera. Create builds a fresh GameObject carrying T, whose Awake registers the enable
 * and disable focus handlers and caches the game and UI cameras. Subclasses call SetPos to move a
 * target onto the screen position of a destination, plus padding.
 */
using UnityEngine;

/// <summary>
/// チュートリアルフォーカス座標制御ベースクラス
/// </summary>
public abstract class TutorialFocusPosControlBase<T> : MonoBehaviour where T : TutorialFocusPosControlBase<T> {

	// Static -------------------------------------------

	/// <summary>
	/// インスタンス保持用
	/// </summary>
	static T instance;


	// NonStatic ----------------------------------------

	/// <summary>
	/// 参照取得用キャッシュ
	/// </summary>
	protected Camera gameCam;

	/// <summary>
	/// 参照取得用キャッシュ
	/// </summary>
	protected Camera uiCam;


	/// <summary>
	/// チュートリアルフォーカス有効
	/// </summary>
	protected abstract void OnEnableTutorialFocus(EUIEvent _e);

	/// <summary>
	/// チュートリアルフォーカス無効
	/// </summary>
	protected abstract void OnDisableTutorialFocus(EUIEvent _e);


	/// <summary>
	/// インスタンス生成
	/// </summary>
	public static T Create() 
	{
		// Each call makes a new object and replaces the stored instance; the object is named after
		// T.
		instance = new GameObject().AddComponent<T>();
		instance.name = typeof(T).ToString();
		return instance;
	}

	private void Awake()
	{
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.ENABLE_TUTORIAL_FOCUS, this.OnEnableTutorialFocus);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.DISABLE_TUTORIAL_FOCUS, this.OnDisableTutorialFocus);

		gameCam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		uiCam = UICamera.mainCamera;
	}

	/// <summary>
	/// 座標設定
	/// </summary>
	protected void SetPos(Transform _target, Camera _destObjCam, Transform _dest)
	{
		SetPos(_target, _destObjCam, _dest, Vector2.zero );
	}

	/// <summary>
	/// 座標設定
	/// </summary>
	protected void SetPos(Transform _target, Camera _destObjCam, Transform _dest, Vector3 _padding)
	{
		// NGUIを使っている前提
		// 差し込む必要があるオブジェクトのWorldPositionをスクリーン座標に変換
		Vector3 point = _destObjCam.WorldToScreenPoint( _dest.position );
		point.z = 0;

		// オフセットオブジェクトのzを保持
		float lastPosZ = _target.position.z; 

		// The destination is projected to screen space with its own camera, then unprojected with
		// the UI camera. The target keeps its previous world z, and padding is added to its local
		// x and y afterwards.
		Vector3 worldPos = uiCam.ScreenToWorldPoint( point );
		worldPos.z = lastPosZ;
		_target.position = worldPos;
		_target.localPosition = new Vector2( _target.localPosition.x + _padding.x, _target.localPosition.y + _padding.y );
	}
}
