// Stand-in for the game server and CDN: the accounts it keeps, saved as JSON in the data folder (state.json)
// so that a second start signs in to the same account.
using System.Text.Json;

class Platform
{
	public string Pt { get; set; } = "";
	public string Pid { get; set; } = "";
}

partial class Account
{
	public int Uid { get; set; }
	public string Nick { get; set; } = "";
	public string Face { get; set; } = "";
	public string Status { get; set; } = "N";
	public List<Platform> Platforms { get; set; } = new();
	public string LoginPt { get; set; } = "";
	public string LoginPid { get; set; } = "";
	public string Token { get; set; } = "";
	public int Sms { get; set; }
	public int Push { get; set; }
	public int Public { get; set; }
	public int Coin { get; set; }
	public int Cube { get; set; }
	public int Bube { get; set; }
	public int[] Keys { get; set; } = new int[3];
	public long[] KeyTime { get; set; } = new long[3];
	public List<int> Cars { get; set; } = new();
	public List<int> Pets { get; set; } = new();
	public int Car { get; set; }
	public int Pet { get; set; }
	public Dictionary<int, int[]> Stages { get; set; } = new();      // stage id -> [stars, mission cleared]
	public Dictionary<int, int> CrazySteps { get; set; } = new();     // crazy chapter id -> stages cleared
	public int RaceScore { get; set; }
	public long Created { get; set; }
	public long LastLogin { get; set; }
	public int LastVisitDay { get; set; }

	public int FinalClearedStage => Stages.Count == 0 ? 0 : Stages.Keys.Max();
	public int Stars => Stages.Values.Sum(s => s[0]);
}

class State
{
	public int NextUid { get; set; } = 1001;
	public List<Account> Accounts { get; set; } = new();

	static readonly JsonSerializerOptions Options = new() { WriteIndented = true };
	string file = "";

	public static State Load(string dataDir)
	{
		string file = Path.Combine(dataDir, "state.json");
		var state = File.Exists(file) ? JsonSerializer.Deserialize<State>(File.ReadAllText(file)) : new State();
		state.file = file;
		return state;
	}

	public void Save()
	{
		File.WriteAllText(file + ".tmp", JsonSerializer.Serialize(this, Options));
		File.Move(file + ".tmp", file, true);
	}

	public Account Find(int uid) => Accounts.Find(a => a.Uid == uid);

	public Account Find(Platform p) => Accounts.Find(a => a.Platforms.Exists(x => x.Pt == p.Pt && x.Pid == p.Pid));

	// "devType|devId@gameType|gameId@friendType|friendId" (DRequestDefaultParam.PLATFORMS); pairs without an id
	// are left out. The order is device, game, friend.
	public static List<Platform> ParsePlatforms(string ps)
	{
		var list = new List<Platform>();
		foreach (var pair in (ps ?? "").Split('@')) {
			var parts = pair.Split('|', 2);
			if (parts.Length == 2 && parts[1] != "")
				list.Add(new Platform { Pt = parts[0], Pid = parts[1] });
		}
		return list;
	}
}
