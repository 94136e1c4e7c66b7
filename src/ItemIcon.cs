/*
 * Picks one of three type icons for a reward: cars and car gacha use the car icon, pets and pet
 * gacha the pet icon, and anything else the generic item icon. Reset hides all three before the
 * chosen one is shown, so repeated Init calls leave only the latest icon visible.
 */
using UnityEngine;

public class ItemIcon : MonoBehaviour {

    [SerializeField]
    private GameObject icon_Solvonor;
    [SerializeField]
    private GameObject icon_Pet;
    [SerializeField]
    private GameObject icon_Item;

    public void Init(TYPE_REWARD _type) {
        Reset();

        switch(_type) {
            case TYPE_REWARD.car:
            case TYPE_REWARD.carGatcha:
                NGUITools.SetActive(icon_Solvonor, true);
                break;
            case TYPE_REWARD.pet:
            case TYPE_REWARD.petGatcha:
                NGUITools.SetActive(icon_Pet, true);
                break;
            default:
                NGUITools.SetActive(icon_Item, true);
                break;
        }
    }

    private void Reset() {
        NGUITools.SetActive(icon_Solvonor, false);
        NGUITools.SetActive(icon_Pet, false);
        NGUITools.SetActive(icon_Item, false);
    }
}
