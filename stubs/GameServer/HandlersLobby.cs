// Stand-in for the game server and CDN: the inventory (car and pet choice, collection rewards), quests, and the
// lobby's other screens (attendance, pot, friends and keys, mail, push flags, nickname, coupon, unregister,
// promotion and abuse reports, the notice list and pages).
using System.Buffers.Binary;
using System.IO.Compression;
using System.Net;
using System.Text;
using Microsoft.Data.Sqlite;

// The rows of the shipped database that these handlers answer from, read once from the built ldb file.
class LobbyDb
{
	public record Unit(int Mid, bool Reward);
	public record Group(int[] Units, int Cond);
	public record Quest(int Id, int Type, int Limit, int[] Reward);

	public Dictionary<int, Unit>[] Units = { new(), new() };          // [cpe - 1] pid -> unit (1 car, 2 pet)
	public Dictionary<int, Group>[] Groups = { new(), new() };        // [cpe - 1] group id -> units, cond
	public Dictionary<(int, int), int>[] PotCoins = { new(), new() }; // [cpe - 1] (group, level) -> coin skill %
	public List<Quest> Quests = new();

	// The number a localization key carries as its last argument ("@QUEST_SCORE|10000" -> 10000).
	static int Arg(string key) => int.TryParse(key.Split('|')[^1], out int n) ? n : 0;

	public LobbyDb(string file)
	{
		using var db = new SqliteConnection("Data Source=" + file + ";Mode=ReadOnly;Pooling=False");
		db.Open();
		string[] kinds = { "Car", "Pet" };
		for (int i = 0; i < 2; i++) {
			Rows(db, $"SELECT pid, mid, is_reward FROM {kinds[i]}s", x => Units[i][x.GetInt32(0)] = new(x.GetInt32(1), x.GetInt32(2) == 1));
			Rows(db, $"SELECT group_id, units, cond FROM {kinds[i]}Collections", x =>
				Groups[i][x.GetInt32(0)] = new(x.GetString(1).Split(',').Select(int.Parse).ToArray(), x.GetInt32(2)));
			// A level's second skill, when shown and the coin skill, raises the lobby pot's coins by its percent.
			Rows(db, $"SELECT group_id, level, icon2, desc2, show2 FROM {kinds[i]}CollectionSkills", x => {
				if (x.GetInt32(4) == 1 && x.GetString(2) == "skill_coin") PotCoins[i][(x.GetInt32(0), x.GetInt32(1))] = Arg(x.GetString(3));
			});
		}
		// A quest's goal is the number its name shows.
		Rows(db, "SELECT id, quest_type, name, reward_type, reward_param, reward_amount FROM Quests ORDER BY order_key", x =>
			Quests.Add(new(x.GetInt32(0), x.GetInt32(1), Arg(x.GetString(2)), new[] { x.GetInt32(3), x.GetInt32(4), x.GetInt32(5) })));
	}

	static void Rows(SqliteConnection db, string sql, Action<SqliteDataReader> row)
	{
		using var cmd = db.CreateCommand();
		cmd.CommandText = sql;
		using var r = cmd.ExecuteReader();
		while (r.Read()) row(r);
	}

	// Units of a group that the account owns, and its reward unit (0 when the group has none).
	public int Owned(Account a, int cpe, int gid) => Groups[cpe - 1][gid].Units.Count((cpe == 1 ? a.Cars : a.Pets).Contains);
	public int RewardUnit(int cpe, int gid) => Groups[cpe - 1][gid].Units.FirstOrDefault(u => Units[cpe - 1].TryGetValue(u, out var x) && x.Reward);
}

static partial class Handlers
{
	static LobbyDb lobbyDb;

	static LobbyDb LobbyData(Req r) => lobbyDb ??= new LobbyDb(Path.Combine(Path.GetFullPath(r.Config["data"] ?? "GameServerData"), "ldb", r.Data.DbVersion + ".sqlite"));

	static int LobbyToday(long now) => int.Parse(DateTimeOffset.FromUnixTimeSeconds(now).ToString("yyyyMMdd"));

	static Dictionary<string, object> LobbyRefuse(Req r, string why)
	{
		r.Result = "refused: " + why;
		return new() { ["success"] = 1 };
	}

	static Dictionary<string, object> LobbyNoAccount(Req r)
	{
		r.Result = "unknown uid";
		return new() { ["error"] = "1" };
	}

	// The account as AccountJson writes it, with the lobby pot (DUserMe reads "pot" as TYPE_REWARD name -> amount).
	static Dictionary<string, object> LobbyAccount(Req r, Account a)
	{
		var json = AccountJson(r, a);
		json["pot"] = new Dictionary<string, object> { ["coin"] = PotCoins(r, a) };
		return json;
	}

	static Dictionary<string, object> LobbyBadge(Req r, Account a) => new() {
		["gift"] = LiveMails(r, a).Count(),
		["quest"] = LobbyData(r).Quests.Count(q => QuestStatus(a, q) == 1),
	};

	// Rewards the account keeps (TYPE_REWARD): money, keys (paid and free, one type or all three), cars and pets,
	// boosters, revives and gacha tickets (Items).
	static bool LobbyGrant(Req r, Account a, int[] rw)
	{
		int rt = rw[0], rp = rw[1], ra = rw[2];
		switch (rt) {
			case 1: a.Coin += ra; return true;
			case 2: a.Cube += ra; return true;
			case 3: a.Bube += ra; return true;
			case >= 4 and <= 9: a.Keys[(rt - 4) % 3] += ra; return true;
			case 10: for (int i = 0; i < 3; i++) a.Keys[i] += ra; return true;
			case 41 or 42:
				var list = rt == 41 ? a.Cars : a.Pets;
				if (!LobbyData(r).Units[rt - 41].ContainsKey(rp)) return false;
				if (!list.Contains(rp)) list.Add(rp);
				return true;
			case (>= 21 and <= 25) or 63 or 64: a.Items[rt] = a.Items.GetValueOrDefault(rt) + ra; return true;
		}
		return false;
	}

	// ---- inventory ----

	// nc: the car to play with, np: the pet; only an owned one is taken.
	static Dictionary<string, object> UserCpe(Req r)
	{
		var a = r.Me;
		if (a == null) return LobbyNoAccount(r);
		int nc = r.Int("nc"), np = r.Int("np");
		if (nc > 0 && !a.Cars.Contains(nc)) return LobbyRefuse(r, $"car {nc} not owned");
		if (np > 0 && !a.Pets.Contains(np)) return LobbyRefuse(r, $"pet {np} not owned");
		if (nc > 0) a.Car = nc;
		if (np > 0) a.Pet = np;
		r.Result = $"car={a.Car} pet={a.Pet}";
		return new() { ["account"] = LobbyAccount(r, a) };
	}

	// cpe 1 cars / 2 pets, gid the collection: once the account owns cond units of it, its reward unit is added.
	static Dictionary<string, object> CollectionGet(Req r)
	{
		var a = r.Me;
		if (a == null) return LobbyNoAccount(r);
		int cpe = r.Int("cpe"), gid = r.Int("gid");
		var db = LobbyData(r);
		if (cpe is not (1 or 2) || !db.Groups[cpe - 1].TryGetValue(gid, out var g)) return LobbyRefuse(r, $"no collection {cpe}/{gid}");
		int reward = db.RewardUnit(cpe, gid), owned = db.Owned(a, cpe, gid);
		var list = cpe == 1 ? a.Cars : a.Pets;
		if (reward == 0 || list.Contains(reward)) return LobbyRefuse(r, $"collection {cpe}/{gid} has no reward left");
		if (owned < g.Cond) return LobbyRefuse(r, $"collection {cpe}/{gid} at {owned}/{g.Cond}");
		list.Add(reward);
		r.Result = $"collection {cpe}/{gid} reward unit {reward}";
		return new() { ["account"] = LobbyAccount(r, a) };
	}

	// ---- quests ----

	static int QuestStatus(Account a, LobbyDb.Quest q) =>
		a.QuestsTaken.Contains(q.Id) ? 2 : a.QuestScores.GetValueOrDefault(q.Type) >= q.Limit ? 1 : 0;

	// cq "1" asks for every quest; otherwise taken ones are left out.
	static Dictionary<string, object> QuestList(Req r)
	{
		var a = r.Me;
		if (a == null) return LobbyNoAccount(r);
		var items = LobbyData(r).Quests.Where(q => r.Get("cq") == "1" || QuestStatus(a, q) != 2).Select(q => (object)new Dictionary<string, object> {
			["id"] = q.Id, ["score"] = Math.Min(a.QuestScores.GetValueOrDefault(q.Type), q.Limit), ["limit"] = q.Limit, ["status"] = QuestStatus(a, q),
		}).ToList();
		r.Result = "quests=" + items.Count;
		return new() { ["items"] = items, ["badge"] = LobbyBadge(r, a) };
	}

	static Dictionary<string, object> QuestGet(Req r)
	{
		var a = r.Me;
		if (a == null) return LobbyNoAccount(r);
		var q = LobbyData(r).Quests.Find(x => x.Id == r.Int("quest"));
		if (q == null || QuestStatus(a, q) != 1) return LobbyRefuse(r, $"quest {r.Get("quest")} not finished or taken");
		if (!LobbyGrant(r, a, q.Reward)) return LobbyRefuse(r, $"quest {q.Id} reward type {q.Reward[0]} not kept");
		a.QuestsTaken.Add(q.Id);
		r.Result = $"quest {q.Id} reward {string.Join(",", q.Reward)}";
		return new() { ["account"] = LobbyAccount(r, a), ["badge"] = LobbyBadge(r, a) };
	}

	// Quest progress from a run's result (stage, crazy and race results send these fields): score (max_score 28),
	// lc = "signs,perfect,good,bad,hits,revives,combo" (turn3/2/1 24-26, hit_obs 29, max_combo 27) and the action log
	// al, whose stats part counts "6|code" field items and pickables (get_item 16) and "9|tid" crashed obstacles
	// (crash_obs 30). Quests that became finished go out in nqc. The result handlers return the reply through it.
	public static Dictionary<string, object> QuestResult(Req r, Dictionary<string, object> reply)
	{
		var a = r.Me;
		if (a == null) return reply;
		var before = LobbyData(r).Quests.Where(q => QuestStatus(a, q) == 0).ToList();
		var s = a.QuestScores;
		void Add(int type, int n) => s[type] = s.GetValueOrDefault(type) + n;
		s[28] = Math.Max(s.GetValueOrDefault(28), r.Int("score"));
		var lc = r.Get("lc").Split(',').Select(x => int.TryParse(x, out int n) ? n : 0).ToArray();
		if (lc.Length >= 7) {
			Add(24, lc[1]); Add(25, lc[2]); Add(26, lc[3]); Add(29, lc[4]);
			s[27] = Math.Max(s.GetValueOrDefault(27), lc[6]);
		}
		foreach (var run in Uri.UnescapeDataString(r.Get("al")).Split("[/]")) {
			var parts = run.Split("[+]");
			if (parts.Length < 5) continue;
			foreach (var stat in parts[4].Split('@').Skip(1)) {
				var f = stat.Split('|');
				if (f.Length == 3 && int.TryParse(f[2], out int n))
					if (f[0] == "6") Add(16, n); else if (f[0] == "9") Add(30, n);
			}
		}
		var done = before.Where(q => QuestStatus(a, q) == 1).Select(q => q.Id).ToList();
		if (done.Count > 0) reply["nqc"] = string.Join(",", done);
		reply["badge"] = LobbyBadge(r, a);
		return reply;
	}

	// ---- attendance and events ----

	static bool LobbyEventOpen(Req r) => r.Config.GetSection("attendance").GetChildren().Any();

	// The attendance event (et 1 attend, st 1 day): one reward a day, in order, from the list in appsettings; the
	// list starts over after its last day and each month. take: grant today's reward if it was not taken today.
	static Dictionary<string, object> LobbyAttend(Req r, Account a, bool take)
	{
		var rewards = r.Config.GetSection("attendance").Get<int[][]>() ?? Array.Empty<int[]>();
		int today = LobbyToday(r.Now);
		var earned = new List<object>();
		if (a.AttendDay != today && (a.AttendStep >= rewards.Length || a.AttendDay / 100 != today / 100)) a.AttendStep = 0;
		if (take && a.AttendDay != today && rewards.Length > 0) {
			LobbyGrant(r, a, rewards[a.AttendStep]);
			a.AttendStep++;
			a.AttendDay = today;
			earned.Add(a.AttendStep);
		}
		var now = DateTimeOffset.FromUnixTimeSeconds(r.Now);
		long monthEnd = new DateTimeOffset(now.Year, now.Month, 1, 0, 0, 0, TimeSpan.Zero).AddMonths(1).ToUnixTimeSeconds();
		return new() {
			["et"] = 1, ["st"] = 1, ["step"] = a.AttendStep, ["score"] = a.AttendStep, ["remain"] = monthEnd - r.Now,
			["items"] = rewards.Select((rw, i) => (object)new Dictionary<string, object> { ["rt"] = rw[0], ["rp"] = rw[1], ["ra"] = rw[2], ["cond"] = i + 1 }).ToList(),
			["new"] = earned,
		};
	}

	// The second claim of a day earns nothing: the event comes back with no new step.
	static Dictionary<string, object> EventClaim(Req r)
	{
		var a = r.Me;
		if (a == null) return LobbyNoAccount(r);
		if (!LobbyEventOpen(r)) return new() { ["events"] = new List<object>() };
		var ev = LobbyAttend(r, a, true);
		r.Result = ((List<object>)ev["new"]).Count > 0 ? $"attendance day {a.AttendStep} taken" : "attendance refused: already taken today";
		return new() { ["events"] = new List<object> { ev }, ["account"] = LobbyAccount(r, a) };
	}

	// ---- lobby pot ----

	// Each day the pot gains potCoinsPerDay coins, raised by the percent of the coin skills ("Coins +n%") of the
	// account's collection levels, for up to potMaxDays days.
	static int PotCoins(Req r, Account a)
	{
		if (a.PotTime == 0) a.PotTime = r.Now;
		var db = LobbyData(r);
		int percent = 100;
		for (int cpe = 1; cpe <= 2; cpe++)
			foreach (int gid in db.Groups[cpe - 1].Keys)
				percent += db.PotCoins[cpe - 1].GetValueOrDefault((gid, db.Owned(a, cpe, gid)));
		long days = Math.Min((r.Now - a.PotTime) / 86400, r.Config.GetValue("potMaxDays", 3));
		return (int)(r.Config.GetValue("potCoinsPerDay", 50) * percent / 100 * days);
	}

	static Dictionary<string, object> PotGet(Req r)
	{
		var a = r.Me;
		if (a == null) return LobbyNoAccount(r);
		int coins = PotCoins(r, a);
		if (coins == 0) return LobbyRefuse(r, "pot empty");
		a.Coin += coins;
		a.PotTime = r.Now;
		r.Result = $"pot coin {coins}";
		return new() { ["account"] = LobbyAccount(r, a) };
	}

	// ---- friends and keys ----

	static string FriendPt(Req r) => r.Config["friendPlatform"] ?? "0";

	static string FriendPid(Req r, Account f) => f.Platforms.Find(p => p.Pt == FriendPt(r))?.Pid ?? "U" + f.Uid;

	static long Cooldown(Req r, Dictionary<int, long> sent, int uid) =>
		Math.Max(0, sent.GetValueOrDefault(uid) + r.Config.GetValue("friendKeySeconds", 86400L) - r.Now);

	static Dictionary<string, object> FriendJson(Req r, Account me, Account f)
	{
		return ProfileJson(r, f, new() {
			["uid"] = f.Uid.ToString(), ["pt"] = FriendPt(r), ["pid"] = FriendPid(r, f), ["nick"] = f.Nick, ["face"] = f.Face,
			["sms"] = f.Sms, ["push"] = f.Push, ["public"] = f.Public,
			["send"] = Cooldown(r, me.KeySent, f.Uid), ["ask"] = Cooldown(r, me.KeyAsked, f.Uid),
		});
	}

	// What a profile (PanelFriendInfo) reads of another account: car and pet as model ids, their counts, cleared stage, stars.
	static Dictionary<string, object> ProfileJson(Req r, Account u, Dictionary<string, object> json)
	{
		var db = LobbyData(r);
		json["car"] = db.Units[0].GetValueOrDefault(u.Car)?.Mid ?? 0; json["pet"] = db.Units[1].GetValueOrDefault(u.Pet)?.Mid ?? 0;
		json["cars"] = u.Cars.Count; json["pets"] = u.Pets.Count; json["stage"] = u.FinalClearedStage; json["stars"] = u.Stars;
		return json;
	}

	// Every account has the held friend account (made here, once, when there is none) as a friend.
	static List<object> LobbyFriends(Req r, Account a)
	{
		var bot = r.State.Accounts.Find(x => x.Bot);
		if (bot == null) {
			bot = new Account { Uid = r.State.NextUid++, Bot = true, Created = r.Now, Nick = r.Config["friendNick"] ?? "Friend", Push = 1 };
			bot.Platforms.Add(new Platform { Pt = FriendPt(r), Pid = "friend" + bot.Uid });
			bot.Car = r.Data.Cars.LastOrDefault();
			bot.Pet = r.Data.Pets.LastOrDefault();
			if (bot.Car > 0) bot.Cars.Add(bot.Car);
			if (bot.Pet > 0) bot.Pets.Add(bot.Pet);
			r.State.Accounts.Add(bot);
			Console.WriteLine($"friend account uid={bot.Uid} made");
		}
		if (a != bot && !a.Friends.Contains(bot.Uid)) {
			a.Friends.Add(bot.Uid);
			bot.Friends.Add(a.Uid);
		}
		return a.Friends.Select(r.State.Find).Where(f => f != null).Select(f => (object)FriendJson(r, a, f)).ToList();
	}

	// "friend": the client's comma list of uids, or "P<pid>" for friends known by platform id.
	static IEnumerable<Account> FriendsIn(Req r, Account a) =>
		a.Friends.Select(r.State.Find).Where(f => f != null && r.Get("friend").Split(',').Any(id => id == f.Uid.ToString() || id == "P" + FriendPid(r, f)));

	static Dictionary<string, object> FriendList(Req r)
	{
		var a = r.Me;
		if (a == null) return LobbyNoAccount(r);
		var list = LobbyFriends(r, a);
		r.Result = "friends=" + list.Count;
		return new() { ["friends"] = list, ["badge"] = LobbyBadge(r, a) };
	}

	static void Deliver(Req r, Account to, Account from, string type, int[] reward)
	{
		// The held friend account never signs in, so the server answers its key requests for it at once.
		if (to.Bot) {
			if (type == "R") Deliver(r, from, to, "S", r.Config.GetSection("friendKey").Get<int[]>());
			return;
		}
		to.Mails.Add(new Mail { Id = to.NextMailId++, Type = type, From = from.Uid, Nick = from.Nick, Sent = r.Now, Reward = reward,
			Msg = type == "S" ? "@UI_DYN_MAIL_TITLE_3|{0}" : "@UI_DYN_MAIL_TITLE_1|{0}" });
		Console.WriteLine($"mail {type} uid={from.Uid} -> uid={to.Uid}");
	}

	// A key (friendKey reward) goes as mail to each listed friend whose cool-down is over.
	static Dictionary<string, object> FriendSendBattery(Req r) => FriendKey(r, "S", r.Me?.KeySent);

	// A key request goes as mail to each listed friend; reading it sends the key back.
	static Dictionary<string, object> FriendRequestBattery(Req r) => FriendKey(r, "R", r.Me?.KeyAsked);

	static Dictionary<string, object> FriendKey(Req r, string type, Dictionary<int, long> sent)
	{
		var a = r.Me;
		if (a == null) return LobbyNoAccount(r);
		var result = new List<object>();
		foreach (var f in FriendsIn(r, a).ToList()) {
			if (Cooldown(r, sent, f.Uid) == 0) {
				sent[f.Uid] = r.Now;
				Deliver(r, f, a, type, type == "S" ? r.Config.GetSection("friendKey").Get<int[]>() : null);
			}
			result.Add(FriendJson(r, a, f));
		}
		r.Result = $"{type} to {result.Count}";
		return new() { ["result"] = result, ["badge"] = LobbyBadge(r, a) };
	}

	// Invitations go to platform friends not in the game (by pid); the server only keeps who was invited.
	static Dictionary<string, object> FriendInvite(Req r)
	{
		var a = r.Me;
		if (a == null) return LobbyNoAccount(r);
		var pids = r.Get("friend").Split(',', StringSplitOptions.RemoveEmptyEntries);
		foreach (var pid in pids)
			if (!a.Invited.Contains(pid)) a.Invited.Add(pid);
		r.Result = "invited " + pids.Length;
		return new() { ["result"] = pids.Select(p => (object)new Dictionary<string, object> { ["pid"] = p }).ToList() };
	}

	// ---- mail ----

	static IEnumerable<Mail> LiveMails(Req r, Account a) => a.Mails.Where(m => MailRemain(r, m) > 0);

	static long MailRemain(Req r, Mail m) => m.Sent + r.Config.GetValue("mailDays", 7) * 86400L - r.Now;

	static Dictionary<string, object> MailList(Req r)
	{
		var a = r.Me;
		if (a == null) return LobbyNoAccount(r);
		a.Mails.RemoveAll(m => MailRemain(r, m) <= 0);
		var items = a.Mails.Select(m => {
			var json = new Dictionary<string, object> { ["id"] = m.Id.ToString(), ["type"] = m.Type, ["msg"] = m.Msg, ["rem"] = MailRemain(r, m), ["nick"] = m.Nick };
			if (m.Reward != null) json["reward"] = new Dictionary<string, object> { ["rt"] = m.Reward[0], ["rp"] = m.Reward[1], ["ra"] = m.Reward[2] };
			return (object)json;
		}).ToList();
		r.Result = "mails=" + items.Count;
		return new() { ["items"] = items, ["badge"] = LobbyBadge(r, a) };
	}

	// Reading takes the mail's reward into the account; reading a key request sends the asker a key.
	static Dictionary<string, object> MailRead(Req r)
	{
		var a = r.Me;
		if (a == null) return LobbyNoAccount(r);
		var m = LiveMails(r, a).FirstOrDefault(x => x.Id.ToString() == r.Get("mail"));
		if (m == null) return LobbyRefuse(r, $"no mail {r.Get("mail")}");
		if (m.Reward != null && !LobbyGrant(r, a, m.Reward)) return LobbyRefuse(r, $"mail reward type {m.Reward[0]} not kept");
		a.Mails.Remove(m);
		var from = r.State.Find(m.From);
		if (m.Type == "R" && from != null) Deliver(r, from, a, "S", r.Config.GetSection("friendKey").Get<int[]>());
		r.Result = $"mail {m.Id} {m.Type} read" + (m.Reward != null ? " reward " + string.Join(",", m.Reward) : "");
		return new() { ["account"] = LobbyAccount(r, a), ["badge"] = LobbyBadge(r, a) };
	}

	// ---- settings ----

	// push: UserStorage's packed day/night flag; sms and public when sent.
	static Dictionary<string, object> UserAlarm(Req r)
	{
		var a = r.Me;
		if (a == null) return LobbyNoAccount(r);
		a.Push = r.Int("push", a.Push);
		a.Sms = r.Int("sms", a.Sms);
		a.Public = r.Int("public", a.Public);
		r.Result = $"push={a.Push} sms={a.Sms} public={a.Public}";
		return new() { ["account"] = LobbyAccount(r, a) };
	}

	// nc "1": taken; "0": refused (empty, longer than nickMax, or holding a word of nickBanned).
	static Dictionary<string, object> UserNick(Req r)
	{
		var a = r.Me;
		if (a == null) return LobbyNoAccount(r);
		string nick = Uri.UnescapeDataString(r.Get("nick").Replace('+', ' ')).Trim();
		var banned = r.Config.GetSection("nickBanned").Get<string[]>() ?? Array.Empty<string>();
		bool ok = nick.Length > 0 && nick.Length <= r.Config.GetValue("nickMax", 12) && !banned.Any(w => nick.Contains(w, StringComparison.OrdinalIgnoreCase));
		if (ok) a.Nick = nick;
		r.Result = (ok ? "nick " : "nick refused ") + nick;
		return new() { ["nc"] = ok ? "1" : "0", ["account"] = LobbyAccount(r, a) };
	}

	// result: 0 taken, 1 unknown, 2 expired, 3 already used (the @UDW_C<n> messages). Coupons are in appsettings.
	static Dictionary<string, object> Coupon(Req r)
	{
		var a = r.Me;
		if (a == null) return LobbyNoAccount(r);
		string code = r.Get("coupon").Trim();
		var c = r.Config.GetSection("coupons").GetChildren().FirstOrDefault(x => x.Key == code);
		int result = c == null ? 1
			: int.Parse(c["until"] ?? "99991231") < LobbyToday(r.Now) ? 2
			: a.Coupons.Contains(code) ? 3
			: LobbyGrant(r, a, c.GetSection("reward").Get<int[]>()) ? 0 : 1;
		if (result == 0) a.Coupons.Add(code);
		r.Result = $"coupon '{code}' result={result}";
		return new() { ["result"] = result, ["account"] = LobbyAccount(r, a) };
	}

	// The account is gone, with its friendships and the mail it sent; the next sign-in makes a new one.
	static Dictionary<string, object> UserUnreg(Req r)
	{
		var a = r.Me;
		if (a == null) return LobbyNoAccount(r);
		r.State.Accounts.Remove(a);
		foreach (var x in r.State.Accounts) {
			x.Friends.Remove(a.Uid);
			x.Mails.RemoveAll(m => m.From == a.Uid);
		}
		r.Result = $"uid={a.Uid} unregistered";
		return new();
	}

	static Dictionary<string, object> XPromotion(Req r)
	{
		var a = r.Me;
		if (a == null) return LobbyNoAccount(r);
		string app = r.Get("appid");
		if (!a.Promotions.Contains(app)) a.Promotions.Add(app);
		r.Result = "promotion " + app;
		return new();
	}

	// The install reward (appsettings "promotionReward"), once for each promoted app the account was sent to
	// (X_PROMOTION) that the lobby's request reports installed ("apps", joined by '|').
	static List<object> LobbyPromotionRewards(Req r, Account a)
	{
		var rw = r.Config.GetSection("promotionReward").Get<int[]>();
		var cpr = new List<object>();
		foreach (string app in r.Get("apps").Split('|').Where(x => a.Promotions.Contains(x) && !a.PromotionsRewarded.Contains(x)))
			if (LobbyGrant(r, a, rw)) {
				a.PromotionsRewarded.Add(app);
				cpr.Add(new Dictionary<string, object> { ["rt"] = rw[0], ["rp"] = rw[1], ["ra"] = rw[2], ["appId"] = app });
			}
		return cpr;
	}

	static Dictionary<string, object> AbusingLog(Req r)
	{
		r.Result = "abusing type=" + r.Get("type");
		Console.WriteLine($"ABUSING uid={r.Me?.Uid} type={r.Get("type")} at {DateTimeOffset.FromUnixTimeSeconds(r.Now):u}");
		return new();
	}

	// ---- notices ----

	// The notices in appsettings ("notices": title, text, color, stamp): the image list (GetNoticeList, the "events"
	// ahead of them), the lobby notice count and newest stamp (lobbyinfo), the web list pages, one page and one plain
	// image per notice or event.
	public static void MapNotices(WebApplication app, IConfiguration config, string host)
	{
		var notices = config.GetSection("notices").GetChildren().ToList();
		var events = config.GetSection("events").GetChildren().ToList();
		string root = "https://" + host;
		object List(List<IConfigurationSection> list, string kind) =>
			new { List = list.Select((n, i) => new { Link = $"{root}/udw/{kind}.php?id={i + 1}", URL = $"{root}/cdn/{kind}/{i + 1}.png" }) };
		app.MapGet("/udw/GetNoticeList.php", () => Results.Text(System.Text.Json.JsonSerializer.Serialize(new {
			Event = List(events, "event"), Notice = List(notices, "notice"),
		}), "application/json"));
		app.MapGet("/udw/lobbyinfo.php", () => Results.Text(System.Text.Json.JsonSerializer.Serialize(new {
			data = new { lobby_count = notices.Count, latest_stamp = notices.Select(n => n.GetValue("stamp", 0)).DefaultIfEmpty(0).Max() },
		}), "application/json"));
		string Page(IEnumerable<IConfigurationSection> list) => "<html><body>" + string.Concat(list.Select(n =>
			$"<h2>{WebUtility.HtmlEncode(n["title"])}</h2><p>{WebUtility.HtmlEncode(n["text"])}</p>")) + "</body></html>";
		foreach (var page in new[] { "/udw/list.php", "/udw/lobbylist.php" })
			app.MapGet(page, () => Results.Content(Page(notices), "text/html"));
		foreach (var (kind, list) in new[] { ("notice", notices), ("event", events) }) {
			app.MapGet($"/udw/{kind}.php", (int id) => id >= 1 && id <= list.Count ? Results.Content(Page(list.Skip(id - 1).Take(1)), "text/html") : Results.NotFound());
			app.MapGet($"/cdn/{kind}/{{id:int}}.png", (int id) => {
				if (id < 1 || id > list.Count) return Results.NotFound();
				var rgb = Convert.FromHexString((list[id - 1]["color"] ?? "#336699").TrimStart('#'));
				return Results.Bytes(NoticePng(256, 128, rgb), "image/png");
			});
		}
	}

	// The exit prompt's promotion (PanelExitApp): its page and link from the settings, its image a blank one served here.
	public static void MapEnding(WebApplication app, IConfiguration config, string host)
	{
		app.MapGet("/udw/GetEndingInfo.php", () => Results.Text(System.Text.Json.JsonSerializer.Serialize(new {
			ImageURL = $"https://{host}/cdn/ending.png", PageURL = config["ending:page"], LinkURL = config["ending:link"],
		}), "application/json"));
		app.MapGet("/cdn/ending.png", () => Results.Bytes(NoticePng(256, 128, new byte[] { 255, 255, 255 }), "image/png"));
	}

	// A one-colour RGB PNG (zlib-compressed rows, each with filter byte 0).
	public static byte[] NoticePng(int w, int h, byte[] rgb)
	{
		var raw = new byte[(w * 3 + 1) * h];
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++)
				rgb.CopyTo(raw, y * (w * 3 + 1) + 1 + x * 3);
		var z = new MemoryStream();
		using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw);
		var png = new MemoryStream();
		png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		var ihdr = new byte[13];
		BinaryPrimitives.WriteInt32BigEndian(ihdr, w);
		BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), h);
		ihdr[8] = 8; ihdr[9] = 2;
		PngChunk(png, "IHDR", ihdr);
		PngChunk(png, "IDAT", z.ToArray());
		PngChunk(png, "IEND", Array.Empty<byte>());
		return png.ToArray();
	}

	static void PngChunk(Stream s, string type, byte[] data)
	{
		var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
		var num = new byte[4];
		BinaryPrimitives.WriteInt32BigEndian(num, data.Length);
		s.Write(num);
		s.Write(body);
		uint crc = 0xFFFFFFFF;
		foreach (byte b in body) {
			crc ^= b;
			for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (0u - (crc & 1)));
		}
		BinaryPrimitives.WriteUInt32BigEndian(num, ~crc);
		s.Write(num);
	}
}
