/*
 * Button that opens the Solvonor inventory popup at the group of the player's current car.
 */
using UnityEngine;

public class SolvonorShopLinkButton : MonoBehaviour
{
	[SerializeField]
	UIButton btnSolvonor;

	void Awake()
	{
		EventDelegate.Set(btnSolvonor.onClick, OnClick_Solvonor);
	}

	void OnClick_Solvonor()
	{
		var panel = PopupControl.OpenPopup(TYPE_POPUP.invenSolvonor) as PanelInvenSolvonor;

		panel.Init(G.ME.car.group, true);
	}
}
