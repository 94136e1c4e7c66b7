/*
 * Shows a reward's icon, name and count. When a car texture slot is assigned, car and pet rewards
 * load a texture and hide the count, while other types use the sprite. Without that slot only the
 * sprite is set. The name and count labels are optional.
 */
using UnityEngine;
public class WidReward : MonoBehaviour
{
	public UISprite sprIcon;
	public UITexture texIconCar;
	public UITexture texIconPet;
	public UITexture texIconEmb;
	public UILabel lblName;
	public UILabel lblCount;
	private DReward info;

	public void Init(DReward _info)
	{
		// Shows the name without the amount.
		this.Init(_info, false);
	}

	public void Init(DReward _info, bool _withAmount)
	{
		this.info = _info;
		// Widgets with a car texture slot must also have the pet texture, since both are toggled
		// here.
		if (this.texIconCar != null)
		{
			NGUITools.SetActive(this.sprIcon.gameObject, false);
			NGUITools.SetActive(this.texIconCar.gameObject, false);
			NGUITools.SetActive(this.texIconPet.gameObject, false);
			if (this.info.type == TYPE_REWARD.car)
			{
				NGUITools.SetActive(this.texIconCar.gameObject, true);
				ResourceAssetService.SetTexture(this.texIconCar, this.info.texture, "image/car");
				NGUITools.SetActive(this.lblCount.gameObject, false);
			}
			else if (this.info.type == TYPE_REWARD.pet)
			{
				NGUITools.SetActive(this.texIconPet.gameObject, true);
				ResourceAssetService.SetTexture(this.texIconPet, this.info.texture, "image/pet");
				NGUITools.SetActive(this.lblCount.gameObject, false);
			}
			else
			{
				NGUITools.SetActive(this.sprIcon.gameObject, true);
				this.sprIcon.spriteName = this.info.icon;
			}
		}
		else
		{
			this.sprIcon.spriteName = this.info.icon;
		}
		if (this.lblName != null)
		{
			if (_withAmount)
			{
				// E.g. amount 5 and name Gold give "5 Gold".
				this.lblName.text = string.Format("{0} {1}", this.info.amount, this.info.name);
			}
			else
			{
				this.lblName.text = this.info.name;
			}
		}
		if (this.lblCount != null)
		{
			// Written even when hidden for car or pet rewards.
			this.lblCount.text = "×" + this.info.amount;
		}
	}
}
