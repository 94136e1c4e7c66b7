/*
 * Sets a label to the reward's name. Car and pet rewards look the name up with SolvonorUtil from
 * the reward's param; any other type uses the reward's own name.
 */
using UnityEngine;

public class ItemTitle : MonoBehaviour {

	[SerializeField]
	private UILabel lblTitle;

	public void Init(DReward _reward){
		switch (_reward.type) {
		case TYPE_REWARD.car:
		case TYPE_REWARD.carGatcha:
			this.Init_Solvonor (_reward.param);
			break;
		case TYPE_REWARD.pet:
		case TYPE_REWARD.petGatcha:
			this.Init_Pet (_reward.param);
			break;

		default:
			SetName (_reward.name);
			break;
		}
	}

	public void Init_Solvonor(int _pid){
		this.SetName(SolvonorUtil.GetSolvonorName(_pid));
	}

	public void Init_Pet(int _pid){
		this.SetName(SolvonorUtil.GetPetName(_pid));
	}

	public void Init_Item(string _name){
		this.SetName(_name);
	}

	private void SetName(string _name){
		this.lblTitle.text = _name;
	}
}
