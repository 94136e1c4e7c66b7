/*
 * Displays a reward picture in one of three widgets: a texture for cars, a texture for pets, or a
 * sprite for other items. Init dispatches on reward type, passing the reward's param as the model
 * id for cars and pets and its icon name for items. Each Init_ entry point hides all three widgets
 * before showing its own, so the public Init_ methods can also be called directly.
 */
using UnityEngine;

public class ItemImage : MonoBehaviour {

    [SerializeField]
    private UITexture solvonorImg;
    [SerializeField]
    private UITexture petImg;
    [SerializeField]
    private UISprite itemImg;

    public void Init_Solvonor(int _mid) {
        this.Reset();
        SetSolvonorImage(_mid);
    }

    public void Init_Pet(int _mid) {
        this.Reset();
        this.SetPetImage(_mid);
    }

    public void Init_Item(string _spriteName) {
        this.Reset();
        SetItemImage(_spriteName);
    }

    public void Init(DReward _reward) {
        // Unlike the other Init methods, this one does not reset by itself; each branch's Init_
        // call does it.
        switch(_reward.type) {
            case TYPE_REWARD.car:
            case TYPE_REWARD.carGatcha:
                this.Init_Solvonor(_reward.param);
                break;
            case TYPE_REWARD.pet:
            case TYPE_REWARD.petGatcha:
                this.Init_Pet(_reward.param);
                break;
            default:
                Init_Item(_reward.icon);
                break;
        }
    }

    private void SetSolvonorImage(int _mid) {
        NGUITools.SetActive(this.solvonorImg.gameObject, true);
        // The texture name comes from PrefabUtil for the id and is loaded from the image/car
        // folder; the pet variant uses image/pet.
        ResourceAssetService.SetTexture(this.solvonorImg, PrefabUtil.GetCarImg(_mid), "image/car");
    }

    private void SetPetImage(int _mid) {
        NGUITools.SetActive(this.petImg.gameObject, true);
        ResourceAssetService.SetTexture(this.petImg, PrefabUtil.GetPetImg(_mid), "image/pet");
    }

    private void SetItemImage(string _spriteName) {
        NGUITools.SetActive(this.itemImg.gameObject, true);
        this.itemImg.spriteName = _spriteName;
    }

    private void Reset() {
        NGUITools.SetActive(this.solvonorImg.gameObject, false);
        NGUITools.SetActive(this.petImg.gameObject, false);
        NGUITools.SetActive(this.itemImg.gameObject, false);
    }
}
