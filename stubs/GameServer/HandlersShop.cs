// Stand-in for the game server and CDN: the shops (cube, coin, event), key purchase, gacha and lucky spin.
// Prices, products and spin rewards are the data in <resources>/Server/shop.json; gacha draws come from the
// CarCards/PetCards tables of db.sql. Game money is taken for what is bought with it; a buy the account can't
// pay, or a store receipt that proves no payment, is refused with "success" != 0 (the game's bad-request path).
using System.Text.Json;
using Microsoft.Data.Sqlite;

class ShopReward
{
	public int Type { get; set; }
	public int Param { get; set; }
	public int Amount { get; set; }
	public int Weight { get; set; } = 1;
}

class ShopProd
{
	public string Id { get; set; } = "";
	public string Sid { get; set; }
	public int Mt { get; set; }
	public int Price { get; set; }
	public int Amount { get; set; } = 1;
	public string Icon { get; set; }
	public string Name { get; set; } = "";
	public string Desc { get; set; }
	public int Slot { get; set; }
	public long Every { get; set; }
	public int Bube { get; set; }
	public List<ShopReward> Packages { get; set; } = new();
	public List<ShopReward> Pool { get; set; } = new();
}

class ShopData
{
	public Dictionary<string, string> Prices { get; set; } = new();
	public Dictionary<int, ShopRegen> Regen { get; set; } = new();
	public List<ShopProd> Cube { get; set; } = new();
	public List<ShopProd> Coin { get; set; } = new();
	public List<ShopProd> Gatcha { get; set; } = new();
	public List<ShopProd> Event { get; set; } = new();
	public List<ShopReward> Spin { get; set; } = new();
	public List<int> CarCards = new(), PetCards = new();
}

class ShopRegen
{
	public int Max { get; set; }
	public long Every { get; set; }
}

static partial class Handlers
{
	static ShopData shopData;

	static ShopData Shop(Req r)
	{
		if (shopData != null) return shopData;
		var s = JsonSerializer.Deserialize<ShopData>(File.ReadAllText(Path.Combine(r.Data.ServerDir, "shop.json")),
			new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
		using var db = new SqliteConnection("Data Source=:memory:");
		db.Open();
		using (var cmd = db.CreateCommand()) {
			cmd.CommandText = File.ReadAllText(Path.Combine(r.Data.ServerDir, "db.sql"));
			cmd.ExecuteNonQuery();
		}
		foreach (var (table, list) in new[] { ("CarCards", s.CarCards), ("PetCards", s.PetCards) }) {
			using var cmd = db.CreateCommand();
			cmd.CommandText = $"SELECT pid FROM {table} ORDER BY pid";
			using var rd = cmd.ExecuteReader();
			while (rd.Read()) list.Add(rd.GetInt32(0));
		}
		return shopData = s;
	}

	// "type:amount" as the ppt table holds it.
	static (int Mt, int Price) ShopPrice(Req r, string key)
	{
		var parts = Shop(r).Prices[key].Split(':');
		return (int.Parse(parts[0]), int.Parse(parts[1]));
	}

	// A regen charge brought up to date: [count, time the next one is counted from]; a new one starts full.
	static long[] ShopCharge(Req r, Account a, int id)
	{
		var g = Shop(r).Regen[id];
		if (!a.Charges.TryGetValue(id, out var c)) a.Charges[id] = c = new long[] { g.Max, r.Now };
		if (c[0] >= g.Max) c[1] = r.Now;
		else {
			long gained = (r.Now - c[1]) / g.Every;
			c[0] = Math.Min(g.Max, c[0] + gained);
			c[1] = c[0] >= g.Max ? r.Now : c[1] + gained * g.Every;
		}
		return c;
	}

	// The account as AccountJson sends it, with the items ("item") and regen charges ("regen") the shops use.
	static Dictionary<string, object> ShopAccountJson(Req r, Account a)
	{
		var json = AccountJson(r, a);
		json["item"] = a.Items.ToDictionary(i => i.Key.ToString(), i => (object)i.Value);
		var regen = new Dictionary<string, object>();
		foreach (var (id, g) in Shop(r).Regen) {
			var c = ShopCharge(r, a, id);
			regen[id.ToString()] = new Dictionary<string, object> { ["cnt"] = c[0], ["rem"] = c[0] >= g.Max ? 0 : g.Every - (r.Now - c[1]) };
		}
		json["regen"] = regen;
		return json;
	}

	static Dictionary<string, object> ShopReply(Req r, Dictionary<string, object> extra = null)
	{
		var reply = extra ?? new();
		reply["account"] = ShopAccountJson(r, r.Me);
		reply["ppt"] = Shop(r).Prices.ToDictionary(p => p.Key, p => (object)p.Value);
		reply["spin"] = Shop(r).Spin.Select(s => (object)ShopRewardJson(s.Type, s.Param, s.Amount)).ToList();
		return reply;
	}

	static Dictionary<string, object> ShopRefuse(Req r, string why)
	{
		r.Result = "refused: " + why;
		return r.Me == null ? new() { ["error"] = "1" } : ShopReply(r, new() { ["success"] = "1" });
	}

	// Takes game money (TYPE_MONEY coin 1, cube 2, bube 3; free 0 costs nothing); false when the account
	// can't pay or the money isn't game money (store cash, ads).
	static bool ShopPay(Account a, int mt, int price)
	{
		int have = mt switch { 0 => int.MaxValue, 1 => a.Coin, 2 => a.Cube, 3 => a.Bube, _ => -1 };
		if (have < price || price < 0) return false;
		if (mt == 1) a.Coin -= price;
		else if (mt == 2) a.Cube -= price;
		else if (mt == 3) a.Bube -= price;
		return true;
	}

	static string ShopCost(int mt, int price) =>
		mt == 4 ? "store cash, sold only through STORE_VERIFY" : mt == 5 ? "an ad, granted only by WATCH_AD" : $"{mt}:{price}, can't pay";

	static Dictionary<string, object> ShopRewardJson(int type, int param, int amount) =>
		new() { ["type"] = type, ["param"] = param, ["amount"] = amount };

	// Adds a reward (TYPE_REWARD) to the account: money, keys, a car or pet, else an item.
	static Dictionary<string, object> ShopGrant(Req r, Account a, ShopReward w)
	{
		switch (w.Type) {
			case 1: a.Coin += w.Amount; break;
			case 2: a.Cube += w.Amount; break;
			case 3: a.Bube += w.Amount; break;
			case 4: case 5: case 6: AccountJson(r, a); a.Keys[w.Type - 4] += w.Amount; break;
			case 41: if (!a.Cars.Contains(w.Param)) a.Cars.Add(w.Param); break;
			case 42: if (!a.Pets.Contains(w.Param)) a.Pets.Add(w.Param); break;
			default: a.Items[w.Type] = a.Items.GetValueOrDefault(w.Type) + w.Amount; break;
		}
		return ShopRewardJson(w.Type, w.Param, w.Amount);
	}

	static bool ShopOwned(Account a, ShopReward w) => w.Type == 41 && a.Cars.Contains(w.Param) || w.Type == 42 && a.Pets.Contains(w.Param);

	static Dictionary<string, object> ShopProdJson(ShopProd p)
	{
		var json = new Dictionary<string, object> { ["id"] = p.Id, ["mt"] = p.Mt, ["price"] = p.Price, ["amount"] = p.Amount, ["name"] = p.Name };
		if (p.Sid != null) json["sid"] = p.Sid;
		if (p.Icon != null) json["icon"] = p.Icon;
		if (p.Desc != null) json["desc"] = p.Desc;
		return json;
	}

	static Dictionary<string, object> ShopList(Req r, List<ShopProd> list, string name)
	{
		if (r.Me == null) return ShopRefuse(r, "unknown uid");
		r.Result = $"{name} items={list.Count}";
		return ShopReply(r, new() { ["items"] = list.Select(p => (object)ShopProdJson(p)).ToList() });
	}

	static Dictionary<string, object> ShopCube(Req r) => ShopList(r, Shop(r).Cube, "cube");
	static Dictionary<string, object> ShopCoin(Req r) => ShopList(r, Shop(r).Coin, "coin");
	static Dictionary<string, object> ShopGatcha(Req r) => ShopList(r, Shop(r).Gatcha, "gatcha");

	// The game sends only its product id as "receipts" (StoreServiceImpl.Purchase); no store stands behind it,
	// so nothing proves a payment and nothing is granted.
	static Dictionary<string, object> StoreVerify(Req r) => ShopRefuse(r, $"receipt '{r.Get("receipts")}' proves no payment, nothing granted");

	static Dictionary<string, object> BuyCoin(Req r)
	{
		var a = r.Me;
		var p = Shop(r).Coin.Find(x => x.Id == r.Get("pcode"));
		if (a == null || p == null) return ShopRefuse(r, "unknown uid or pcode " + r.Get("pcode"));
		if (!ShopPay(a, p.Mt, p.Price)) return ShopRefuse(r, $"{p.Id} costs {ShopCost(p.Mt, p.Price)}");
		a.Coin += p.Amount;
		r.Result = $"{p.Id} coin={a.Coin} cube={a.Cube}";
		return ShopReply(r);
	}

	// Coins for cubes at the ppt "cube" rate (coins per cube): the cubes that cover the amount, rounded up.
	static Dictionary<string, object> BuyCoinAmount(Req r)
	{
		var a = r.Me;
		int amount = r.Int("amount"), rate = ShopPrice(r, "cube").Price;
		if (a == null || amount <= 0) return ShopRefuse(r, "unknown uid or amount " + r.Get("amount"));
		int cubes = (amount + rate - 1) / rate;
		if (!ShopPay(a, 2, cubes)) return ShopRefuse(r, $"{amount} coins cost {cubes} cubes, can't pay");
		a.Coin += cubes * rate;
		r.Result = $"{cubes} cubes -> coin={a.Coin} cube={a.Cube}";
		return ShopReply(r);
	}

	// Keys bt (1 normal, 2 crazy, 3 race) at the ppt key<bt> price: a full set (the key maximum) is added.
	static Dictionary<string, object> BuyBattery(Req r)
	{
		var a = r.Me;
		int bt = r.Int("bt");
		if (a == null || bt < 1 || bt > 3) return ShopRefuse(r, "unknown uid or bt " + r.Get("bt"));
		var (mt, price) = ShopPrice(r, "key" + bt);
		if (!ShopPay(a, mt, price)) return ShopRefuse(r, $"key{bt} costs {ShopCost(mt, price)}");
		AccountJson(r, a);
		a.Keys[bt - 1] += r.Config.GetSection("keyMax").Get<int[]>()[bt - 1];
		r.Result = $"key{bt}={a.Keys[bt - 1]} coin={a.Coin} cube={a.Cube}";
		return ShopReply(r);
	}

	static Dictionary<string, object> BattreyCheck(Req r)
	{
		if (r.Me == null) return ShopRefuse(r, "unknown uid");
		r.Result = "keys=" + string.Join(",", r.Me.Keys);
		return ShopReply(r);
	}

	static long ShopNextDay(Req r) => (r.Now / 86400 + 1) * 86400 - r.Now;

	// Random boxes (slot 1) show the reward the account's next buy gives and are shut for a while after a buy;
	// packages (slot 0) list all they hold.
	static Dictionary<string, object> ShopEvent(Req r)
	{
		var a = r.Me;
		if (a == null) return ShopRefuse(r, "unknown uid");
		var items = new List<object>();
		foreach (var p in Shop(r).Event) {
			var json = ShopProdJson(p);
			json["slot"] = p.Slot;
			json["sid"] = p.Sid ?? "";
			if (p.Slot == 1) {
				long shut = Math.Max(0, a.BoxShutUntil.GetValueOrDefault(p.Id) - r.Now);
				json["remain"] = $"{shut}|{shut}";
				json["lock"] = shut > 0 ? 1 : 0;
				var w = p.Pool[a.BoxNext.GetValueOrDefault(p.Id) % p.Pool.Count];
				json["packages"] = new List<object> { ShopRewardJson(w.Type, w.Param, w.Amount) };
			} else
				json["packages"] = p.Packages.Select(w => (object)ShopRewardJson(w.Type, w.Param, w.Amount)).ToList();
			items.Add(json);
		}
		r.Result = "event items=" + items.Count;
		return ShopReply(r, new() { ["items"] = items, ["remain"] = ShopNextDay(r) });
	}

	static Dictionary<string, object> BuyEvent(Req r)
	{
		var a = r.Me;
		var p = Shop(r).Event.Find(x => x.Id == r.Get("pcode"));
		if (a == null || p == null) return ShopRefuse(r, "unknown uid or pcode " + r.Get("pcode"));
		if (p.Slot == 1) {
			if (a.BoxShutUntil.GetValueOrDefault(p.Id) > r.Now) return ShopRefuse(r, p.Id + " is shut");
			if (!ShopPay(a, p.Mt, p.Price)) return ShopRefuse(r, $"{p.Id} costs {ShopCost(p.Mt, p.Price)}");
			var got = ShopGrant(r, a, p.Pool[a.BoxNext.GetValueOrDefault(p.Id) % p.Pool.Count]);
			a.BoxNext[p.Id] = Random.Shared.Next(p.Pool.Count);
			a.BoxShutUntil[p.Id] = r.Now + p.Every;
			r.Result = $"{p.Id} -> {got["type"]}:{got["amount"]}";
			return ShopReply(r, new() { ["reward"] = new List<object> { got } });
		}
		// Cars and pets already owned are left out; a package holding nothing else can't be bought.
		var rest = p.Packages.Where(w => !ShopOwned(a, w)).ToList();
		if (rest.Count == 0) return ShopRefuse(r, p.Id + " holds only what the account owns");
		if (!ShopPay(a, p.Mt, p.Price)) return ShopRefuse(r, $"{p.Id} costs {ShopCost(p.Mt, p.Price)}");
		var rewards = rest.Select(w => (object)ShopGrant(r, a, w)).ToList();
		r.Result = $"{p.Id} rewards={rewards.Count} coin={a.Coin} cube={a.Cube} bube={a.Bube}";
		return ShopReply(r, new() { ["reward"] = rewards });
	}

	// gt 1 draws a car from CarCards, 2 a pet from PetCards, with a ticket (item 63/64) if the account has one,
	// else for the product's price. A card already owned pays the product's bube instead.
	static Dictionary<string, object> BuyGatcha(Req r)
	{
		var a = r.Me;
		int gt = r.Int("gt");
		var s = Shop(r);
		if (a == null || gt < 1 || gt > 2) return ShopRefuse(r, "unknown uid or gt " + r.Get("gt"));
		var p = s.Gatcha[gt - 1];
		var cards = gt == 1 ? s.CarCards : s.PetCards;
		var owned = gt == 1 ? a.Cars : a.Pets;
		int ticket = 62 + gt;
		if (cards.Count == 0) return ShopRefuse(r, "no cards");
		if (a.Items.GetValueOrDefault(ticket) > 0) a.Items[ticket]--;
		else if (!ShopPay(a, p.Mt, p.Price)) return ShopRefuse(r, $"gatcha {gt} costs {ShopCost(p.Mt, p.Price)}");
		int pid = cards[Random.Shared.Next(cards.Count)];
		int bube = owned.Contains(pid) ? p.Bube : 0;
		if (bube > 0) a.Bube += bube;
		else owned.Add(pid);
		var result = ShopRewardJson(60 + gt, pid, 1);
		result["ext"] = new Dictionary<string, object> { ["pid"] = pid, ["bube"] = bube };
		r.Result = $"gatcha {gt} -> pid {pid}" + (bube > 0 ? $" (owned, bube +{bube})" : "");
		return ShopReply(r, new() { ["result"] = new List<object> { result } });
	}

	// The lucky spin uses a free spin (regen 1) and draws one of the wheel's rewards by weight; rid is its
	// index in the "spin" list.
	static Dictionary<string, object> SpinGet(Req r)
	{
		var a = r.Me;
		if (a == null) return ShopRefuse(r, "unknown uid");
		var c = ShopCharge(r, a, 1);
		var wheel = Shop(r).Spin;
		if (c[0] <= 0) return ShopRefuse(r, "no spin left");
		c[0]--;
		int roll = Random.Shared.Next(wheel.Sum(w => w.Weight)), rid = 0;
		while (roll >= wheel[rid].Weight) roll -= wheel[rid++].Weight;
		var got = ShopGrant(r, a, wheel[rid]);
		r.Result = $"spin rid={rid} -> {got["type"]}:{got["amount"]}";
		return ShopReply(r, new() { ["rid"] = rid, ["reward"] = new List<object> { got } });
	}
}
