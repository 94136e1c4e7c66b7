/*
 * Shows one of four prebuilt labels for a score change of +1, +2, -1 or -2, then has the base
 * class recycle the item 1.2 s later.
 */
using UnityEngine;

/// <summary>
/// ロスパネルアイテムクラス
/// </summary>
public class ItemBatteryLoss : AutoRecycleAfterSecond
{
	public UILabel lblScoreAdd1;
	public UILabel lblScoreAdd2;
	public UILabel lblScoreSub1;
	public UILabel lblScoreSub2;
	
	/// <summary>
	/// ロスパネルの初期化
	/// </summary>
	public void Init (int _score)
	{
		// Positive values get a plus sign and negatives already carry a minus, so 2 becomes "+2"
		// and -1 stays "-1"; any other value, including 0, leaves every label hidden.
		string score = (0 < _score ? "+" : string.Empty)
			+ _score.ToString();
		
		lblScoreAdd1.gameObject.SetActive(false);
		lblScoreAdd2.gameObject.SetActive(false);
		lblScoreSub1.gameObject.SetActive(false);
		lblScoreSub2.gameObject.SetActive(false);

		switch (score) {
			case "+1":
				lblScoreAdd1.gameObject.SetActive (true);
				break;
			case "+2":
				lblScoreAdd2.gameObject.SetActive (true);
				break;
			case "-1":
				lblScoreSub1.gameObject.SetActive (true);
				break;
			case "-2":
				lblScoreSub2.gameObject.SetActive (true);
				break;
			default:
				break;
		}
		
		RecycleAfter(1.2F);
	}
}
