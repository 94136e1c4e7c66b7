using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The gacha panel opened as the lobby's gacha button opens it (LobbyHomeMgr.OnClick_Gacha), once the new account
// is signed in, against the server stand-in: a draw bought with coins shows its card pack, a draw the coins can't
// pay opens the need-coin panel, a store purchase nothing paid for is refused and grants nothing, an ad answers
// none available.
[Collection("Engine")]
public class ShopTests {
	[Fact]
	public void CoinsBuyADrawTheShortfallAsksForCoinsAndAnUnpaidPurchaseGrantsNothing() {
		World.Isolated(() => {
			var server = World.Start(47631);
			try {
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<PanelLogin>() != null, 60));
				Player.Do("click PanelLogin.OnClick_Start");
				Assert.True(World.WaitFor(() => SceneManager.GetActiveScene().name == "GameModeStage", 60));
				Assert.Equal(1000, G.MONEY.coin);

				(PopupControl.OpenPopup(TYPE_POPUP.gatcha) as PanelGatcha).Init((type, id) => {});
				Player.Do("wait 3");
				Player.Do("click PanelGatcha.OnClick_Solvonor");
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<PanelResultCardpackCar>() != null, 10));
				Assert.Equal(0, G.MONEY.coin);

				Player.Do("click PanelResultCardpackCar.Close");
				(PopupControl.OpenPopup(TYPE_POPUP.gatcha) as PanelGatcha).Init((type, id) => {});
				Player.Do("wait 3");
				Player.Do("click PanelGatcha.OnClick_Pet");
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<PanelNeedCoin>() != null, 5));
				// The shortfall of 1000 coins at the price table's 100 coins a cube: 10 cubes buy them and the draw goes on.
				Assert.True(World.WaitFor(() => System.Array.Exists(Object.FindObjectsOfType<UILabel>(), l => l.name == "lbCubePrice" && l.text == "10"), 5));
				Player.Do("click PanelNeedCoin.ClickBtn_Buy");
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<PanelResultCardpackPet>() != null, 10));
				Assert.Equal(0, G.MONEY.coin);
				Assert.Equal(0, G.MONEY.cube);

				bool? paid = null;
				StoreControl.Purchase("cube_10", ok => paid = ok);
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<CommonErrorPanel>() != null, 10));
				Assert.NotEqual(true, paid);
				Assert.NotEqual(TYPE_PURCHASE.success, StoreControl.lastPurchaseState);
				Assert.Equal(0, G.MONEY.cube);

				AdService.AdResultType? ad = null;
				AdService.impl.WatchAd(r => ad = r);
				Assert.True(World.WaitFor(() => ad != null, 5));
				Assert.Equal(AdService.AdResultType.Error, ad);
			} finally {
				server.Kill();
			}
		});
	}
}
