/*
 * Shows an event shop product's picture in one of several layouts, chosen by a string parameter: a
 * web image for a URL, an ad reward icon with its amount, or one, two or three reward images. Set
 * always hides every layout first, so only the chosen one stays visible. For the two- and
 * three-reward layouts, the reward list is sorted in place by a rank table built in Awake: cars
 * first, then pets, then the listed item types. Each ProductImage slot shows a car texture, a pet
 * texture or an item sprite, depending on the reward type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventShopProductImage : MonoBehaviour
{
    [SerializeField] private GameObject adRewardRoot;
    [SerializeField] private UISprite adRewardIcon;
    [SerializeField] private UILabel lblAdRewardAmount;
    [SerializeField] private UITexture webImg;
    [SerializeField] private ProductImage set1Image;
    [SerializeField] private ProductImage set2FirstImage;
    [SerializeField] private ProductImage set2SecondImage;
    [SerializeField] private ProductImage set3FirstImage;
    [SerializeField] private ProductImage set3SecondImage;
    [SerializeField] private ProductImage set3ThirdImage;

    private Dictionary<TYPE_REWARD, int> productOrders = new Dictionary<TYPE_REWARD, int>();

    public void Set(string _param, List<DReward> _rewardList)
    {
        Reset();

        // An empty parameter leaves every layout hidden after the reset above.
        if (string.Empty == _param)
        {
            return;
        }

        // This is checked before the digit codes, so any parameter containing "http" is loaded as
        // a texture URL.
        if (_param.Contains("http"))
        {
            SetWebImg(_param);
        }
        else if (_param.Equals("0"))
        {
            SetAdReward(_rewardList);
        }
        else if (_param.Equals("1"))
        {
            // Layouts "1" to "3" read that many rewards from the front of the list, so the list
            // must hold at least that many entries.
            set1Image.Set(_rewardList[0]);
        }
        else if (_param.Equals("2"))
        {
            // Sorting changes the caller's list. A pet and a car given in that order end up with
            // the car at index 0, so the car fills the first slot.
            SortRewardList(_rewardList);

            set2FirstImage.Set(_rewardList[0]);
            set2SecondImage.Set(_rewardList[1]);
        }
        else if (_param.Equals("3"))
        {
            SortRewardList(_rewardList);

            set3FirstImage.Set(_rewardList[0]);
            set3SecondImage.Set(_rewardList[1]);
            set3ThirdImage.Set(_rewardList[2]);
        }
    }

    void Awake()
    {
        // Resetting here means every layout starts hidden before any Set call.
        Reset();
        InitProductOrders();
    }

    void InitProductOrders()
    {
        // Ranks are car 0 and pet 1, then 2 upward in the order listed below, e.g. coin 2 and cube
        // 3.
        int order = 0;
        productOrders.Add(TYPE_REWARD.car, order++);
        productOrders.Add(TYPE_REWARD.pet, order++);

        List<TYPE_REWARD> otherRewardTypeList = new List<TYPE_REWARD>()
        {
            TYPE_REWARD.coin,
            TYPE_REWARD.cube,
            TYPE_REWARD.bube,
            TYPE_REWARD.key1,
            TYPE_REWARD.key2,
            TYPE_REWARD.key3,
            TYPE_REWARD.spin1D,
            TYPE_REWARD.spin4H,
            TYPE_REWARD.tbox1D,
            TYPE_REWARD.tbox4H,
            TYPE_REWARD.booster1,
            TYPE_REWARD.booster2,
            TYPE_REWARD.booster3,
            TYPE_REWARD.revive,
            TYPE_REWARD.carGatcha,
            TYPE_REWARD.petGatcha,
            TYPE_REWARD.carGatchaTicket,
            TYPE_REWARD.petGatchaTicket,
        };

        for (int i = 0; i < otherRewardTypeList.Count; ++i)
        {
            // Dictionary.Add throws on a duplicate key, so each type may appear only once in the
            // list.
            productOrders.Add(otherRewardTypeList[i], order++);
        }
    }

    void SetWebImg(string _url)
    {
        NGUITools.SetActive(webImg.gameObject, true);
        RequestUtil.Texture(_url, webImg);
    }

    void Reset()
    {
        NGUITools.SetActive(webImg.gameObject, false);

        set1Image.Reset();
        set2FirstImage.Reset();
        set2SecondImage.Reset();
        set3FirstImage.Reset();
        set3SecondImage.Reset();
        set3ThirdImage.Reset();

        HideAdReward();
    }

    void SetAdReward(List<DReward> _rewardList)
    {
        if (_rewardList.IsNullOrEmpty())
        {
            return;
        }

        // Reset already hid this root, so it stays hidden when the check above returns early.
        adRewardRoot.SetActive(true);
        // Only the first reward is displayed; later entries are ignored.
        adRewardIcon.spriteName = _rewardList[0].icon;
        lblAdRewardAmount.text = _rewardList[0].amount.ToString();
    }

    void HideAdReward()
    {
        adRewardRoot.SetActive(false);
    }

    void SortRewardList(List<DReward> _rewardList)
    {
        // Subtracting ranks gives ascending order, e.g. car (0) minus coin (2) is -2, so the car
        // sorts first. Every reward type passed here must be a key of productOrders, or the
        // indexer throws KeyNotFoundException.
        _rewardList.Sort((DReward _a, DReward _b) => { return productOrders[_a.type] - productOrders[_b.type]; });
    }

    /// <summary>
    /// Marked serializable so each slot's three widgets can be assigned in the Inspector on the
    /// parent component.
    /// </summary>
    [Serializable]
    public class ProductImage
    {
        public UITexture solvonorImg;
        public UITexture petImg;
        public UISprite itemImg;

        public void Reset()
        {
            NGUITools.SetActive(solvonorImg.gameObject, false);
            NGUITools.SetActive(petImg.gameObject, false);
            NGUITools.SetActive(itemImg.gameObject, false);
        }

        public void Set(DReward _reward)
        {
            // Exactly one widget is activated here, so Reset must run beforehand to hide a widget
            // left on from an earlier reward.
            switch (_reward.type)
            {
                case TYPE_REWARD.car:
                    // For cars and pets, the reward's param is passed as the id that picks the
                    // texture; other types use the reward's icon sprite name.
                    SetSolvonorImage(_reward.param);
                    break;
                case TYPE_REWARD.pet:
                    SetPetImage(_reward.param);
                    break;
                default:
                    SetItemImage(_reward.icon);
                    break;
            }
        }

        void SetSolvonorImage(int _mid)
        {
            NGUITools.SetActive(solvonorImg.gameObject, true);
            ResourceAssetService.SetTexture(solvonorImg, PrefabUtil.GetCarImg(_mid), "image/car");
        }

        void SetPetImage(int _mid)
        {
            NGUITools.SetActive(petImg.gameObject, true);
            ResourceAssetService.SetTexture(petImg, PrefabUtil.GetPetImg(_mid), "image/pet");
        }

        void SetItemImage(string _spriteName)
        {
            NGUITools.SetActive(itemImg.gameObject, true);
            itemImg.spriteName = _spriteName;
        }
    }
}
