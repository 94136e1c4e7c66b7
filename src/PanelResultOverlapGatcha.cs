/*
 * Shows a reward number in a label after the tween delay and closes with its tween on OK.
 */
using UnityEngine;

public class PanelResultOverlapGatcha : BasePanel 
{	
	[SerializeField]
	private UILabel lbNum;
	[SerializeField]
	private UIButton btnOk;
	
	public override void Close() 
	{
		DestroyWithTween();
	}
	
	
	public void Init(int _rewardNum)
	{        
		StartTweenDelay(
			()=>	
			{	
				lbNum.text = _rewardNum.ToString();
			}
		);
	}	


	protected override void InitPanel()
	{
		autoStartTween = false;

		// Missing references only log errors, and setup carries on regardless.
		CheckField();
		
		//----------------------------------------
		EventDelegate.Set (btnOk.onClick, new EventDelegate.Callback(OnClick_Ok));


		//----------------------------------------
		base.InitPanel();
	}

	void CheckField()
	{
		if(null == lbNum)
			Debug.LogError("lbNum is null");
		
		if(null == btnOk)
			Debug.LogError("btnOk is null");		
	}


	void OnClick_Ok()	
	{
		Close();
	}

}
