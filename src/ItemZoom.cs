/*
 * Shows a zoom button for car and pet rewards and hides it for all others. A click opens the
 * matching inventory popup. It passes the popup the group from a DCar or DPet built from the
 * reward's param, plus the param itself.
 */
using UnityEngine;

public class ItemZoom : MonoBehaviour {

	[SerializeField]
	private UIButton btnZoom;

	private DReward _reward;

	public void Init(DReward _r){
		this.Reset ();
		this._reward = _r;

		EventDelegate.Set (this.btnZoom.onClick, this.OnClick_Zoom);

		switch (_reward.type) {
		case TYPE_REWARD.car:
		case TYPE_REWARD.carGatcha:
			NGUITools.SetActive (this.btnZoom.gameObject, true);
			break;
		case TYPE_REWARD.pet:
		case TYPE_REWARD.petGatcha:
			NGUITools.SetActive (this.btnZoom.gameObject, true);
			break;

		default:
			NGUITools.SetActive (this.btnZoom.gameObject, false);
			break;
		}
	}

	private void Reset(){
		NGUITools.SetActive (this.btnZoom.gameObject, false);
	}

	private void OnClick_Zoom(){
		PanelInvenBase panel = null;
		int itemGroup = 0;

		if (this._reward.isCar) {
			panel = PopupControl.OpenPopup (TYPE_POPUP.invenSolvonor) as PanelInvenBase;
			DCar c = new DCar (this._reward.param, true);
			itemGroup = c.group;
		} else if (this._reward.isPet) {
			panel = PopupControl.OpenPopup (TYPE_POPUP.invenPet) as PanelInvenBase;
			DPet p = new DPet (this._reward.param, true);
			itemGroup = p.group;
		}

		// If the reward is neither car nor pet, or the opened popup is not a PanelInvenBase, panel
		// stays null and the click does nothing.
		if (null != panel) {
			panel.Init (itemGroup, this._reward.param);
		}
	}
}
