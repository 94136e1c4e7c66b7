/*
 * Button that opens the pet inventory popup at the current pet's group.
 */
using UnityEngine;

public class PetShopLinkButton : MonoBehaviour
{
	[SerializeField]
	UIButton btnPet;

	void Awake()
	{
		EventDelegate.Set(btnPet.onClick, OnClick_Pet);
	}

	void OnClick_Pet()
	{
		var panel = PopupControl.OpenPopup(TYPE_POPUP.invenPet) as PanelInvenPet;

		panel.Init(G.ME.pet.group, true);
	}
}
