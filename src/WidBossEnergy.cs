using UnityEngine;

/// <summary>
/// ボスのエネルギーウィジェットクラス
/// </summary>
public class WidBossEnergy : MonoBehaviour
{
	public UIProgressBar barProgress;

	/// <summary>
	/// 起動時処理
	/// </summary>
	private void Awake ()
	{
		// The bar is kept between 0.02 and 0.98, which likely keeps its ends showing.
		barProgress.value = 0.98F;
	}

	/// <summary>
	/// エネルギーゲージの更新処理
	/// </summary>
	public void UpdateEnergy (float _p)
	{
		if (0.02F > _p) {_p = 0.02F;}
		if (0.98F < _p) {_p = 0.98F;}
		barProgress.value = _p;
		barProgress.ForceUpdate ();
	}
}
