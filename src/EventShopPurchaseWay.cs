/*
 * Configures a shop row's price area according to the money type. Init hides every purchase-way
 * root, then activates the one for ad, free or normal purchases. Normal purchases show either a
 * store price looked up by product id (for cash) or a formatted amount with a coin, gem or black
 * gem icon (for other currencies). Awake adds a LabelStyleBuyable component bound to the normal
 * price label, and the price setters feed it, so Awake must run before Init.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventShopPurchaseWay : MonoBehaviour
{
    /// <summary>
    /// These values index purchaseWayList, so the list must hold the Normal, Free and Ad roots at
    /// positions 0, 1 and 2.
    /// </summary>
    private enum PurchaseWayType
    {
        Normal,
        Free,
        Ad
    }

    [SerializeField] private GameObject coin;
    [SerializeField] private GameObject gem;
    [SerializeField] private GameObject blackGem;
    [SerializeField] private UILabel lbNormalPrice;
    [SerializeField] private UILabel lbCashPrice;
    [SerializeField] private List<GameObject> purchaseWayList;

    private LabelStyleBuyable labelStyleBuyable;
    private readonly string UNKNOWN_PRICE = "unknown";

    public void Init(ItemEventShopList.Data _data)
    {
        for (int i = 0; i < purchaseWayList.Count; i++)
        {
            purchaseWayList[i].SetActive(false);
        }

        var purchaseWayType = GetPurchaseWayType(_data.moneyType);
        purchaseWayList[(int)purchaseWayType].SetActive(true);

        if (purchaseWayType == PurchaseWayType.Normal)
        {
            if (_data.moneyType == TYPE_MONEY.cash)
            {
                SetCashPrice(_data.sid);
            }
            else
            {
                SetGoodsPrice(_data.moneyType, _data.price);
            }
        }
    }

    void Awake()
    {
        // Missing references are only logged; execution continues.
        CheckField();
        // The style component is created at runtime rather than assigned, then bound to the normal
        // price label.
        labelStyleBuyable = this.gameObject.AddComponent<LabelStyleBuyable>();
        labelStyleBuyable.Init(lbNormalPrice);
    }

    void CheckField()
    {
        if (null == coin)
        {
            Debug.LogError("coin is null");
        }

        if (null == gem)
        {
            Debug.LogError("gem is null");
        }

        if (null == blackGem)
        {
            Debug.LogError("blackGem is null");
        }

        if (null == lbNormalPrice)
        {
            Debug.LogError("lbNormalPrice is null");
        }

        if (null == lbCashPrice)
        {
            Debug.LogError("lbCashPrice is null");
        }

        if (null == purchaseWayList)
        {
            Debug.LogError("purchaseWayList is null");
        }
    }

    PurchaseWayType GetPurchaseWayType(TYPE_MONEY _moneyType)
    {
        // Every money type other than ad and free, cash included, counts as Normal.
        var purchaseWayType = PurchaseWayType.Normal;

        switch (_moneyType)
        {
            case TYPE_MONEY.ad:
                purchaseWayType = PurchaseWayType.Ad;
                break;
            case TYPE_MONEY.free:
                purchaseWayType = PurchaseWayType.Free;
                break;
            default:
                break;
        }

        return purchaseWayType;
    }

    void SetGoodsType(TYPE_MONEY _goodsType)
    {
        coin.SetActive(false);
        gem.SetActive(false);
        blackGem.SetActive(false);

        // Types other than coin, cube and bube leave all three icons hidden.
        switch (_goodsType)
        {
            case TYPE_MONEY.coin:
                coin.SetActive(true);
                break;
            case TYPE_MONEY.cube:
                gem.SetActive(true);
                break;
            case TYPE_MONEY.bube:
                blackGem.SetActive(true);
                break;
        }
    }

    void SetCashPrice(string _sid)
    {
        // Falls back to the literal "unknown" when the store has no price for this id.
        var price = StoreControl.price.Has(_sid) ? StoreControl.price[_sid] : UNKNOWN_PRICE;
        lbCashPrice.text = price;
        labelStyleBuyable.SetCashData();
        // The cash and normal price labels are exclusive; each price setter turns one on and the
        // other off.
        NGUITools.SetActive(lbNormalPrice.gameObject, false);
        NGUITools.SetActive(lbCashPrice.gameObject, true);
    }

    void SetGoodsPrice(TYPE_MONEY _goodsType, int _price)
    {
        SetGoodsType(_goodsType);
        // "N0" groups thousands with no decimals, e.g. 12500 becomes "12,500" under an English
        // culture.
        lbNormalPrice.text = _price.ToString("N0");
        labelStyleBuyable.SetData(_goodsType, _price);
        NGUITools.SetActive(lbNormalPrice.gameObject, true);
        NGUITools.SetActive(lbCashPrice.gameObject, false);
    }
}
