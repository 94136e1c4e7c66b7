/*
 * Shows the player's own car model and reloads it whenever the car shown on the UI changes. Init
 * loads the model and subscribes; OnDestroy removes the listener when the dispatcher still exists.
 */
using UnityEngine;

public class MyCharacter3DView : Character3DView {

	public void Init() {
		CreateModel(G.ME.car.mid);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_SOLVONOR_ON_UI, OnChangeMyCharacterOnUI);
	}

	protected override void OnDestroy() {
		base.OnDestroy();

		if(G.ED != null) {
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_SOLVONOR_ON_UI, OnChangeMyCharacterOnUI);
		}
	}

	private void OnChangeMyCharacterOnUI(EUIEvent _e) {
		ShowModel(G.ME.car.mid);
	}
}
