/*
 * Shows a count badge for ad cubistals. Init subscribes to the count notice and hides the badge.
 * Each later notice rewrites the label and shows the badge only while the count is above zero.
 */
using UnityEngine;

public class AdCubistalNumChangeReceiver : MonoBehaviour
{
	[SerializeField]
	private GameObject amountNumRoot;

	[SerializeField]
	private UILabel lblAmount;

	/// <summary>
	/// Starts at -1 so that the first notice always differs and is applied, even when it carries a
	/// count of 0.
	/// </summary>
	private int num = -1;

	public void Init()
	{
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.NOTICE_AD_CUBISTAL_NUM, OnNotice);
		amountNumRoot.SetActive(value: false);
	}

	private void OnDestroy()
	{
		if (G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.NOTICE_AD_CUBISTAL_NUM, OnNotice);
		}
	}

	private void OnNotice(EUIEvent _e)
	{
		// Repeated notices with the same count leave the badge and label alone.
		if (num != _e.num)
		{
			num = _e.num;
			if (0 < num)
			{
				amountNumRoot.SetActive(value: true);
				lblAmount.text = num.ToString();
			}
			else
			{
				amountNumRoot.SetActive(value: false);
			}
		}
	}
}
