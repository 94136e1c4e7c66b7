using UnityEngine;

/// <summary>
/// 獲得スコアを表示するアイテムクラス
/// </summary>
public class ItemComboScore : AutoRecycleAfterSecond
{
	UIFollowPos follow;

	public UILabel lblScore;
	
	/// <summary>
	/// 起動時に呼ばれます。
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();
		
		follow = GetComponent<UIFollowPos>();

		// Same quality handling as the combo message: particles show only at high quality.
		SetParticleActive (G.gameQuality);
		G.ED.AddEventListener<EUIEvent> (SolvonorEventType.CHANGE_GAME_QUALITY, OnChangeGameQuality);
	}
	
	/// <summary>
	/// 破棄される直前に呼ばれる
	/// </summary>
	protected override void OnDestroy ()
	{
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
		base.SetParticleActive (UserStorage.QUALITY_HIGH == _gameQuality);
	}
	
	/// <summary>
	/// 初期設定
	/// </summary>
	public void Init (int _score, Vector3 _pos)
	{
		// look for the score
		if (Constants.SCORE_PLUS_STRING.ContainsKey (_score)) {
		    lblScore.text = Constants.SCORE_PLUS_STRING[_score];
		} else {
		    lblScore.text = "+" + _score.ToString ();
		}

		// set the position
		follow.target = _pos;

		// recycle after 1.2
		RecycleAfter (1.2F);
	}
}
