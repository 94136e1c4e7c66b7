/*
 * Car variant of the card-pack result panel. It fires the car closing event and starts the
 * gatcha-open tutorial when the first reward is a new car with param 16. A tutorial
 * inventory-close event sets a flag that makes the next Show open the result-close tutorial once.
 * The tutorial close event closes the panel and queues the next tutorial through OnClosePanel.
 */
using UnityEngine;


public sealed class PanelResultCardpackCar	: PanelResultCardpackBase 
{
	bool openClosingTutorial = false;

	public override void Show()
	{
		base.Show();

		if(openClosingTutorial)
		{
			openClosingTutorial = false;
			TG.OpenFlowTutorial(TG.TUTO_FLOW.guideGatchaResultClose);
		}
	}

	void OnClick_CloseByTutorial(EUIEvent e)
	{
		// Assigned before Close is called. The base Close acts only once the close button is
		// visible.
		OnClosePanel = ()=>
		{
			TG.OpenFlowTutorial(TG.TUTO_FLOW.guideAdv4AfterGatcha);
		};
		
		Close();
	}

	void OnClick_InvenCloseByTutorial(EUIEvent e)
	{
		openClosingTutorial = true;
	}






	protected override void AddUIEventListeners()
	{		
		base.AddUIEventListeners();

		G.ED.AddEventListener<EUIEvent>(
			SolvonorEventType.CLICK_GATCHA_RESULT_CLOSE_BY_TUTORIAL, 
			OnClick_CloseByTutorial
		);

        G.ED.AddEventListener<EUIEvent>(
            SolvonorEventType.CLICK_INVEN_CLOSE_BY_TUTORIAL, 
            OnClick_InvenCloseByTutorial
        );
	}

	protected override void RemoveUIEventListeners()
	{				
		if(G.ED == null)
		{
			return;
		}

		base.RemoveUIEventListeners();

		G.ED.RemoveEventListener<EUIEvent>(
			SolvonorEventType.CLICK_GATCHA_RESULT_CLOSE_BY_TUTORIAL, 
			OnClick_CloseByTutorial
		);

        G.ED.RemoveEventListener<EUIEvent>(
            SolvonorEventType.CLICK_INVEN_CLOSE_BY_TUTORIAL, 
            OnClick_InvenCloseByTutorial
        );
	}





	protected override void FireClosingUIEvent()
	{
		G.DispatchEvent<EUIEvent>(
			EventCreator.ClickCloseGatchaResult_Solvonor()
		);		
	}


	protected override void CheckTutorialFlow()
	{
			
		if( infos[0].isCar && 16 == infos[0].param && IsNewCard(0))
		{
			TG.OpenFlowTutorial(TG.TUTO_FLOW.guideGatchaOpen);
		}		
	}




}
