// Stand-in for the game server and CDN: the races against ghosts (2-car challenge/revenge, 5-car league), their
// replays, records and ranking, the race messages between accounts and the weekly league restart and reward.
// Ghosts are the runs the game uploads (multipart field "ghost"), kept as files under <data>/ghosts and handed
// back to later races as "<file>@<uploaded text>"; the race tracks are the shipped maps/<name>.json.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Data.Sqlite;

static partial class Handlers
{
	const int RaceVs5 = 1, RaceChallenge = 2, RaceRevenge = 3;   // TYPE_PVP
	const long RaceWeekSeconds = 604800;

	static Dictionary<string, object> RaceRefuse(Req r, string why)
	{
		r.Result = why;
		return new() { ["success"] = 1 };
	}

	static long RaceWeekNow(Req r) => r.Now / RaceWeekSeconds;

	static int RaceRank(Req r, Account a) => a.RaceWeek != RaceWeekNow(r) ? 0
		: 1 + r.State.Accounts.Count(x => x.RaceWeek == a.RaceWeek && x.RaceScore > a.RaceScore);

	// This week's league, best score first.
	static List<Account> RaceLeague(Req r) =>
		r.State.Accounts.Where(x => x.RaceWeek == RaceWeekNow(r)).OrderByDescending(x => x.RaceScore).ThenBy(x => x.Uid).ToList();

	static Dictionary<string, object> RaceLobbyJson(Req r, Account a)
	{
		long week = RaceWeekNow(r);
		return new() {
			["score"] = a.RaceWeek == week ? a.RaceScore : 0, ["week"] = week,
			["reset"] = (week + 1) * RaceWeekSeconds, ["rank"] = RaceRank(r, a),
			// the race area's podium: the week's top three
			["ranks"] = RaceLeague(r).Take(3).Select(x => (object)RaceUserJson(r, x.Uid)).ToList(),
		};
	}

	static Dictionary<string, object> RaceAccountJson(Req r, Account a)
	{
		var json = AccountJson(r, a);
		json["rac_score"] = a.RaceWeek == RaceWeekNow(r) ? a.RaceScore : 0;
		json["rac_rank"] = RaceRank(r, a);
		return json;
	}

	static Dictionary<string, object> RaceUserJson(Req r, int uid)
	{
		var json = new Dictionary<string, object> { ["uid"] = uid.ToString() };
		var u = r.State.Find(uid);
		if (u == null) return json;
		json["pt"] = u.LoginPt; json["pid"] = u.LoginPid; json["nick"] = u.Nick; json["face"] = u.Face;
		ProfileJson(r, u, json);
		json["rac_score"] = u.RaceWeek == RaceWeekNow(r) ? u.RaceScore : 0;
		json["rac_rank"] = RaceRank(r, u);
		return json;
	}

	static string RaceGhostDir(Req r) => Path.Combine(Path.GetFullPath(r.Config["data"] ?? "GameServerData"), "ghosts");

	// DUserGhost: "file" and "time" (ms) always; "ghost" = a header section, then the uploaded records
	// (gameInit "0|car|pet|hash|time" first, whose fields 1 and 2 the game reads as car and pet).
	static Dictionary<string, object> RaceGhostJson(Req r, RaceEntry e)
	{
		var json = RaceUserJson(r, e.Uid);
		json["file"] = e.File;
		json["time"] = e.Time;
		string path = Path.Combine(RaceGhostDir(r), Path.GetFileName(e.File));
		if (e.File != "-" && File.Exists(path))
			json["ghost"] = e.File + "@" + Encoding.UTF8.GetString(File.ReadAllBytes(path));
		return json;
	}

	// Race tracks: the settings' raceTracks (names under maps/), else the normal stage track; a league races
	// track (league - 1) % count + 1. The map id is 30000 + track so its cache file is apart from stage maps.
	static string[] RaceTracks(Req r) => r.Config.GetSection("raceTracks").Get<string[]>() ?? new[] { "stage_normal" };

	static Dictionary<string, object> RaceMap(Req r, int track)
	{
		var names = RaceTracks(r);
		string name = names[(track - 1) % names.Length];
		using var doc = System.Text.Json.JsonDocument.Parse(File.ReadAllText(Path.Combine(r.Data.ServerDir, "maps", name + ".json")));
		var blocks = doc.RootElement.GetProperty("blocks");
		string text = blocks.ValueKind == System.Text.Json.JsonValueKind.String ? blocks.GetString() : blocks.GetRawText();
		return new() { ["id"] = (30000 + track).ToString(), ["file"] = name, ["hash"] = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text))) };
	}

	static Dictionary<string, object> RaceStageJson(Req r, RacePlay p, int ghostMax)
	{
		var stage = new Dictionary<string, object> {
			["id"] = p.Track, ["heart"] = r.Config.GetValue("raceHeart", 3), ["type"] = p.Type, ["turn"] = p.Turn,
			// ghostMax is the number of ghosts in this race (the game's places are 1..ghostMax + 1; a fail is the last).
			["ghostMax"] = Math.Min(ghostMax, p.Ghosts.Count), ["gfiles"] = string.Join("|", p.Ghosts.Select(g => g.File)),
			["ghosts"] = p.Ghosts.Select(g => (object)RaceGhostJson(r, g)).ToList(),
			["map"] = RaceMap(r, p.Track),
		};
		if (p.League > 0) stage["league"] = p.League;
		if (p.MsgId != "") stage["rtid"] = p.MsgId;
		return stage;
	}

	// The first RaceRewards row (in id order) whose name range holds the rank, read as the game's
	// RankRewardList reads it: "@key|a~b" rank <= b, "@key|n" rank == n, "@key|x|p" rank/total*100 <= p.
	static int RaceRewardRow(IEnumerable<(int Id, string Name)> rows, int rank, int total)
	{
		foreach (var (id, name) in rows) {
			var f = name.Split('|', '~');
			bool hit = name.Contains('~') ? rank <= int.Parse(f[2])
				: f.Length == 2 ? rank == int.Parse(f[1])
				: f.Length == 3 && total > 0 && (int)((float)rank / total * 100f) <= int.Parse(f[2]);
			if (hit) return id;
		}
		return 0;
	}

	static void RaceGrant(Account a, int type, int amount)
	{
		switch (type) {
			case 1: a.Coin += amount; break;
			case 2: a.Cube += amount; break;
			case 3: a.Bube += amount; break;
			case 4: case 5: case 6: a.Keys[type - 4] += amount; break;
			case 7: case 8: case 9: a.Keys[type - 7] += amount; break;
		}
	}

	// Weekly restart: an account whose score is from an earlier week gets that week's rank among the
	// accounts that raced it, the RaceRewards row of that rank granted, and its score restarted. The news is
	// kept until LOBBY_CHAPTER hands it on (rewardLeague). True when the score was restarted now.
	static bool RaceSettle(Req r, Account a)
	{
		long week = RaceWeekNow(r), old = a.RaceWeek;
		if (old == 0 || old >= week) return false;
		var scores = r.State.Accounts.Where(x => x.RaceWeek == old).Select(x => x.RaceScore)
			.Concat(r.State.Accounts.Where(x => x.RaceWeek != old && x.LeagueWeek == old).Select(x => x.LeagueScore)).ToList();
		int rank = 1 + scores.Count(s => s > a.RaceScore);
		var rows = Rows(r, "SELECT id, name, reward_type, reward_amount FROM RaceRewards ORDER BY id");
		int id = RaceRewardRow(rows.Select(x => (Convert.ToInt32(x["id"]), x["name"].ToString())), rank, scores.Count);
		var row = rows.Find(x => Convert.ToInt32(x["id"]) == id);
		if (row != null) RaceGrant(a, Convert.ToInt32(row["reward_type"]), Convert.ToInt32(row["reward_amount"]));
		a.LeagueWeek = old; a.LeagueScore = a.RaceScore; a.LeagueRank = rank;
		a.LeaguePending = $"{a.RaceScore}|{rank}|{id}";
		a.RaceScore = 0; a.RaceWeek = 0;
		return true;
	}

	// LOBBY_CHAPTER's rewardLeague: "new" 1 once after a restart, and "reward" when the week earned a row.
	static Dictionary<string, object> RaceLeagueNews(Req r, Account a)
	{
		RaceSettle(r, a);
		if (a.LeaguePending == "") return null;
		var news = new Dictionary<string, object> { ["new"] = 1 };
		if (!a.LeaguePending.EndsWith("|0")) news["reward"] = a.LeaguePending;
		a.LeaguePending = "";
		return news;
	}

	// GAME_RACE2_READY: the race messages this account got, the accounts that have a ghost to race, and
	// those still holding an unanswered message from this account.
	static Dictionary<string, object> Race2Ready(Req r)
	{
		var a = r.Me;
		if (a == null) return RaceRefuse(r, "unknown uid");
		RaceSettle(r, a);
		var messages = a.RaceMessages.Select(m => {
			var json = RaceUserJson(r, m.From);
			json["id"] = m.Id; json["turn"] = m.Turn; json["map"] = m.Track; json["created"] = m.Created;
			return (object)json;
		}).ToList();
		r.Result = "messages=" + messages.Count;
		return new() {
			["remain"] = (RaceWeekNow(r) + 1) * RaceWeekSeconds - r.Now,
			["messages"] = messages,
			["ghosts"] = r.State.Accounts.Where(x => x != a && x.RaceGhosts.Count > 0).Select(x => (object)x.Uid.ToString()).ToList(),
			["wait"] = r.State.Accounts.Where(x => x.RaceMessages.Exists(m => m.From == a.Uid)).Select(x => (object)x.Uid.ToString()).ToList(),
			["account"] = RaceAccountJson(r, a),
		};
	}

	static Dictionary<string, object> Race5Ready(Req r)
	{
		if (r.Me == null) return RaceRefuse(r, "unknown uid");
		RaceSettle(r, r.Me);
		return new() { ["account"] = RaceAccountJson(r, r.Me) };
	}

	static RaceEntry RaceEntryOf(RaceGhost g, int uid) => new() { Uid = uid, File = g.File, Time = g.Time };

	// GAME_RACE2_INIT: challenge (rtid = the friend's uid, "-uid" when racing the friend's ghost): the friend's
	// newest ghost, or the friend with no ghost; revenge (rtid = message id): the run that message holds;
	// vs5 (rtid = a record's time): the other racers of that record (an earlier run of this account among them).
	static Dictionary<string, object> Race2Init(Req r)
	{
		var a = r.Me;
		if (a == null) return RaceRefuse(r, "unknown uid");
		RaceSettle(r, a);
		int type = r.Int("raceType", RaceChallenge);
		string rtid = r.Get("rtid");
		var p = new RacePlay { Type = type, Track = 1 };
		if (type == RaceRevenge) {
			var m = a.RaceMessages.Find(x => x.Id == rtid);
			if (m == null) return RaceRefuse(r, "no message " + rtid);
			p.Opponent = m.From; p.Track = m.Track; p.Turn = m.Turn + 1; p.MsgId = m.Id;
			p.Ghosts = m.Racers.Where(x => x.Uid == m.From).ToList();
		} else if (type == RaceVs5) {
			var rec = a.RaceRecords.Find(x => x.Recorded.ToString() == rtid);
			if (rec == null) return RaceRefuse(r, "no record " + rtid);
			p.Track = rec.Track; p.League = rec.League;
			p.Ghosts = rec.Racers.Take(rec.Racers.Count - 1).Where(x => x.File != "-").ToList();   // the last racer is the record's own run
		} else {
			var friend = int.TryParse(rtid.TrimStart('-'), out int uid) ? r.State.Find(uid) : null;
			if (friend == null || friend == a) return RaceRefuse(r, "no friend " + rtid);
			p.Opponent = uid;
			var g = friend.RaceGhosts.LastOrDefault();
			if (g != null) p.Track = g.Track;
			p.Ghosts.Add(g != null ? RaceEntryOf(g, uid) : new RaceEntry { Uid = uid });
		}
		return RaceStart(r, a, p, type == RaceVs5 ? 4 : 1);
	}

	// GAME_RACE5_INIT: takes a race key; the league's track with up to four ghosts recorded on it: other
	// accounts' best runs first, then this account's own earlier runs, newest first.
	static Dictionary<string, object> Race5Init(Req r)
	{
		var a = r.Me;
		if (a == null) return RaceRefuse(r, "unknown uid");
		RaceSettle(r, a);
		int league = r.Int("league", 1);
		if (Rows(r, "SELECT id FROM RaceLeagues").All(x => Convert.ToInt32(x["id"]) != league))
			return RaceRefuse(r, "no league " + league);
		AccountJson(r, a);
		if (a.Keys[2] <= 0) return RaceRefuse(r, "no race key");
		a.Keys[2]--;
		int track = (league - 1) % RaceTracks(r).Length + 1;
		var p = new RacePlay { Type = RaceVs5, League = league, Track = track };
		p.Ghosts = r.State.Accounts.Where(x => x != a)
			.Select(x => x.RaceGhosts.Where(g => g.Track == track).OrderBy(g => g.Time).Select(g => RaceEntryOf(g, x.Uid)).FirstOrDefault())
			.Where(e => e != null).OrderBy(e => e.Time)
			.Concat(a.RaceGhosts.Where(g => g.Track == track).OrderByDescending(g => g.Created).Select(g => RaceEntryOf(g, a.Uid)))
			.Take(4).ToList();
		return RaceStart(r, a, p, 4);
	}

	static Dictionary<string, object> RaceStart(Req r, Account a, RacePlay p, int ghostMax)
	{
		p.Tx = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(8));
		p.Ghosts = p.Ghosts.Select(g => new RaceEntry { Uid = g.Uid, File = g.File, Time = g.Time }).ToList();
		a.RacePlay = p;
		var rac = RaceLobbyJson(r, a);
		rac["stage"] = RaceStageJson(r, p, ghostMax);
		r.Result = $"type={p.Type} track={p.Track} league={p.League} ghosts={string.Join(",", p.Ghosts.Select(g => g.Uid + ":" + g.File))}";
		// The run's car, pet and item settings as a stage start hands them (Game.InitData reads them), with the race lobby.
		var reply = PlayInfo(r, a, r.Get("boost", "000"), p.Tx);
		reply["rac"] = rac;
		reply["account"] = RaceAccountJson(r, a);
		return reply;
	}

	// Rank points by place (the last place, also a failed run's, gets the last value).
	static int RacePoints(int[] byPlace, int rank) => byPlace[Math.Clamp(rank, 1, byPlace.Length) - 1];

	static Dictionary<string, object> Race2Result(Req r) => RaceResult(r);
	static Dictionary<string, object> Race5Result(Req r) => RaceResult(r);

	// GAME_RACE2_RESULT / GAME_RACE5_RESULT: the rank the game sends (within the places handed out), rank points
	// from the settings' table for the race's type, the coins picked up, the uploaded ghost kept, the race
	// recorded, and for a challenge or revenge a message left to the opponent.
	static Dictionary<string, object> RaceResult(Req r)
	{
		var a = r.Me;
		var p = a?.RacePlay;
		if (p == null || r.Get("tx") != p.Tx) return RaceRefuse(r, "no race in play");
		bool reset = RaceSettle(r, a);
		int rankO = RaceRank(r, a), places = p.Type == RaceVs5 ? 5 : 2;
		int rank = Math.Clamp(r.Int("rank", places), 1, places);
		bool cleared = r.Files.TryGetValue("ghost", out var ghost) && ghost.Length > 0;
		int time = (int)Math.Round(double.Parse(r.Get("time", "0").Replace(',', '.'), CultureInfo.InvariantCulture) * 1000);
		int points = RacePoints(r.Config.GetSection(p.Type == RaceVs5 ? "racePoints5" : "racePoints2").Get<int[]>()
			?? (p.Type == RaceVs5 ? new[] { 30, 20, 10, 5, 0 } : new[] { 20, 0 }), rank);
		if (a.RaceWeek != RaceWeekNow(r)) { a.RaceWeek = RaceWeekNow(r); a.RaceScore = 0; }
		a.RaceScore += points;
		int coin = Math.Max(0, r.Int("coin"));
		a.Coin += coin;

		long recorded = Math.Max(r.Now, a.RaceRecords.Count > 0 ? a.RaceRecords[0].Recorded + 1 : 0);
		var own = new RaceEntry { Uid = a.Uid, Time = time, Finished = cleared };
		if (cleared) {
			own.File = $"{a.Uid}-{recorded}.txt";
			Directory.CreateDirectory(RaceGhostDir(r));
			File.WriteAllBytes(Path.Combine(RaceGhostDir(r), own.File), ghost);
			a.RaceGhosts.Add(new RaceGhost { File = own.File, Track = p.Track, Time = time, Created = recorded });
		}
		// "ranks": "uid,finished,time,file" per place, as the game saw the ghosts end.
		foreach (var place in r.Get("ranks").Split('|')) {
			var f = place.Split(',');
			var g = f.Length == 4 ? p.Ghosts.Find(x => x.Uid.ToString() == f[0] && x.File == f[3]) : null;
			if (g != null) g.Finished = f[1] == "1";
		}
		var racers = p.Ghosts.Append(own).ToList();
		a.RaceRecords.Insert(0, new RaceRecord { Recorded = recorded, Type = p.Type, League = p.League, Track = p.Track, Rank = rank, Time = time, Racers = racers });
		var opp = p.Type == RaceVs5 ? null : r.State.Find(p.Opponent);
		if (opp != null) {
			opp.RaceMessages.RemoveAll(m => m.From == a.Uid);
			opp.RaceMessages.Add(new RaceMessage { Id = $"{a.Uid}-{recorded}", From = a.Uid, Turn = p.Turn, Track = p.Track, Created = recorded, Racers = racers });
			a.RaceMessages.RemoveAll(m => m.Id == p.MsgId);
		}
		a.RacePlay = null;
		int rankN = RaceRank(r, a);
		r.Result = $"type={p.Type} rank={rank}/{places} cleared={cleared} time={time} points=+{points} score={a.RaceScore} rank {rankO}->{rankN} coin=+{coin}"
			+ (opp != null ? $" message to {opp.Uid}" : "");
		return QuestResult(r, new() {
			["rank"] = rank, ["coin"] = coin, ["rewardGame"] = new List<object>(), ["rankO"] = rankO, ["rankN"] = rankN,
			["resetPeriod"] = reset ? "1" : "0", ["rac"] = RaceLobbyJson(r, a), ["account"] = RaceAccountJson(r, a),
		});
	}

	// GAME_RACE_REPLAY: replayType 1 = an own record (rtid = its time), 2 = a race message (rtid = its id);
	// the racers whose runs were uploaded are replayed.
	static Dictionary<string, object> RaceReplay(Req r)
	{
		var a = r.Me;
		if (a == null) return RaceRefuse(r, "unknown uid");
		string rtid = r.Get("rtid");
		RacePlay p;
		if (r.Int("replayType", 1) == 2) {
			var m = a.RaceMessages.Find(x => x.Id == rtid);
			if (m == null) return RaceRefuse(r, "no message " + rtid);
			p = new RacePlay { Type = m.Turn == 0 ? RaceChallenge : RaceRevenge, Track = m.Track, Turn = m.Turn, Ghosts = m.Racers };
		} else {
			var rec = a.RaceRecords.Find(x => x.Recorded.ToString() == rtid);
			if (rec == null) return RaceRefuse(r, "no record " + rtid);
			p = new RacePlay { Type = rec.Type, League = rec.League, Track = rec.Track, Ghosts = rec.Racers };
		}
		p.Ghosts = p.Ghosts.Where(g => g.File != "-").ToList();
		var rac = RaceLobbyJson(r, a);
		rac["stage"] = RaceStageJson(r, p, Math.Max(0, p.Ghosts.Count - 1));
		r.Result = $"replay {rtid} ghosts={p.Ghosts.Count}";
		return new() { ["rac"] = rac };
	}

	static Dictionary<string, object> RaceRecords(Req r)
	{
		var a = r.Me;
		if (a == null) return RaceRefuse(r, "unknown uid");
		var records = a.RaceRecords.Take(r.Config.GetValue("raceRecordsShown", 20)).Select(x => (object)new Dictionary<string, object> {
			["recorded"] = x.Recorded, ["map"] = x.Track, ["rank"] = x.Rank, ["laptime"] = x.Time,
			["ghosts"] = x.Racers.Select(g => (object)RaceUserJson(r, g.Uid)).ToList(),
		}).ToList();
		r.Result = "records=" + records.Count;
		return new() { ["rac"] = RaceLobbyJson(r, a), ["records"] = records };
	}

	// GAME_RACE_RANK: this week's league, best score first (the first 100), and how many race in it.
	static Dictionary<string, object> RaceRanks(Req r)
	{
		var a = r.Me;
		if (a == null) return RaceRefuse(r, "unknown uid");
		RaceSettle(r, a);
		var league = RaceLeague(r);
		r.Result = "ranks=" + league.Count;
		return new() {
			["rac"] = RaceLobbyJson(r, a), ["rankTotal"] = league.Count,
			["ranks"] = league.Take(100).Select(x => (object)RaceUserJson(r, x.Uid)).ToList(),
		};
	}
}
