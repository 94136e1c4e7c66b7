/*
 * Binds one coin-shop product to an NGUI row. Init fills the labels, sets the popular, best and
 * sale badges, and shows one icon. Awake has to run before Init, because Awake creates the
 * LabelStyleBuyable that Init passes the money type and price to. The buy button forwards the
 * bound product to the owner object.
 */
using UnityEngine;

public class ItemShopCoin : MonoBehaviour {
	public UIButton btnBuy;
	public UILabel lblName;
	public UILabel lblDesc;
	public UILabel lblCount;
	public UILabel lblPrice;
	public UIWidget[] sprIcon;

	public UIWidget widSale;
	public UIWidget widPupular;
	public UIWidget widBest;

	[System.NonSerialized]
	public DProdCoin info;
	GameObject owner;

	LabelStyleBuyable labelStyleBuyable;

	public void Init(GameObject _owner, DProdCoin _info) {
		owner = _owner;
		info = _info;
		lblName.text = info.name;
		lblDesc.text = info.desc;
		lblCount.text = info.amount.ToString("N0");
		lblPrice.text = info.price.ToString("N0");

		labelStyleBuyable.SetData(info.moneyType, info.price);

		NGUITools.SetActive(widPupular.gameObject, info.icon == "4");
		NGUITools.SetActive(widBest.gameObject, info.icon == "6");
		// The sale badge is driven by the description, not the icon code, so any product with a
		// non-empty description shows it.
		NGUITools.SetActive(widSale.gameObject, info.desc != string.Empty);

		// The icon code is 1-based, so "1" selects sprIcon[0]. Icons switched on by earlier binds
		// are switched off first.
		for (int i = 0; i < sprIcon.Length; i++)
			NGUITools.SetActive(sprIcon[i].gameObject, false);
		NGUITools.SetActive(sprIcon[int.Parse(info.icon) - 1].gameObject, true);
	}

	public void OnClick_Buy() {
		// With DontRequireReceiver, an owner that has no OnClick_Buy method is not an error.
		owner.SendMessage("OnClick_Buy", info, SendMessageOptions.DontRequireReceiver);
	}

	private void Awake() {
		labelStyleBuyable = gameObject.AddComponent<LabelStyleBuyable>();
		labelStyleBuyable.Init(lblPrice);
	}
}
