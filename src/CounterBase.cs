using System;
using UnityEngine;

/// <summary>
/// カウンター基底クラス
/// </summary>
public class CounterBase : MonoBehaviour
{
	[SerializeField]
	private Animation animCounter = null;

	/// <summary>
	/// カウントが終了後に呼ばれるデリゲート
	/// </summary>
	[NonSerialized]
	public Action onClose;

	private Action endChecker = () => {};

    /// <summary>
    /// カウント開始
    /// </summary>
    public void Play()
    {
        animCounter.Play();
        endChecker = CheckEnd;
    }

    private void Awake()
    {
        // The counter animation plays at 1.7 times its speed. Stopping it here keeps it still
        // until Play.
        animCounter.SetSpeed(1.7f);
        animCounter.Stop();
    }
    
    /// <summary>
	/// 毎フレーム更新
	/// </summary>
    private void Update ()
    {
		// Between Play and the end this runs CheckEnd; at all other times it does nothing, so
		// onClose fires once per Play.
		endChecker();
    }

	/// <summary>
	/// カウント終了処理
	/// </summary>
	private void CheckEnd ()
	{
		// アニメーション終了確認
		if (!animCounter.isPlaying) {
			// アニメーション終了
			if (onClose != null) {
				onClose();
			}
			endChecker = () => {};
		}
	}
}
