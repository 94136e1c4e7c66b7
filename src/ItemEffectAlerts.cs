/*
 * Wraps six alert widgets, one per item type, on a single pooled object. Init activates only the
 * widget that matches the item type and resets its position and scale. SetPos forwards to that
 * widget's slot tween. RecycleAfter forwards to the AutoRecycleAfterSecond on the same object,
 * which Awake looks up.
 */
using UnityEngine;

/// <summary>
/// アイテム発動アラートアイテムクラス
/// </summary>
public class ItemEffectAlerts : MonoBehaviour
{
	[SerializeField]
	private AlertInGame widFever = null;
	
	[SerializeField]
	private AlertInGame widShield = null;
	
	[SerializeField]
	private AlertInGame widScore2X = null;
	
	[SerializeField]
	private AlertInGame widMagnet = null;
	
	[SerializeField]
	private AlertInGame widGiant = null;
	
	[SerializeField]
	private AlertInGame widBoost = null;

	private AlertInGame currentAlert;
	private AutoRecycleAfterSecond recycleAfter;

	private AlertInGame alert;

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Init (TYPE_ITEM _type)
	{
		// An unlisted item type leaves currentAlert as an earlier Init set it.
		switch (_type) {
			case TYPE_ITEM.fever:
				currentAlert = widFever;
				break;
			case TYPE_ITEM.shield:
				currentAlert = widShield;
				break;
			case TYPE_ITEM.score2x:
				currentAlert = widScore2X;
				break;
			case TYPE_ITEM.magnet:
				currentAlert = widMagnet;
				break;
			case TYPE_ITEM.giant:
				currentAlert = widGiant;
				break;
			case TYPE_ITEM.startBoost:
				currentAlert = widBoost;
				break;
		}

		// Each widget is switched on only if it is the current one, so a reused object shows no
		// leftover alert.
		widFever.gameObject.SetActive(currentAlert == widFever);
		widShield.gameObject.SetActive(currentAlert == widShield);
		widScore2X.gameObject.SetActive(currentAlert == widScore2X);
		widMagnet.gameObject.SetActive(currentAlert == widMagnet);
		widGiant.gameObject.SetActive(currentAlert == widGiant);
		widBoost.gameObject.SetActive(currentAlert == widBoost);

		alert = currentAlert;
		// SetPos reads the local position and scale as its tween start, so Init must run before
		// SetPos for the slot tween to begin from this reset state.
		alert.transform.position = Vector3.zero;
		alert.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// 指定の秒数後にリサイクル
	/// </summary>
	public void RecycleAfter (float _timeLimit)
	{
		recycleAfter.RecycleAfter(_timeLimit);
	}

	/// <summary>
	/// ポジションを設定
	/// </summary>
	public void SetPos (int _pos)
	{
		alert.SetPos(_pos);
	}

	/// <summary>
	/// 起動時処理
	/// </summary>
	void Awake ()
	{
		recycleAfter = gameObject.GetComponent<AutoRecycleAfterSecond> ();
	}
}
