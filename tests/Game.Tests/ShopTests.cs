using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// From the lobby of an account that opened the home and race areas (stages 1-16 cleared), against the server stand-in:
// coins buy a key refill, and with the race keys spent the race's key panel offers the full set a purchase gives and
// coins buy it; an ad answers none available; the gacha draw the coins can't pay opens the need-coin panel, whose cubes
// buy the shortfall, and the draw shows its card pack; a spin shows its reward; an event package the cubes can't pay
// opens the need-cube panel; a cube store purchase nothing paid for is refused and grants nothing.
[Collection("Engine")]
public class ShopTests {
	static bool Active(string name) => Engine.AllObjects.Any(g => g.name == name && g.activeInHierarchy);

	static string Label(string name) => Object.FindObjectsOfType<UILabel>().Last(l => l.name == name).text;

	static void Click(string target) {
		Player.Do("click " + target);
		Player.Do("wait 2");
	}

	[Fact]
	public void CoinsBuyKeysAndADrawTheShortfallAsksForCubesAndAnUnpaidPurchaseGrantsNothing() {
		World.Isolated(() => {
			var server = World.Start(47631);
			try {
				for (int start = 0; start < 2; start++) {
					if (start == 1) {
						server = World.EditState(server, s => World.Cleared(s, 16));
						World.Restart();
					}
					World.SignIn();
					Assert.True(World.WaitFor(() => SceneManager.GetActiveScene().name.StartsWith(start == 0 ? "GameMode" : "SceneLobby"), 60));
				}
				World.CloseLobbyPopups();
				Player.Do("wait 5");

				// The refill's 300 coins of the price table, five keys more.
				Click("LobbyBattery.OnClick_Battery");
				Click("PanelKeyAdventure.OnClick_Buy");
				Click("PanelBuyConfirm.OnClick_Buy");
				Assert.True(World.WaitFor(() => Label("textCoin") == "800", 10));
				Assert.Equal("10/5", Label("Lbl"));

				Click("PanelKeyPurchaseConfirm.OnClick_Close");
				for (int race = 0; race < 5; race++) {
					var p = new DRequestParam();
					p.Add("league", 1);
					p.Add("boost", "000");
					bool answered = false;
					GSApi.impl.StartRace5Mode(p, json => answered = true, e => answered = true);
					Assert.True(World.WaitFor(() => answered, 10));
				}
				Click("LobbyRaceMgr.OnClick_Race");
				Assert.Contains(Object.FindObjectsOfType<UILabel>(), l => l.name == "lblCountList" && l.text == "5");
				Click("PanelKeyRace/btnBuy");
				Click("PanelBuyConfirm.OnClick_Buy");
				Assert.True(World.WaitFor(() => Label("textCoin") == "500", 10));
				Assert.Equal(5, G.BATTERY.GetCount(TYPE_BATTERY.race));
				Click("PanelKeyPurchaseConfirm.OnClick_Close");
				Click("PanelGameReadyPvp5.OnClick_Close");

				Click("LobbyBattery.OnClick_Battery");
				Click("PanelKeyAdventure.OnClick_Watch");
				Assert.True(World.WaitFor(() => Active("PanelAdError"), 5));
				Click("PanelKeyAdventure.Close");

				// The event shop's car package costs 30 cubes, more than the account holds.
				Click("EventShopButton.OnClick_Shop");
				Click("eventShopList/wrapContent/02/btnBuy");
				Click("PanelPackagePurchaseConfirm.OnClick_Buy");
				Assert.True(Active("PanelNeedCube"));
				foreach (string close in new[] { "PanelNeedCube.OnClickClose", "PanelPackagePurchaseConfirm.OnClick_Close", "PanelEventShop.OnClick_Close" })
					Click(close);

				// 1000 coins a draw: the shortfall of 500 at 100 coins a cube costs 5 cubes.
				Click("BtnHome");
				Click("P_a00_Btn_Gatcha");
				Click("PanelGatcha.OnClick_Solvonor");
				Assert.True(World.WaitFor(() => Active("PanelNeedCoin") && Label("lbCubePrice") == "5", 5));
				Click("PanelNeedCoin.ClickBtn_Buy");
				Assert.True(World.WaitFor(() => Active("newRewardInfos"), 15));
				Assert.Equal(("0", "5"), (Label("textCoin"), Label("textCube")));
				Click("PanelResultCardpackCar.Close");
				Click("PanelResultCardpackCar/btnClose");

				Click("P_a00_Btn_DailySpin");
				Click("PanelRewardSpin.OnClick_Spin");
				Assert.True(World.WaitFor(() => Active("PanelSpinRewardConfirm"), 15));
				Click("PanelRewardSpin.OnClick_Close");

				int cubes = G.MONEY.cube;
				Click("LobbyCubistal.OnClick_Cubistal");
				Click("ItemShopCube.OnClick_Buy");
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<CommonErrorPanel>() != null, 10));
				Assert.NotEqual(TYPE_PURCHASE.success, StoreControl.lastPurchaseState);
				Assert.Equal(cubes, G.MONEY.cube);
			} finally {
				World.Stop(server);
			}
		});
	}
}
