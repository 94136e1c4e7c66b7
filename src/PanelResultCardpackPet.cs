/*
 * Pet variant of the card-pack result panel: it fires the pet closing event and opens the pet
 * gatcha tutorial when the first reward is a new pet with param 2.
 */
using UnityEngine;

public sealed class PanelResultCardpackPet	: PanelResultCardpackBase 
{
	///////////////////////////////////////////////////////////
	///
	///		Impl. PanelResultCardpackBase
	///
	///////////////////////////////////////////////////////////
	protected override void FireClosingUIEvent()
	{
		G.DispatchEvent<EUIEvent>(
			EventCreator.ClickCloseGatchaResult_Pet()
		);		
	}

	protected override void CheckTutorialFlow()
	{
		if( infos[0].isPet && 2 == infos[0].param && IsNewCard(0))
		{
			TG.OpenFlowTutorial(TG.TUTO_FLOW.guideGatchaPetOpen);
		}		
	}
}
