// Stand-in for the game server: the adventure stage race (normal, boss, tutorial stage) and crazy mode: the ready
// and start calls (a key spent, boosters paid), the clear and fail reports (stars, mission, coins, next stage or
// crazy step), the revive and crazy continue purchases and the ad reward call.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.Data.Sqlite;

static partial class Handlers
{
	// The stage part of the ppt table as DPrice reads it ("moneyType:price", TYPE_MONEY 1 coin, 2 cube), sent with the
	// ready replies; the setting prices:<key> overrides one.
	static readonly string[] PriceKeys = { "booster1", "booster2", "booster3", "retryRevive", "retryCrazy" };
	static readonly string[] PriceDefaults = { "1:300", "1:500", "1:800", "2:5", "2:5" };

	static string Price(Req r, string key) => r.Config[$"prices:{key}"] ?? PriceDefaults[Array.IndexOf(PriceKeys, key)];

	static Dictionary<string, object> Prices(Req r) => PriceKeys.ToDictionary(k => k, k => (object)Price(r, k));

	static bool Pay(Account a, string price)
	{
		var p = price.Split(':');
		int amount = int.Parse(p[1]);
		if (p[0] == "1" && a.Coin >= amount) { a.Coin -= amount; return true; }
		if (p[0] == "2" && a.Cube >= amount) { a.Cube -= amount; return true; }
		return p[0] == "0";
	}

	// An item held (TYPE_REWARD 21-23 boosters, 24 revive, 25 crazy continue) is used first, as the game's panels do.
	static bool UseOrPay(Req r, Account a, int item, string priceKey)
	{
		if (a.Items.GetValueOrDefault(item) > 0) { a.Items[item]--; return true; }
		return Pay(a, Price(r, priceKey));
	}

	// A refusal the game reads: success != 0 opens its bad-request popup and calls the request's failure callback.
	static Dictionary<string, object> Refuse(Req r, Account a, string why)
	{
		r.Result = "refused: " + why;
		var reply = new Dictionary<string, object> { ["success"] = 1 };
		if (a != null) reply["account"] = AccountJson(r, a);
		return reply;
	}

	static List<Dictionary<string, object>> Rows(Req r, string sql, params (string, object)[] args)
	{
		var rows = new List<Dictionary<string, object>>();
		using var db = new SqliteConnection("Data Source=" + r.Data.DbFile + ";Mode=ReadOnly;Pooling=False");
		db.Open();
		using var cmd = db.CreateCommand();
		cmd.CommandText = sql;
		foreach (var (k, v) in args) cmd.Parameters.AddWithValue(k, v);
		using var rd = cmd.ExecuteReader();
		while (rd.Read()) {
			var row = new Dictionary<string, object>();
			for (int i = 0; i < rd.FieldCount; i++) row[rd.GetName(i)] = rd.GetValue(i);
			rows.Add(row);
		}
		return rows;
	}

	static int I(object v) => Convert.ToInt32(v);

	// A stage track as MapDataLoader checks it: maps/<file>.json, hash = MD5 of the "blocks" text; pickups = the
	// field items ("f:" entries) in it, each worth at most a big coin (10).
	static (Dictionary<string, object> Map, int CoinCap) Track(Req r, int mapId, string file)
	{
		using var doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(r.Data.ServerDir, "maps", file + ".json")));
		string blocks = doc.RootElement.GetProperty("blocks").GetString();
		string hash = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(blocks)));
		int items = blocks.Split('@').Count(b => b.StartsWith("f:"));
		return (new() { ["id"] = mapId.ToString(), ["file"] = file, ["hash"] = hash }, items * 10);
	}

	// A boss stage races the boss track, the tutorial stage (1) its own track with the guide signs, others the normal one.
	static string TrackFile(Dictionary<string, object> row) => I(row["mode"]) == 12 ? "stage_boss" : I(row["id"]) == 1 ? "stage_tutorial" : "stage_normal";

	// ---- adventure ------------------------------------------------------------------------------------------------

	static Dictionary<string, object> StageRow(Req r, int id) =>
		Rows(r, "SELECT id, chapter_no, mode, clear_rt, desc_mission FROM Stages WHERE id = $id", ("$id", id)).FirstOrDefault();

	static bool StageOpen(Account a, int id) => id == 1 || a.Stages.ContainsKey(id) || a.Stages.ContainsKey(id - 1);

	// Star thresholds grow with the chapter; the mission follows the stage's desc_mission ("@MISSION_COIN|n" is
	// the coinItem mission the game tracks; score and boss missions are judged here, so the game gets none).
	static int[] StarScores(Dictionary<string, object> row) => new[] { 200, 500, 900 }.Select(s => s * I(row["chapter_no"])).ToArray();

	static (int Type, int Limit, int Reward) Mission(Dictionary<string, object> row)
	{
		var m = row["desc_mission"].ToString().Split('|');
		int limit = m.Length > 1 ? int.Parse(m[1]) : 0;
		return (m[0] == "@MISSION_COIN" ? 2 : 0, m[0] == "@MISSION_COIN" ? limit : 0, 50 * I(row["chapter_no"]));
	}

	static bool MissionMet(Dictionary<string, object> row, string reported, int score, int coin)
	{
		var m = row["desc_mission"].ToString().Split('|');
		return m[0] switch {
			"@MISSION_COIN" => reported == "1" && coin >= int.Parse(m[1]),
			"@MISSION_SCORE" => score >= int.Parse(m[1]),
			_ => true,
		};
	}

	static Dictionary<string, object> StageJson(Req r, Account a, Dictionary<string, object> row, bool withMap)
	{
		int id = I(row["id"]);
		var kept = a.Stages.GetValueOrDefault(id, new int[2]);
		var (type, limit, reward) = Mission(row);
		var json = new Dictionary<string, object> {
			["id"] = id, ["mode"] = I(row["mode"]), ["heart"] = r.Config.GetValue("heart", 6),
			["first"] = a.Stages.ContainsKey(id) ? "0" : "1", ["score"] = a.StageBest.GetValueOrDefault(id),
			["star"] = kept[0], ["starMission"] = StarScores(row),
			["mission"] = new Dictionary<string, object> { ["type"] = type, ["limit"] = limit, ["clear"] = kept[1], ["rt"] = 1, ["rp"] = 0, ["ra"] = reward },
		};
		if (withMap) json["map"] = Track(r, id, TrackFile(row)).Map;
		return json;
	}

	static Dictionary<string, object> GameStageReady(Req r)
	{
		var a = r.Me;
		var row = StageRow(r, r.Int("stage"));
		if (a == null || row == null || !StageOpen(a, I(row["id"]))) return Refuse(r, a, "stage not open");
		r.Result = "stage=" + row["id"];
		return StageRanks(r, a, I(row["id"]), new() { ["stage"] = StageJson(r, a, row, false), ["ppt"] = Prices(r), ["account"] = AccountJson(r, a) });
	}

	// rankAll: the stage's best scores of the accounts kept, best first; rankMe: the player's own (rank 0 when none).
	static Dictionary<string, object> StageRanks(Req r, Account a, int id, Dictionary<string, object> reply)
	{
		var ranked = r.State.Accounts.Where(x => x.StageBest.ContainsKey(id)).OrderByDescending(x => x.StageBest[id]).ThenBy(x => x.Uid).ToList();
		Dictionary<string, object> Rank(Account x) => new() {
			["uid"] = x.Uid.ToString(), ["nick"] = x.Nick, ["face"] = x.Face, ["adv_score"] = x.StageBest.GetValueOrDefault(id),
			["adv_rank"] = x.StageBest.ContainsKey(id) ? 1 + ranked.Count(y => y.StageBest[id] > x.StageBest[id]) : 0,
		};
		reply["rankAll"] = ranked.Select(x => (object)Rank(x)).ToList();
		reply["rankMe"] = Rank(a);
		return reply;
	}

	// Car and pet as ParamControl.InitActor reads them (speeds in km/h, as ConvertSpeedH2M takes them): the
	// CarSetting defaults, a little faster per grade; the car's ability follows its ab_icon. ss and fs are the
	// score values (TYPE_SCORE) and field items (TYPE_ITEM) of every run.
	static Dictionary<string, object> PlayInfo(Req r, Account a, string boost, string tx)
	{
		var car = Rows(r, "SELECT grade, ab_icon FROM Cars WHERE pid = $p", ("$p", a.Car)).FirstOrDefault();
		int grade = car == null ? 1 : I(car["grade"]);
		var info = new Dictionary<string, object> {
			["spd"] = 69 + 3 * (grade - 1), ["acc"] = 45, ["gear"] = new[] { 1, 1, 1, 1, 1 }, ["penalty"] = new[] { 0.25, 0, 0 },
			["feverSpd"] = 3.0, ["feverAcc"] = 5, ["feverDur"] = 2.5 + 0.5 * (grade - 1), ["feverRT"] = 3, ["feverRP"] = 10,
		};
		for (int i = 0; i < 3; i++) info["ub" + (i + 1)] = boost.Length > i && boost[i] == '1' ? 1 : 0;
		object ab = (car?["ab_icon"].ToString()) switch {
			"skill_boost" => new { ut = 2, rt = 3, rp = 15, t1 = 2, t2 = 1, p1 = 2.5 },
			"skill_jump" => new { ut = 1, rt = 2, rp = 20, t1 = 5, p1 = 0.5, p2 = 3 },
			"skill_shield" => new { ut = 1, rt = 7, rp = 5, t1 = 2, t2 = 2, p1 = 1 },
			"skill_magnet" => new { ut = 1, rt = 2, rp = 20, t1 = 2, t2 = 4, p1 = 5 },
			_ => null,
		};
		if (ab != null) info["ab1"] = ab;
		int[] ss = { 0, 10, 20, 30, 1, 50, 5, 100, 10, 50, 100, 20, 100, 30 };
		return new() {
			["car"] = info, ["pet"] = new Dictionary<string, object>(), ["boost"] = boost, ["tx"] = tx,
			["ss"] = Enumerable.Range(1, 13).Select(i => (object)new { id = i, sa = ss[i] }).ToList(),
			["fs"] = new[] { (1, 20, 3), (2, 20, 0), (3, 20, 12), (4, 20, 12), (5, 20, 4) }.Select(f => (object)new { id = f.Item1, r = f.Item2, d = f.Item3 }).ToList(),
		};
	}

	// Starts a run: a key of the given kind (0 normal, 1 crazy) is spent, the boosters ("101": first and third)
	// are paid; the reply carries the run's tx, which its clear or fail report must bring back.
	static Dictionary<string, object> StartRun(Req r, Account a, int key, string mode, int id, bool free, Dictionary<string, object> stage)
	{
		AccountJson(r, a);
		string boost = r.Get("boost", "000");
		if (!free && a.Keys[key] <= 0) return Refuse(r, a, "no key");
		int coin = a.Coin, cube = a.Cube;
		var items = new Dictionary<int, int>(a.Items);
		for (int i = 0; i < 3 && i < boost.Length; i++)
			if (boost[i] == '1' && !UseOrPay(r, a, 21 + i, PriceKeys[i])) {
				a.Coin = coin; a.Cube = cube; a.Items = items;
				return Refuse(r, a, "booster " + (i + 1) + " unpaid");
			}
		if (!free) a.Keys[key]--;
		if (mode == "crazy" && a.CrazyFailed.Remove(id)) a.CrazySteps[id] = 0;
		a.PlayTx = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(8));
		a.PlayMode = mode; a.PlayId = id; a.PlayRevives = 0;
		var reply = PlayInfo(r, a, boost, a.PlayTx);
		reply["stage"] = stage ?? CrazyCurr(r, a, id);
		reply["account"] = AccountJson(r, a);
		r.Result = $"{mode}={id} boost={boost} keys={a.Keys[key]}{(free ? " (free)" : "")}";
		return reply;
	}

	// The tutorial stage's first play comes before any ready panel and costs no key.
	static Dictionary<string, object> GameStageInit(Req r)
	{
		var a = r.Me;
		var row = StageRow(r, r.Int("stage"));
		if (a == null || row == null || !StageOpen(a, I(row["id"]))) return Refuse(r, a, "stage not open");
		int id = I(row["id"]);
		return StartRun(r, a, 0, "stage", id, id == 1 && !a.Stages.ContainsKey(1), StageJson(r, a, row, true));
	}

	static bool InRun(Req r, Account a, string mode) => a != null && a.PlayMode == mode && a.PlayTx != "" && r.Get("tx") == a.PlayTx;

	// Coins: what the game reports it picked up, at most what the track holds.
	static int RunCoins(Req r, string file) => Math.Clamp(r.Int("coin"), 0, Track(r, 0, file).CoinCap);

	static object Coins(int n) => new Dictionary<string, object> { ["rt"] = 1, ["rp"] = 0, ["ra"] = n };

	static Dictionary<string, object> GameStageClear(Req r)
	{
		var a = r.Me;
		if (!InRun(r, a, "stage")) return Refuse(r, a, "no such run");
		var row = StageRow(r, a.PlayId);
		int id = a.PlayId, score = Math.Max(0, r.Int("score"));
		int coin = RunCoins(r, TrackFile(row));
		int stars = StarScores(row).Count(s => score >= s);
		bool first = !a.Stages.ContainsKey(id), mission = MissionMet(row, r.Get("mission"), score, coin);
		var kept = a.Stages.GetValueOrDefault(id, new int[2]);
		int starsBefore = a.Stars;
		var reply = new Dictionary<string, object> { ["rewardGame"] = new List<object> { Coins(coin) } };
		a.Coin += coin;
		if (mission && kept[1] == 0) {
			int ra = Mission(row).Reward;
			a.Coin += ra;
			reply["rewardMission"] = new List<object> { Coins(ra) };
		}
		if (first && I(row["clear_rt"]) is int rt and (1 or 2)) {
			int ra = rt == 1 ? 500 : 5;
			if (rt == 1) a.Coin += ra; else a.Cube += ra;
			reply["rewardLobby"] = new List<object> { new Dictionary<string, object> { ["rt"] = rt, ["rp"] = 0, ["ra"] = ra } };
		}
		a.Stages[id] = new[] { Math.Max(kept[0], stars), kept[1] | (mission ? 1 : 0) };
		a.StageBest[id] = Math.Max(a.StageBest.GetValueOrDefault(id), score);
		a.PlayTx = "";
		var opened = Rows(r, "SELECT id FROM CrazyChapters WHERE ut = 1 AND up > $b AND up <= $n ORDER BY id", ("$b", starsBefore), ("$n", a.Stars));
		reply["crazy"] = opened.Count > 0 ? I(opened[0]["id"]) : 0;
		reply["coin"] = coin;
		reply["stage"] = StageJson(r, a, row, false);
		reply["account"] = AccountJson(r, a);
		r.Result = $"stage={id} score={score} stars={stars} mission={(mission ? 1 : 0)} coin={coin}{(first ? " first clear" : "")}";
		return QuestResult(r, StageRanks(r, a, id, reply));
	}

	// A fail keeps the coins picked up; retry is offered while a key is left (the retry starts a run again).
	static Dictionary<string, object> GameStageFail(Req r)
	{
		var a = r.Me;
		if (!InRun(r, a, "stage")) return Refuse(r, a, "no such run");
		var row = StageRow(r, a.PlayId);
		int coin = RunCoins(r, TrackFile(row));
		a.Coin += coin;
		a.StageBest[a.PlayId] = Math.Max(a.StageBest.GetValueOrDefault(a.PlayId), Math.Max(0, r.Int("score")));
		a.PlayTx = "";
		var account = AccountJson(r, a);
		r.Result = $"stage={a.PlayId} score={r.Int("score")} coin={coin} keys={a.Keys[0]}";
		return QuestResult(r, new() {
			["stage"] = StageJson(r, a, row, false), ["coin"] = coin, ["retry"] = a.Keys[0] > 0 ? "1" : "0",
			["rewardGame"] = new List<object> { Coins(coin) }, ["account"] = account,
		});
	}

	// The run the account has going, of either mode; a crazy run's request names the last adventure stage (G.stageId).
	static Dictionary<string, object> Revive(Req r, Account a, bool paid)
	{
		if (a == null || a.PlayTx == "" || a.PlayMode == "stage" && r.Int("stage", a.PlayId) != a.PlayId) return Refuse(r, a, "no run to revive");
		if (paid && !UseOrPay(r, a, 24, "retryRevive")) return Refuse(r, a, "revive unpaid");
		a.PlayRevives++;
		r.Result = $"{a.PlayMode}={a.PlayId} revive {a.PlayRevives}{(paid ? "" : " (ad)")}";
		return new() { ["account"] = AccountJson(r, a) };
	}

	static Dictionary<string, object> ItemBuyRetryRevive(Req r) => Revive(r, r.Me, true);

	// The ad stand-in never shows an ad, so the game has no reason to send this; when it does, the revive and
	// crazy continue scenes are granted as the ad's reward and the other scenes are refused.
	static Dictionary<string, object> WatchAd(Req r) => r.Int("scene") switch {
		2 => Revive(r, r.Me, false),
		6 => CrazyContinue(r, r.Me, false),
		_ => Refuse(r, r.Me, "no ad reward for scene " + r.Get("scene")),
	};

	// Debug "open all stages": every stage counts as cleared with no stars.
	static Dictionary<string, object> DebugStageOpen(Req r)
	{
		var a = r.Me;
		if (a == null) return Refuse(r, a, "unknown uid");
		foreach (var row in Rows(r, "SELECT id FROM Stages"))
			a.Stages.TryAdd(I(row["id"]), new int[2]);
		r.Result = "stages=" + a.Stages.Count;
		return new() { ["account"] = AccountJson(r, a) };
	}

	// ---- crazy ----------------------------------------------------------------------------------------------------

	// CrazyChapters.ut 0: open from the start; 1: open once the account holds up adventure stars (the number
	// ItemCrazyWorld and PanelCrazyOpen show on the lock).
	static bool CrazyOpen(Req r, Account a, int id) =>
		Rows(r, "SELECT ut, up FROM CrazyChapters WHERE id = $id", ("$id", id)).FirstOrDefault() is { } c && (I(c["ut"]) == 0 || a.Stars >= I(c["up"]));

	// A chapter as DCrazyLobby.UpdateCurrent reads it: step = stages cleared (the zero-based stage to play),
	// pstep = the step of a failed run still waiting for a continue, reward = the chapter's completion reward.
	// total is the lobby map's: four stage signs and the chest, one per CrazyMapBlock (CrazyMapBlockMover raises
	// five). Stage ids count in tens per chapter (SceneLobby.IsFirstCrazyStageID: id % 10 == 1 is a chapter's
	// first; the map's sign shows id % 10): chapter 2's stages are 11-14, as its map's signs say.
	static Dictionary<string, object> CrazyCurr(Req r, Account a, int id, int? step = null)
	{
		int total = r.Config.GetValue("crazyStages", 4);
		int s = step ?? Math.Min(a.CrazySteps.GetValueOrDefault(id), total);
		int stage = (id - 1) * 10 + Math.Min(s + 1, total);
		var curr = new Dictionary<string, object> {
			["id"] = id, ["total"] = total, ["step"] = s, ["pstep"] = a.CrazyFailed.GetValueOrDefault(id),
			["reward"] = new Dictionary<string, object> { ["rt"] = 2, ["rp"] = 0, ["ra"] = 5 * id },
			["stage"] = new Dictionary<string, object> { ["id"] = stage, ["heart"] = r.Config.GetValue("heart", 6), ["map"] = Track(r, 20000 + stage, "stage_normal").Map },
		};
		var map = r.Data.Map(40000 + id, id, true);
		if (map != null) curr["map"] = map;
		return curr;
	}

	static Dictionary<string, object> LobbyCrazy(Req r)
	{
		var a = r.Me;
		if (a == null) return Refuse(r, a, "unknown uid");
		var cra = Crazy(r, a, r.Int("crazy"));
		if (cra == null) return Refuse(r, a, "no crazy chapters");
		r.Result = "crazy=" + ((Dictionary<string, object>)cra["curr"])["id"];
		return new() { ["cra"] = cra, ["account"] = AccountJson(r, a) };
	}

	static bool CrazyPlayable(Req r, Account a, int id) =>
		a != null && r.Data.CrazyChapters.Contains(id) && CrazyOpen(r, a, id) && a.CrazySteps.GetValueOrDefault(id) < r.Config.GetValue("crazyStages", 4);

	static Dictionary<string, object> GameCrazyReady(Req r)
	{
		var a = r.Me;
		int id = r.Int("crazy");
		if (!CrazyPlayable(r, a, id)) return Refuse(r, a, "crazy chapter not playable");
		r.Result = $"crazy={id} step={a.CrazySteps.GetValueOrDefault(id)}";
		return new() { ["stage"] = CrazyCurr(r, a, id), ["ppt"] = Prices(r), ["account"] = AccountJson(r, a) };
	}

	// A start after an unanswered fail begins the chapter again (StartRun drops the fail and the steps).
	static Dictionary<string, object> GameCrazyInit(Req r)
	{
		var a = r.Me;
		int id = r.Int("crazy");
		if (!CrazyPlayable(r, a, id)) return Refuse(r, a, "crazy chapter not playable");
		return StartRun(r, a, 1, "crazy", id, false, null);
	}

	// The reply's step is the stage just cleared (PanelGameClearCrazy offers the next stage while step + 1 <
	// total); the kept step moves on, and the last stage grants the chapter's reward.
	static Dictionary<string, object> GameCrazyClear(Req r)
	{
		var a = r.Me;
		if (!InRun(r, a, "crazy") || r.Int("crazy") != a.PlayId) return Refuse(r, a, "no such run");
		int id = a.PlayId, step = a.CrazySteps.GetValueOrDefault(id), total = r.Config.GetValue("crazyStages", 4);
		int coin = RunCoins(r, "stage_normal");
		a.Coin += coin;
		var stage = CrazyCurr(r, a, id, step);
		a.CrazySteps[id] = step + 1;
		if (step + 1 >= total) a.Cube += 5 * id;
		a.PlayTx = "";
		r.Result = $"crazy={id} step={step + 1}/{total} coin={coin}{(step + 1 >= total ? " chapter complete" : "")}";
		return QuestResult(r, new() { ["stage"] = stage, ["coin"] = coin, ["rewardGame"] = new List<object> { Coins(coin) }, ["account"] = AccountJson(r, a) });
	}

	// A fail waits for a continue (ITEM_BUY_RETRY_CRAZY or an ad) that keeps the steps; the next start without
	// one begins the chapter again.
	static Dictionary<string, object> GameCrazyFail(Req r)
	{
		var a = r.Me;
		if (!InRun(r, a, "crazy") || r.Int("crazy") != a.PlayId) return Refuse(r, a, "no such run");
		int id = a.PlayId, step = a.CrazySteps.GetValueOrDefault(id);
		int coin = RunCoins(r, "stage_normal");
		a.Coin += coin;
		if (step > 0) a.CrazyFailed[id] = step;
		a.PlayTx = "";
		r.Result = $"crazy={id} failed at step {step} coin={coin}";
		return QuestResult(r, new() { ["stage"] = CrazyCurr(r, a, id), ["coin"] = coin, ["rewardGame"] = new List<object> { Coins(coin) }, ["account"] = AccountJson(r, a) });
	}

	static Dictionary<string, object> CrazyContinue(Req r, Account a, bool paid)
	{
		int id = r.Int(paid ? "crazy" : "pcode");
		if (a == null || !a.CrazyFailed.ContainsKey(id)) return Refuse(r, a, "no failed crazy run to continue");
		if (paid && !UseOrPay(r, a, 25, "retryCrazy")) return Refuse(r, a, "continue unpaid");
		a.CrazyFailed.Remove(id);
		r.Result = $"crazy={id} continued at step {a.CrazySteps.GetValueOrDefault(id)}{(paid ? "" : " (ad)")}";
		return new() { ["stage"] = CrazyCurr(r, a, id), ["account"] = AccountJson(r, a) };
	}

	static Dictionary<string, object> ItemBuyRetryCrazy(Req r) => CrazyContinue(r, r.Me, true);
}
