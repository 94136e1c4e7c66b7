/*
 * Tests that drive the game's own components directly, with no sign-in or server: the table
 * readers over a local SQLite file, the event dispatcher, the object pool, the speed-hack
 * detector, the promotion list, a failing request, the screen fade and animation end actions.
 * xUnit builds a new instance for each test, so the constructor's World.Reset runs before every
 * one. Time passes only through Engine.Run and Engine.RunUntil, which step the game's frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Community.CsharpSqlite.SQLiteClient;
using UnityEngine;
using Xunit;

// The game's own parts that the jobs rest on, joined as the program joins them.
[Collection("Engine")]
public class PartsTests {
	public PartsTests() {
		World.Reset();
	}

	[Fact]
	public void LocalDatabaseAnswersTheTableReaders() {
		// The file is built from the server's SQL script before SQLiteManager connects to it by
		// the same name, so TableCar reads that script's rows.
		using (var con = new SqliteConnection("URI=file:" + Path.Combine(Engine.PersistentDataPath, "unit5"))) {
			con.Open();
			var cmd = con.CreateCommand();
			cmd.CommandText = File.ReadAllText(Path.Combine(World.Root, "Resources/Server/db.sql"));
			cmd.ExecuteNonQuery();
		}
		SingletonMB<SQLiteManager>.instance.Connect("unit5");
		RowCar car = Singleton<TableCar>.instance.GetInfo(3, true);
		Assert.Equal(2, car.group);
		Assert.Equal(new[] { 3, 4 }, Singleton<TableCar>.instance.GetCollection(2).units);
		SingletonMB<SQLiteManager>.instance.Dispose();
	}

	[Fact]
	public void ListenerOfOneClassHearsTheEventAnotherRaises() {
		// A new dispatcher replaces the global one, so the dispatch below reaches this test's
		// listener.
		G.ED = new EventDispatcher();
		int heard = 0;
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGED_CPE, e => heard = e.cpeType);
		G.ED.DispatchEvent(EventCreator.ChangedCPE((int)CharacterType.Pet));
		Assert.Equal((int)CharacterType.Pet, heard);
	}

	[Fact]
	public void PoolHandsBackARecycledCopyAsGameFXSpawnsIt() {
		GameObject prefab = Resources.Load<GameObject>("Game/FX/ItemComboScore");
		ObjectPoolInstance<ItemComboScore> scores = prefab.CreateObjectPoolInstance<ItemComboScore>(1);
		Transform track = new GameObject("Track").transform;
		// Two spawns with nothing recycled must give two copies; once the first is recycled the
		// next spawn hands it back, so two copies are spawned at the end.
		ItemComboScore first = scores.Spawn(track);
		ItemComboScore second = scores.Spawn(track);
		Assert.NotSame(first, second);
		Assert.True(ObjectPool.IsSpawned(first.gameObject));
		first.Recycle();
		Assert.False(ObjectPool.IsSpawned(first.gameObject));
		Assert.Same(first, scores.Spawn(track));
		Assert.Equal(2, prefab.CountSpawned());
	}

	[Fact]
	public void SpeedHackIsCaughtWhenTheGameClockOutrunsTheServer() {
		SpeedHackDetector.StartDetection(t => { });
		// This check runs under the no-op callback, so nothing from it is recorded; the next
		// StartDetection installs the recording one.
		SpeedHackDetector.CheckTime(0);
		TYPE_SPEED_HACK? caught = null;
		SpeedHackDetector.StartDetection(t => caught = t);
		int server = 0;
		// 30 game seconds against 30 server seconds raise nothing; 90 more (120 in all) against a
		// server at 40 must be caught as a time hack.
		Engine.Run(30f);
		SpeedHackDetector.CheckTime(server + 30);
		Assert.Null(caught);
		Engine.Run(90f);
		SpeedHackDetector.CheckTime(server + 40);
		Assert.Equal(TYPE_SPEED_HACK.time, caught);
	}

	[Fact]
	public void PromotionListIsFetchedAndFiltered() {
		bool? done = null;
		// The list is read from a local file through a file URI.
		PromotionControl.FetchData(new Uri(Path.Combine(World.Root, "Resources/Server/promotion.json")).AbsoluteUri, ok => done = ok);
		Engine.RunUntil(() => done.HasValue, 10f);
		Assert.True(done);
		Assert.True(PromotionControl.hasData);
		Assert.Equal("2,3", PromotionControl.Get("com.example.puzzlefarm").extra);
		Assert.False(PromotionControl.IsMarked("com.example.puzzlefarm"));
		PromotionControl.MarkApp("com.example.puzzlefarm");
		Assert.True(PromotionControl.IsMarked("com.example.puzzlefarm"));
	}

	// A request whose address can't be sent, with no confirm to ask the player, fails once after its retries.
	[Fact]
	public void RequestThatCannotBeSentFailsOnceAfterItsRetries() {
		var failures = new List<Request.HttpError>();
		// The callback adds each failure to the list, so Assert.Single proves the retries end in
		// exactly one failure.
		new GameObject("Request").AddComponent<Request>().SetUrl("nohost").SetFailureCallback<Request.HttpError>(failures.Add);
		Engine.Run(1f);
		Assert.Equal(Request.HttpError.Unknown, Assert.Single(failures));
	}

	// A fade that ends clear and starts the next fade at its end leaves the overlay shown for that fade.
	[Fact]
	public void FadeStartedAsAClearFadeEndsStaysShown() {
		var changer = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("ScreenColorChanger"))).GetComponent<ScreenColorChanger>();
		// The 1-to-0 fade takes 0.1 s and its end starts the 0-to-1 fade, so at 0.15 s the second
		// fade is running.
		changer.SetWhite(1f, 0f, 0.1f, iTween.EaseType.linear, () => changer.SetWhite(0f, 1f, 0.1f, iTween.EaseType.linear, () => { }));
		Engine.Run(0.15f);
		Assert.True(changer.transform.Find("screen").gameObject.activeSelf);
	}

	// An animation whose end action plays the next clip plays it when the first clip ends.
	[Fact]
	public void AnimationEndPlaysTheClipItsEndActionNames() {
		var owner = new GameObject("Fx");
		owner.SetActive(false);
		var anim = owner.AddComponent<Animation>();
		anim.clip = new AnimationClip { name = "Idle", length = 5f };
		anim.clip = new AnimationClip { name = "Intro", length = 1f };
		var welvanix = owner.AddComponent<WELVANIXAnimation>();
		welvanix.endAction = TYPE_WELVANIX_END_ACTION.custom;
		welvanix.customActions = new List<string> { "Intro|0|Idle" };
		welvanix.SetPauseFree(true);
		owner.SetActive(true);
		welvanix.Play("Intro");
		// Two seconds pass Intro's 1 s length, so its end action has already started Idle.
		Engine.Run(2f);
		Assert.True(anim.IsPlaying("Idle"));
	}
}
