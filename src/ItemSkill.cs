/*
 * Shows skill icons for a reward. All five sprites are hidden first; for car rewards, the first
 * sprite is then shown with the icon name read from a DCar built from the reward's param.
 */
using UnityEngine;

public class ItemSkill : MonoBehaviour {

	[SerializeField]
	private UISprite skill01;
	[SerializeField]
	private UISprite skill02;
	[SerializeField]
	private UISprite skill03;
	[SerializeField]
	private UISprite skill04;
	[SerializeField]
	private UISprite skill05;

	public void Init(DReward _reward){
		this.Reset ();
		switch (_reward.type) {
		case TYPE_REWARD.car:
		case TYPE_REWARD.carGatcha:
			this.SetSkill_Solvonor (_reward.param);
			break;
		case TYPE_REWARD.pet:
		case TYPE_REWARD.petGatcha:
			this.SetSkill_Pet (_reward.param);
			break;

		default:
			Reset ();
			break;
		}
	}

	private void SetSkill_Solvonor(int _pid){
		// The reward's param goes to the DCar constructor, and only skill01 is filled from the
		// result.
		DCar c = new DCar(_pid, true);

		Set_SkillIcon (this.skill01, c.abIcon);
	}

	private void SetSkill_Pet(int _pid){
	}

	private void Set_SkillIcon(UISprite sp, string skillIcon){
		NGUITools.SetActive (sp.gameObject, true);
		sp.spriteName = skillIcon;
	}

	private void Reset(){
		NGUITools.SetActive (this.skill01.gameObject, false);
		NGUITools.SetActive (this.skill02.gameObject, false);
		NGUITools.SetActive (this.skill03.gameObject, false);
		NGUITools.SetActive (this.skill04.gameObject, false);
		NGUITools.SetActive (this.skill05.gameObject, false);
	}
}
