using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The inventory and quests from the lobby: the tutorial run's clear report (the game's own request, its action log
// made by the game's logger) finishes quests; the achievement panel takes a quest's reward, the character and pet
// panels list the owned units, take a collection's reward and choose another car and pet, which the lobby sends
// and shows.
[Collection("Engine")]
public class InventoryTests {
	static bool Active(string name) => Engine.AllObjects.Any(g => g.name == name && g.activeInHierarchy);

	static string Label(string path) => Object.FindObjectsOfType<UILabel>().Last(l => Path(l.transform).EndsWith(path)).text;

	static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

	static void Run<T>(Func<T, bool> which, string method) where T : MonoBehaviour {
		new EventDelegate(Object.FindObjectsOfType<T>().First(which), method).Execute();
		Player.Do("wait 1");
	}

	static void SignIn(string scene) {
		World.SignIn();
		Assert.True(World.WaitFor(() => SceneManager.GetActiveScene().name.StartsWith(scene), 60));
	}

	[Fact]
	public void QuestAndCollectionRewardsAreTakenAndAnotherPairIsChosen() {
		World.Isolated(() => {
			var server = World.Start(47641);
			try {
				SignIn("GameMode");
				var log = new ActionLogger();
				for (int i = 0; i < 5; i++) log.AddPickable(Vector3.zero);
				var p = new DRequestParam();
				p.Add("tx", Game.txData);
				p.Add("score", 10000);
				p.Add("coin", 0);
				p.Add("lc", log.GetCountEx() + ",0");
				p.form.AddField("al", log.Save(true, "1"));
				Dictionary<string, object> clear = null;
				GSApi.impl.ReportAdventureModeResult(true, p, json => clear = json, e => { });
				Assert.True(World.WaitFor(() => clear != null, 30));
				Assert.Equal("2,4,5", clear["nqc"]);

				// The home area, where the panels are, opens with stage 3 (stages 1-4 cleared).
				server = World.EditState(server, s => World.Cleared(s, 4));
				World.Restart();
				SignIn("SceneLobby");
				World.CloseLobbyPopups();
				Assert.Equal("10", Label("cube/textCube"));
				Player.Do("until BtnHome 10");
				Player.Do("click BtnHome");
				Player.Do("wait 2");

				// One row a quest type, finished first: the 3000 score quest's car and the item quest's pet are taken,
				// then the type's next row, the 10000 score quest, pays five cubes.
				Player.Do("click P_a00_Btn_Achievement");
				Assert.True(World.WaitFor(() => Object.FindObjectsOfType<ItemAchievementList>().Length > 0, 10));
				foreach (string goal in new[] { "Score 3000 in one run", "Pick up 5 items", "Score 10000 in one run" }) {
					Run<ItemAchievementList>(i => i.GetComponentsInChildren<UILabel>().Any(l => l.name == "lbGoal" && l.text == goal), "OnClick_Reward");
					Player.Do("click PanelAchievementReward.OnClick_Close");
				}
				Assert.Equal("15", Label("cube/textCube"));
				Player.Do("click PanelAchievement.Close");

				// The cars: the third set's quest car makes its collection complete; its reward car is taken, shown and
				// chosen.
				Player.Do("click Solvonor_Placement");
				Player.Do("wait 1");
				Assert.Equal("Red Runner", Label("invenDetailInfo/lblName"));
				Run<InvenGroupListItemBase>(i => i.IsSame(3), "OnClickBtn");
				Assert.Equal("Silver Arrow", Label("invenDetailInfo/lblName"));
				// The collection level is the owned count; cond 1 of 2 makes the reward possible, owning it complete.
				var cars = Object.FindObjectOfType<PanelInvenSolvonor>();
				Assert.Equal((1, PanelInvenBase.RewardState.Possible), (cars.GetCollectionLevel(), cars.GetRewardState()));
				Player.Do("click CollectionLevelGuage.OnClickReward");
				Assert.True(World.WaitFor(() => Active("PanelInvenReward"), 10));
				Player.Do("click PanelInvenReward.OnClick_Close");
				Player.Do("wait 1");
				Assert.Equal((2, PanelInvenBase.RewardState.Complete), (cars.GetCollectionLevel(), cars.GetRewardState()));
				Player.Do("click InvenDetailInfoSolvonor.OnClick_Select");
				Player.Do("click PanelInvenSolvonor.Close");
				Player.Do("wait 2");
				Assert.Equal(6, G.ME.car.pid);
				// The home's car is the chosen one's model, from its bundle.
				Assert.True(World.WaitFor(() => Engine.AllObjects.Any(g => g.name.StartsWith(PrefabUtil.GetCarModel(G.ME.car.mid, TYPE_CP_MODEL.panel))
					&& g.transform.parent?.name == "Solvonor_Placement" && g.activeInHierarchy), 5));

				// The pets: the item quest's pet, of the third set, is chosen.
				Player.Do("click Pet_Placement");
				Player.Do("wait 1");
				Run<InvenGroupListItemBase>(i => i.IsSame(3), "OnClickBtn");
				Player.Do("click InvenDetailInfoPet.OnClick_Select");
				Player.Do("click PanelInvenPet.Close");
				Player.Do("wait 2");
				Assert.Equal(5, G.ME.pet.pid);

			} finally {
				World.Stop(server);
			}
		});
	}
}
