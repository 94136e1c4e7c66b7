/*
 * Marks the promoted app, shows the reward amount and thumbnail, and records an install analytics
 * event in one Init call; the image load has no completion callback.
 */
using UnityEngine;

public class PanelPromotionReward : PanelSimpleNotice
{
	[SerializeField]
	private UILabel		lblAmount;

	[SerializeField]
	private UITexture	sprTexture;

	public void Init( PromotionControl.PromotionData info, DReward reward )
	{
		PromotionControl.MarkApp( info.appId );

		lblAmount.text = reward.amount.ToString();

		RequestUtil.Texture (info.imgThumb, sprTexture, null);

		AnalyticService.impl.TrackPromotionInstalled ( info.appId );
	}
}
