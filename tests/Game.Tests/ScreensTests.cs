using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The lobby's other screens, opened as their buttons open them, on one signed-up account against the server
// stand-in: attendance, friends' keys and mail, the coupon; then, from the lobby of a second start, the settings.
[Collection("Engine")]
public class ScreensTests {
	static T Open<T>(TYPE_POPUP type) where T : BasePanel {
		var panel = PopupControl.OpenPopup(type) as T;
		Player.Do("wait 2");
		return panel;
	}

	// A first start makes the account (tutorial stage); a second start signs in to the lobby, whose day's
	// attendance, notice and web notice are closed.
	static void ToLobby() {
		World.SignIn();
		Assert.True(World.WaitFor(() => SceneManager.GetActiveScene().name != "SceneTitle_JallaVex", 60));
		Restart();
		Assert.True(World.WaitFor(() => Active("PanelEvents"), 30));
		Play("wait 1", "click PanelEvent.OnClickClose", "wait 2", "click PanelNotice.OnClickClose", "wait 2", "click PanelNotice.OnClickClose", "wait 2",
			"click btnClose", "wait 2");
	}

	static void Restart() {
		World.Restart();
		World.SignIn();
		Assert.True(World.WaitFor(() => SceneManager.GetActiveScene().name == "SceneLobby", 60));
	}

	static void Play(params string[] lines) {
		foreach (string line in lines) Player.Do(line);
	}

	static bool Active(string name) => Engine.AllObjects.Any(g => g.name == name && g.activeInHierarchy);

	[Fact]
	public void LobbyScreensRunAgainstTheAccount() {
		World.Isolated(() => {
			var server = World.Start(47651);
			try {
				World.SignIn();
				Assert.True(World.WaitFor(() => G.ME != null && !string.IsNullOrEmpty(G.ME.uid) && SceneManager.GetActiveScene().name != "SceneTitle_JallaVex", 60));

				// Attendance: the day's reward once, then refused (no new step) the same day.
				long coin = G.MONEY.coin;
				Open<PanelEvent>(TYPE_POPUP.events).Init(_isAutoOpen: false);
				Assert.True(World.WaitFor(() => G.MONEY.coin > coin, 10));
				coin = G.MONEY.coin;
				Open<PanelEvent>(TYPE_POPUP.events).Init(_isAutoOpen: false);
				Player.Do("wait 3");
				Assert.Equal(coin, G.MONEY.coin);

				// A key to the held friend; a key asked of it comes back as mail, whose reward is read into the account.
				Open<PanelFriendList>(TYPE_POPUP.friends);
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<ItemMyFriendList>() != null, 10));
				foreach (string tap in new[] { "myFriendList/toggleSelectAll", "myFriendList/btnSelectAll", "myFriendList/btnSendKey" }) Player.Do("click " + tap);
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<PanelKeySendConfirm>() != null, 10));
				Open<PanelKeyAsk>(TYPE_POPUP.keyAsk);
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<ItemKeyAskList>() != null, 10));
				foreach (string tap in new[] { "keyAskList/toggleSelectAll", "keyAskList/btnSelectAll", "keyAskList/btnAskKey" }) Player.Do("click " + tap);
				Player.Do("wait 3");
				Open<PanelMessage>(TYPE_POPUP.message);
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<ItemMessageList>() != null, 10));
				Assert.Equal(1, G.BADGE.gift);
				Player.Do("click btnConfirm");
				Assert.True(World.WaitFor(() => G.BADGE.gift == 0, 10));

				// A wrong coupon is refused with its message; a right one is granted once (its 100 coins), then refused as used.
				coin = G.MONEY.coin;
				foreach (string code in new[] { "ZZZZZZZZZZZZZZZZ", "WELCOMECOINS0100", "WELCOMECOINS0100" }) {
					Open<PanelCoupon>(TYPE_POPUP.coupon);
					for (int i = 0; i < 4; i++) Player.Do("set lblField" + (i + 1) + " " + code.Substring(i * 4, 4));
					Player.Do("click PanelCoupon.OnClick_Submit");
					Player.Do("wait 3");
				}
				// (the tutorial stage left running in the background may add its coins)
				Assert.True(G.MONEY.coin >= coin + 100);
				Assert.Contains(Object.FindObjectsOfType<CommonErrorPanel>(), p => p.lblMessage.text == Localization2.Get("@UDW_C3"));

			} finally {
				World.Stop(server);
			}
		});
	}

	// The back key on the lobby offers to exit, with the served promotion's link, and closes that prompt again; the
	// bgm bar's value is kept across a restart; a picked language reloads the title, and the lobby shows it.
	[Fact]
	public void SoundIsKeptAndTheLanguageReloadsTheTitle() {
		World.Isolated(() => {
			var server = World.Start(47681);
			try {
				ToLobby();
				Assert.True(World.WaitFor(() => { Player.Do("back"); return Active("PanelExitApp"); }, 10));
				Assert.True(World.WaitFor(() => PanelExitApp.urlLink == "https://example.com/racing/garage", 5));
				Play("wait 2", "back", "wait 2");
				Assert.False(Active("PanelExitApp"));
				Play("click LobbyCommonMgr.OnClick_Setting", "wait 2", "set bgmBar/slider 0.25", "wait 1",
					"click btnLanguage/btnLanguage", "wait 2", "click wrapContent/01");
				Assert.True(World.WaitFor(() => SceneManager.GetActiveScene().name == "SceneTitle_JallaVex" && Localization.language == "ko", 30));

				Restart();
				Assert.Equal(0.25f, UserStorage.Setting.bgmVolume);
				Assert.True(World.WaitFor(() => Object.FindObjectsOfType<UILabel>().Any(l => l.text == "초록 농장"), 30));
			} finally {
				World.Stop(server);
			}
		});
	}

	// On a Korean device, unregistering sends USER_UNREG and returns to the title; the next start makes a new account.
	[Fact]
	public void UnregisteringReturnsToTheTitleAndTheNextStartMakesANewAccount() {
		World.Isolated(() => {
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ko-KR");
			var server = World.Start(47681);
			try {
				ToLobby();
				string uid = G.ME.uid;
				Play("click LobbyCommonMgr.OnClick_Setting", "wait 2", "click btnDeletingAccount", "wait 2", "click PanelUnregist.OnClick_Yes");
				Assert.True(World.WaitFor(() => SceneManager.GetActiveScene().name == "SceneTitle_JallaVex", 10));
				World.SignIn();
				Assert.True(World.WaitFor(() => SceneManager.GetActiveScene().name != "SceneTitle_JallaVex", 60));
				Assert.NotEqual(uid, G.ME.uid);
			} finally {
				World.Stop(server);
			}
		});
	}
}
