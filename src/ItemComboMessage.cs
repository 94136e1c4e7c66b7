/*
 * Shows a combo count as text and recycles the item after 1.2 s. Base-class particles are on only
 * at high game quality, and quality-change events keep that setting current from Awake until
 * destroy.
 */
using UnityEngine;

/// <summary>
/// コンボ状態のメッセージを表示するクラス
/// </summary>
public class ItemComboMessage : AutoRecycleAfterSecond
{
	public UILabel lblCombo;

	/// <summary>
	/// 初期設定
	/// </summary>
	public void Init (int _combo)
	{
		string str = string.Empty;
		// Counts that have an entry in Constants.INT_STRING use that text; others fall back to
		// plain digits, so an unmapped 12 shows "12".
		if (Constants.INT_STRING.ContainsKey (_combo)) {
			str = Constants.INT_STRING [_combo];
		} else {
			str = _combo.ToString ();
		}
		lblCombo.text = str;

		RecycleAfter (1.2f);
	}

	/// <summary>
	/// 起動時に呼ばれます。
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();
		
		SetParticleActive (G.gameQuality);
		G.ED.AddEventListener<EUIEvent> (SolvonorEventType.CHANGE_GAME_QUALITY, OnChangeGameQuality);
	}
	
	/// <summary>
	/// 破棄される直前に呼ばれる
	/// </summary>
	protected override void OnDestroy ()
	{
		// The listener is removed only when the dispatcher still exists during teardown.
		if (G.ED != null) {
			G.ED.RemoveEventListener<EUIEvent> (SolvonorEventType.CHANGE_GAME_QUALITY, OnChangeGameQuality);
		}
	}

	/// <summary>
	/// ゲームのクオリティ変更時の処理
	/// </summary>
	private void OnChangeGameQuality (EUIEvent _e)
	{
		SetParticleActive (_e.quality);
	}
	
	/// <summary>
	/// クオリティ設定に応じてパーティクルの表示・非表示を行います。
	/// </summary>
	private void SetParticleActive (float _gameQuality)
	{
		// Particles are on only when quality exactly equals QUALITY_HIGH.
		base.SetParticleActive (UserStorage.QUALITY_HIGH == _gameQuality);
	}
}
