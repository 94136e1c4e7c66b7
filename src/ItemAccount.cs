/*
 * Fills one account row in a list: name, avatar, coin and cube counts, one platform badge and a
 * marker for the current account. The badge comes from a platform type and pt code chosen among
 * the account's linked platforms, falling back to the account's own fields.
 */
using System;
using UnityEngine;

public class ItemAccount : MonoBehaviour {
	public UIButton btnSelect;
	[SerializeField] private UILabel lblName;
	[SerializeField] private UIWidget widPlatformGuest;
	[SerializeField] private UIWidget widPlatformGameCenter;
	[SerializeField] private UIWidget widPlatformGooglePlay;
	[SerializeField] private UIWidget widPlatformFacebook;
	[SerializeField] private UITexture texFace;
	[SerializeField] private UILabel lblCoin;
	[SerializeField] private UILabel lblCube;
	[SerializeField] private UISprite sprCurrent;

	[NonSerialized]public DAccount info;

	public ItemAccount() {
	}
	/// <summary>
	/// Expects every serialized widget to be assigned. A new account shows a localized name and
	/// dashes for both balances, and loads no face texture.
	/// </summary>
	public void Init(DAccount _info, bool _current) {
		info = _info;

		if (info.isNew) {
			lblName.text = Localization2.Get("@AD_0299");
			lblCoin.text = "-";
			lblCube.text = "-";
		} else {
			RequestUtil.Texture(info.face, texFace);
			lblName.text = info.nick;
			lblCoin.text = info.coin.ToString();
			lblCube.text = info.cube.ToString();
		}

		// All four badges are hidden first, so at most one is turned on below even if Init runs
		// again on the same row.
		NGUITools.SetActive(widPlatformGuest.gameObject, false);
		NGUITools.SetActive(widPlatformGameCenter.gameObject, false);
		NGUITools.SetActive(widPlatformGooglePlay.gameObject, false);
		NGUITools.SetActive(widPlatformFacebook.gameObject, false);

		SocialService.SocialServiceType socialType = info.socialType;
		string pt = string.Empty;

		// With two or more linked platforms the order is active Friend, active Game, active Guest,
		// then an inactive Friend or Game, and each check runs only while pt is still empty. For
		// example, an inactive Friend and an active Game pick Game at the second check.
		if (1 < info.platforms.Count) {
			if (string.IsNullOrEmpty(pt) && info.platforms.Has(SocialService.SocialServiceType.Friend) && info.platforms[SocialService.SocialServiceType.Friend].isActive) {
				socialType = SocialService.SocialServiceType.Friend;
				pt = info.platforms[socialType].pt;
			}
			if (string.IsNullOrEmpty(pt) && info.platforms.Has(SocialService.SocialServiceType.Game) && info.platforms[SocialService.SocialServiceType.Game].isActive) {
				socialType = SocialService.SocialServiceType.Game;
				pt = info.platforms[socialType].pt;
			}
			if (string.IsNullOrEmpty(pt) && info.platforms.Has(SocialService.SocialServiceType.Guest) && info.platforms[SocialService.SocialServiceType.Guest].isActive) {
				socialType = SocialService.SocialServiceType.Guest;
				pt = info.platforms[socialType].pt;
			}

			if (string.IsNullOrEmpty(pt) && info.platforms.Has(SocialService.SocialServiceType.Friend)) {
				socialType = SocialService.SocialServiceType.Friend;
				pt = info.platforms[socialType].pt;
			}
			if (string.IsNullOrEmpty(pt) && info.platforms.Has(SocialService.SocialServiceType.Game)) {
				socialType = SocialService.SocialServiceType.Game;
				pt = info.platforms[socialType].pt;
			}
		}
		// With a single platform, or when no chosen entry supplied a pt, the account's own pt is
		// used.
		if (string.IsNullOrEmpty(pt)) { pt = info.pt; }

		switch (socialType) {
			case SocialService.SocialServiceType.Friend:
				NGUITools.SetActive(widPlatformFacebook.gameObject, true);
				break;
			case SocialService.SocialServiceType.Game:
				// pt 6 turns on the Game Center badge and 7 the Google Play badge; any other code
				// leaves every badge hidden.
				if (int.Parse(pt) == 6) {
					NGUITools.SetActive(widPlatformGameCenter.gameObject, true);
				} else if (int.Parse(pt) == 7) {
					NGUITools.SetActive(widPlatformGooglePlay.gameObject, true);
				}
				break;
			case SocialService.SocialServiceType.Guest:
				NGUITools.SetActive(widPlatformGuest.gameObject, true);
				break;
		}

		NGUITools.SetActive(sprCurrent.gameObject, _current);
	}
}
