/*
 * Shows the names of the player's current character and pet in two labels. The labels are filled
 * on Init and again whenever the matching change event fires; listeners are added in Awake and
 * removed on destroy.
 */
using UnityEngine;

public class MyUnitName : MonoBehaviour
{
	[SerializeField] private UILabel lbCharacterName;
	[SerializeField] private UILabel lbPetName;

	public void Init()
	{
		this.SetCharacterName();
		this.SetPetName();
	}

	private void Awake()
	{
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_SOLVONOR_ON_UI,	this.OnChangeMyCharacterOnUI);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_PET_ON_UI,		this.OnChangeMyPetOnUI);
	}

	private void OnDestroy()
	{
		// G.ED may already be gone during teardown, and then removal is skipped.
		if (G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_SOLVONOR_ON_UI,	this.OnChangeMyCharacterOnUI);
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_PET_ON_UI,		this.OnChangeMyPetOnUI);
		}
	}

	private void OnChangeMyCharacterOnUI(EUIEvent _e)
	{
		this.SetCharacterName();
	}

	private void OnChangeMyPetOnUI(EUIEvent _e)
	{
		this.SetPetName();
	}

	private void SetCharacterName()
	{
		lbCharacterName.text = G.ME.car.name;
	}

	private void SetPetName()
	{
		lbPetName.text = G.ME.pet.name;
	}
}
