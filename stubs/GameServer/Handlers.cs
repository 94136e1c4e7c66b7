// Stand-in for the game server and CDN: one small handler per API key, each computing its reply from the
// request's fields and the kept accounts, with the fields and types that the game's readers take.
using System.Security.Cryptography;

class Req
{
	public Dictionary<string, string> P = new();
	public Dictionary<string, byte[]> Files = new();   // multipart file fields by name
	public Account Me;
	public State State;
	public GameData Data;
	public IConfiguration Config;
	public long Now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	public string Result = "ok";

	public string Get(string key, string fallback = "") => P.TryGetValue(key, out var v) ? v : fallback;
	public int Int(string key, int fallback = 0) => int.TryParse(Get(key), out var v) ? v : fallback;
}

static partial class Handlers
{
	// php file under /api/ -> (API key as Constants.API names it, handler)
	public static readonly Dictionary<string, (string Key, Func<Req, Dictionary<string, object>> Run)> Api = new() {
		["ping.php"] = ("PING", Ping),
		["bundle.php"] = ("BUNDLE", Bundle),
		["check.php"] = ("CHECK", Check),
		["init.php"] = ("INIT", Init),
		["lobby_chapter.php"] = ("LOBBY_CHAPTER", LobbyChapter),
		["game_stage_ready.php"] = ("GAME_STAGE_READY", GameStageReady),
		["game_stage_init.php"] = ("GAME_STAGE_INIT", GameStageInit),
		["game_stage_clear.php"] = ("GAME_STAGE_CLEAR", GameStageClear),
		["game_stage_fail.php"] = ("GAME_STAGE_FAIL", GameStageFail),
		["shopp_retry_revive.php"] = ("ITEM_BUY_RETRY_REVIVE", ItemBuyRetryRevive),
		["watch_ad.php"] = ("WATCH_AD", WatchAd),
		["z_stage_set.php"] = ("DEBUG_STAGE_OPEN", DebugStageOpen),
		["lobby_crazy.php"] = ("LOBBY_CRAZY", LobbyCrazy),
		["game_crazy_ready.php"] = ("GAME_CRAZY_READY", GameCrazyReady),
		["game_crazy_init.php"] = ("GAME_CRAZY_INIT", GameCrazyInit),
		["game_crazy_clear.php"] = ("GAME_CRAZY_CLEAR", GameCrazyClear),
		["game_crazy_fail.php"] = ("GAME_CRAZY_FAIL", GameCrazyFail),
		["shopp_retry_crazy.php"] = ("ITEM_BUY_RETRY_CRAZY", ItemBuyRetryCrazy),
		["game_race2_ready.php"] = ("GAME_RACE2_READY", Race2Ready),
		["game_race2_init.php"] = ("GAME_RACE2_INIT", Race2Init),
		["game_race2_result.php"] = ("GAME_RACE2_RESULT", Race2Result),
		["game_race5_ready.php"] = ("GAME_RACE5_READY", Race5Ready),
		["game_race5_init.php"] = ("GAME_RACE5_INIT", Race5Init),
		["game_race5_result.php"] = ("GAME_RACE5_RESULT", Race5Result),
		["game_race_replay.php"] = ("GAME_RACE_REPLAY", RaceReplay),
		["game_race_record.php"] = ("GAME_RACE_RECORD", RaceRecords),
		["game_race_rank.php"] = ("GAME_RACE_RANK", RaceRanks),
		["shop_cube.php"] = ("SHOP_CUBE", ShopCube),
		["store_verify.php"] = ("STORE_VERIFY", StoreVerify),
		["shop_coin.php"] = ("SHOP_COIN", ShopCoin),
		["shopp_coin.php"] = ("BUY_COIN", BuyCoin),
		["shopp_coin2.php"] = ("BUY_COIN_AMOUNT", BuyCoinAmount),
		["shop_event.php"] = ("SHOP_EVENT", ShopEvent),
		["shopp_event.php"] = ("BUY_EVENT", BuyEvent),
		["shopp_battery.php"] = ("BUY_BATTERY", BuyBattery),
		["shop_gatcha.php"] = ("SHOP_GATCHA", ShopGatcha),
		["shopp_gatcha.php"] = ("BUY_GATCHA", BuyGatcha),
		["battery_check.php"] = ("BATTREY_CHECK", BattreyCheck),
		["spin.php"] = ("SPIN_GET", SpinGet),
		["user_change_cpe.php"] = ("USER_CPE", UserCpe),
		["collection_get.php"] = ("COLLECTION_GET", CollectionGet),
		["quest_list.php"] = ("QUEST", QuestList),
		["quest_get.php"] = ("QUEST_GET", QuestGet),
		["event.php"] = ("EVENT", EventClaim),
		["pot_claim.php"] = ("POT_GET", PotGet),
		["xpromotion.php"] = ("X_PROMOTION", XPromotion),
		["friend.php"] = ("FRIEND", FriendList),
		["friend_invite.php"] = ("FRIEND_INVITE", FriendInvite),
		["friend_send_battery.php"] = ("FRIEND_SEND_BATTERY", FriendSendBattery),
		["friend_request_battery.php"] = ("FRIEND_REQUEST_BATTERY", FriendRequestBattery),
		["mail_list.php"] = ("MAIL", MailList),
		["mail_read.php"] = ("MAIL_READ", MailRead),
		["user_change_alarm.php"] = ("USER_ALARM", UserAlarm),
		["user_change_nick.php"] = ("USER_NICK", UserNick),
		["coupon.php"] = ("COUPON", Coupon),
		["user_unreg.php"] = ("USER_UNREG", UserUnreg),
		["abusing.php"] = ("ABUSING_LOG", AbusingLog),
	};

	static Dictionary<string, object> Ping(Req r)
	{
		if (r.Get("lout") == "1") r.Result = "logout";
		return new();
	}

	// Sent before the account holders exist on the game's side, so no account, badge, price or event fields.
	static Dictionary<string, object> Bundle(Req r) => new() {
		["bundle"] = r.Data.Bundles.Select(b => (object)new Dictionary<string, object> { ["file"] = b, ["ver"] = 1 }).ToList(),
		["sv"] = r.Data.DbVersion.ToString(),
	};

	static Dictionary<string, object> Check(Req r)
	{
		var found = new List<object>();
		var seen = new HashSet<int>();
		foreach (var p in State.ParsePlatforms(r.Get("ps"))) {
			var a = r.State.Find(p);
			if (a == null || !seen.Add(a.Uid)) continue;
			found.Add(new Dictionary<string, object> {
				["uid"] = a.Uid, ["pt"] = p.Pt, ["pid"] = p.Pid, ["nick"] = a.Nick, ["face"] = a.Face,
				["status"] = a.Status, ["del_t"] = 0, ["ban_t"] = 0, ["log_t"] = a.LastLogin,
				["stage"] = a.FinalClearedStage, ["coin"] = a.Coin, ["cube"] = a.Cube, ["active"] = 1,
				["pf"] = a.Platforms.Select(x => (object)new Dictionary<string, object> { ["pt"] = x.Pt, ["pid"] = x.Pid, ["active"] = 1 }).ToList(),
			});
		}
		r.Result = "accounts=" + found.Count;
		return new() { ["accounts"] = found };
	}

	static Dictionary<string, object> Init(Req r)
	{
		var platforms = State.ParsePlatforms(r.Get("ps"));
		var a = r.State.Find(r.Int("aid", -1));
		foreach (var p in platforms) a ??= r.State.Find(p);
		bool isNew = a == null;
		if (isNew) {
			a = new Account { Uid = r.State.NextUid++, Created = r.Now };
			a.Nick = r.Get("name") != "" ? r.Get("name") : "User" + a.Uid;
			var grant = r.Config.GetSection("newAccount");
			a.Coin = grant.GetValue("coin", 0);
			a.Cube = grant.GetValue("cube", 0);
			for (int i = 0; i < 3; i++) { a.Keys[i] = grant.GetValue("keys", 0); a.KeyTime[i] = r.Now; }
			int car = r.Int("car", 1);
			a.Car = r.Data.Cars.Contains(car) ? car : r.Data.Cars.FirstOrDefault();
			if (a.Car > 0) a.Cars.Add(a.Car);
			a.Pet = r.Data.Pets.FirstOrDefault();
			if (a.Pet > 0) a.Pets.Add(a.Pet);
			r.State.Accounts.Add(a);
		}
		foreach (var p in platforms)
			if (r.State.Find(p) == null) a.Platforms.Add(p);
		var login = platforms.FindLast(p => a.Platforms.Exists(x => x.Pt == p.Pt && x.Pid == p.Pid));
		if (login != null) { a.LoginPt = login.Pt; a.LoginPid = login.Pid; }
		a.Face = Uri.UnescapeDataString(r.Get("face", a.Face));
		a.Sms = r.Int("sms", a.Sms);
		a.Push = r.Int("push", a.Push);
		a.Public = r.Int("public", a.Public);
		a.LastLogin = r.Now;
		a.Token = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(16));
		r.Me = a;
		r.Result = (isNew ? "new" : "known") + " uid=" + a.Uid;
		return StartReply(r, new() {
			["new"] = isNew ? "1" : "0",
			["uid"] = a.Uid.ToString(),
			["lastChapter"] = r.Data.LastChapter,
			["spc"] = r.Data.StagesPerChapter,
			["kmx"] = KeyMax(r),
			["friends"] = LobbyFriends(r, a),
			["products"] = new List<object>(),
			["tk"] = a.Token + "|0",
			["_cui"] = new Dictionary<string, object> { ["user_type"] = a.LoginPt, ["device"] = platforms.FirstOrDefault()?.Pid ?? "" },
		});
	}

	// What the game reads on signing in and entering the lobby: the account with the shops' items and charges
	// (ShopAccountJson), the pot (LobbyAccount) and the race score (RaceAccountJson), the whole price table and the spin.
	static Dictionary<string, object> StartReply(Req r, Dictionary<string, object> reply)
	{
		ShopReply(r, reply);
		var account = (Dictionary<string, object>)reply["account"];
		foreach (var part in new[] { LobbyAccount(r, r.Me), RaceAccountJson(r, r.Me) })
			foreach (var e in part) account.TryAdd(e.Key, e.Value);
		foreach (var e in Prices(r)) ((Dictionary<string, object>)reply["ppt"]).TryAdd(e.Key, e.Value);
		return reply;
	}

	static Dictionary<string, object> LobbyChapter(Req r)
	{
		var a = r.Me;
		if (a == null) {
			r.Result = "unknown uid";
			return new() { ["error"] = "1" };
		}
		int spc = r.Data.StagesPerChapter;
		int opened = Math.Min(r.Data.LastChapter, a.FinalClearedStage / spc + 1);
		int chapter = Math.Clamp(r.Int("chapter", opened), 1, opened);
		var adv = new Dictionary<string, object> {
			["lastChapter"] = r.Data.LastChapter,
			["spc"] = spc,
			["openedChapter"] = opened,
			["stage"] = a.Stages.OrderBy(s => s.Key).Select(s => (object)$"{s.Key}:{s.Value[0]}:{s.Value[1]}").ToList(),
		};
		var map = r.Data.Map(chapter, chapter, false);
		if (map != null) adv["map"] = map;

		int today = int.Parse(DateTimeOffset.FromUnixTimeSeconds(r.Now).ToString("yyyyMMdd"));
		var visit = new Dictionary<string, object> { ["first"] = a.LastVisitDay != today ? 1 : 0, ["today"] = today };
		a.LastVisitDay = today;

		var rewardLeague = RaceLeagueNews(r, a);
		var reply = new Dictionary<string, object> {
			["adv"] = adv,
			["rac"] = RaceLobbyJson(r, a),
			["visit"] = visit,
			["hasEvent"] = LobbyEventOpen(r) ? 1 : 0,
			["friends"] = LobbyFriends(r, a),
			["badge"] = LobbyBadge(r, a),
		};
		// The day's attendance is taken on entering the lobby; the event then opens with the new stamp.
		var attend = LobbyEventOpen(r) ? LobbyAttend(r, a, true) : null;
		if (attend != null && ((List<object>)attend["new"]).Count > 0) reply["evdata"] = new List<object> { attend };
		if (rewardLeague != null) reply["rewardLeague"] = rewardLeague;
		var cra = Crazy(r, a, r.Int("crazy"));
		if (cra != null) reply["cra"] = cra;
		var cpr = LobbyPromotionRewards(r, a);
		if (cpr.Count > 0) reply["cpr"] = cpr;
		r.Result = $"chapter={chapter} opened={opened}" + (cpr.Count > 0 ? $" promotion rewards={cpr.Count}" : "");
		return StartReply(r, reply);
	}

	// Crazy chapters in table order: cleared ones (all stages done) are Clear (2), the ones their ut/up rule opens
	// (CrazyOpen) Play (1), the rest Lock (0). The current one is the asked-for chapter when it is open, else the
	// first in play.
	static Dictionary<string, object> Crazy(Req r, Account a, int asked)
	{
		var ids = r.Data.CrazyChapters;
		if (ids.Count == 0) return null;
		int total = r.Config.GetValue("crazyStages", 4);
		var states = new Dictionary<int, int>();
		foreach (int id in ids)
			states[id] = a.CrazySteps.GetValueOrDefault(id) >= total ? 2 : CrazyOpen(r, a, id) ? 1 : 0;
		int cur = states.GetValueOrDefault(asked) > 0 ? asked : states.FirstOrDefault(s => s.Value == 1, new(ids[^1], 2)).Key;
		return new() { ["curr"] = CrazyCurr(r, a, cur), ["list"] = states.Select(s => (object)$"{s.Key}:{s.Value}").ToList() };
	}

	static List<object> KeyMax(Req r) => Enumerable.Range(0, 3).Select(i => (object)r.Config.GetSection("keyMax").Get<int[]>()[i]).ToList();

	// Keys (normal, crazy, race) come back one per keyRegenSeconds up to their maximum; rem is the seconds
	// until the next one.
	static Dictionary<string, object> AccountJson(Req r, Account a)
	{
		int[] max = r.Config.GetSection("keyMax").Get<int[]>();
		long every = r.Config.GetValue("keyRegenSeconds", 1800L);
		var json = new Dictionary<string, object> {
			["uid"] = a.Uid.ToString(), ["pt"] = a.LoginPt, ["pid"] = a.LoginPid, ["nick"] = a.Nick, ["face"] = a.Face,
			["sms"] = a.Sms, ["push"] = a.Push, ["public"] = a.Public,
			["cars"] = a.Cars, ["pets"] = a.Pets, ["stage"] = a.FinalClearedStage, ["stars"] = a.Stars,
			["coin"] = a.Coin, ["cube"] = a.Cube, ["bube"] = a.Bube,
		};
		if (a.Car > 0) json["car"] = a.Car;
		if (a.Pet > 0) json["pet"] = a.Pet;
		for (int i = 0; i < 3; i++) {
			if (a.Keys[i] >= max[i]) a.KeyTime[i] = r.Now;
			else {
				long gained = (r.Now - a.KeyTime[i]) / every;
				a.Keys[i] = (int)Math.Min(max[i], a.Keys[i] + gained);
				a.KeyTime[i] = a.Keys[i] >= max[i] ? r.Now : a.KeyTime[i] + gained * every;
			}
			long rem = a.Keys[i] >= max[i] ? 0 : every - (r.Now - a.KeyTime[i]);
			json["key" + (i + 1)] = new Dictionary<string, object> { ["cnt"] = a.Keys[i], ["rem"] = rem };
		}
		return json;
	}
}
