/*
 * Fills a reward description panel with one of three layouts chosen by reward type. Init hides all
 * three roots first. Car and car-gacha rewards then show the car's short description, pet rewards
 * show the pet's short description, and every other type shows the reward's own text plus an
 * optional amount. Each call rebuilds the view from scratch, so the same panel can be reused for a
 * different reward.
 */
using UnityEngine;

public class ItemDesc : MonoBehaviour {

    [SerializeField]
    private GameObject descRoot_Solvonor;
    [SerializeField]
    private UILabel lblDesc_Solvonor;
    [SerializeField]
    private GameObject descRoot_Pet;
    [SerializeField]
    private UILabel lblDesc_Pet;
    [SerializeField]
    private GameObject descRoot_Item;
    [SerializeField]
    private UILabel lblDesc_Item;
    [SerializeField]
    private UILabel lblItemAmount;

    public void Init(DReward _reward) {
        Reset();

        switch(_reward.type) {
            case TYPE_REWARD.car:
            case TYPE_REWARD.carGatcha:
                SetDesc_Solvonor(_reward.param);
                break;
            case TYPE_REWARD.pet:
            case TYPE_REWARD.petGatcha:
                SetDesc_Pet(_reward.param);
                break;
            default:
                SetDesc_Item(_reward.desc, _reward.amount);
                break;
        }
    }

    private void SetDesc_Solvonor(int _pid) {
        NGUITools.SetActive(this.descRoot_Solvonor, true);

        DCar _info = new DCar(_pid, true);
        // Line breaks in the car text are replaced by spaces so it reads as one line in the label.
        this.lblDesc_Solvonor.text = _info.descShort.Replace("\n", " ");
    }

    private void SetDesc_Pet(int _pid) {
        NGUITools.SetActive(this.descRoot_Pet, true);

        DPet _info = new DPet(_pid, true);
        this.lblDesc_Pet.text = _info.descShort;
    }

    private void SetDesc_Item(string _desc, int _amount) {
        NGUITools.SetActive(this.descRoot_Item, true);
        // Hidden first so a previous reward's amount never lingers when this reward has none.
        NGUITools.SetActive(this.lblItemAmount.gameObject, false);

        this.lblDesc_Item.text = _desc;
        // Zero or negative amounts leave the amount label hidden; 1500 shows as "+1,500" under a
        // culture that groups thousands with commas.
        if(0 < _amount) {
            NGUITools.SetActive(this.lblItemAmount.gameObject, true);
            this.lblItemAmount.text = string.Format("+{0}", _amount.ToString("N0"));
        }
    }

    private void Reset() {
        NGUITools.SetActive(this.descRoot_Solvonor, false);
        NGUITools.SetActive(this.descRoot_Pet, false);
        NGUITools.SetActive(this.descRoot_Item, false);
    }
}
