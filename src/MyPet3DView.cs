/*
 * Shows the player's current pet model; Init loads it and subscribes to pet-change events, each of
 * which reloads the model. OnDestroy unsubscribes if the dispatcher still exists.
 */
using UnityEngine;

public class MyPet3DView : Pet3DView {

	public void Init() {
		CreateModel(G.ME.pet.mid);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_PET_ON_UI, OnChangeMyPetOnUI);
	}

	protected override void OnDestroy() {
		base.OnDestroy();

		if(G.ED != null) {
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_PET_ON_UI, OnChangeMyPetOnUI);
		}
	}

	private void OnChangeMyPetOnUI(EUIEvent _e) {
		ShowModel(G.ME.pet.mid);
	}

}
