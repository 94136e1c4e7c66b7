/*
 * Draws one spin-wheel slot: a gift icon with no amount for an empty slot, or the reward's icon
 * and amount. The icon and its shadow always use the same sprite name.
 */
using UnityEngine;

/// <summary>
/// 돌림판 보상입니다.
/// </summary>
public class ItemSpinWheel : MonoBehaviour
{
    [SerializeField] private UISprite sprIcon = null;
    [SerializeField] private UISprite sprShadow = null;
    [SerializeField] private UILabel lblAmount = null;

    /// <summary>
    /// 꽝.
    /// </summary>
    public void Init()
    {
        // The empty slot uses a fixed gift sprite and hides the amount label.
        sprIcon.spriteName = "Icon_Gift";
        sprShadow.spriteName = "Icon_Gift";

        NGUITools.SetActive(lblAmount.gameObject, false);
    }

    /// <summary>
    /// 돌림판 보상.
    /// </summary>
    /// <param name="_reward"></param>
    public void Init(DReward _reward)
    {
        sprIcon.spriteName = _reward.icon;
        sprShadow.spriteName = _reward.icon;

        // Car, pet and their gacha rewards get a "+" before the amount, so 2 shows as "+2"; other
        // types show just "2". This overload does not reactivate the amount label that the
        // empty-slot Init hides.
        if (TYPE_REWARD.car == _reward.type || TYPE_REWARD.carGatcha == _reward.type
            || TYPE_REWARD.pet == _reward.type || TYPE_REWARD.petGatcha == _reward.type)
        {
            lblAmount.text = "+" + _reward.amount.ToString();
        }
        else
        {
            lblAmount.text = _reward.amount.ToString();
        }
    }
}
