/*
 * Shows a single random-box reward: Init fills the one ItemInfo after the tween delay, and the
 * close button destroys the panel with its tween.
 */
using UnityEngine;

public class PanelRandomBoxPurchaseResult : BasePanel 
{	
	[SerializeField]
	private UIButton btnClose;
	[SerializeField]
	private ItemInfo itemInfo;

	public override void Close() 
	{
		DestroyWithTween();
	}
	
	
	public void Init(DReward _rewardData)
	{        
		StartTweenDelay(
			()=>	
			{	
				itemInfo.Init(_rewardData);
			}
		);
	}	


	protected override void InitPanel()
	{
		autoStartTween = false;

		
		//----------------------------------------
		EventDelegate.Set(btnClose.onClick, new EventDelegate.Callback(OnClick_Close));


		//----------------------------------------
		base.InitPanel();
	}


	void OnClick_Close()	
	{
		Close();
	}

}
