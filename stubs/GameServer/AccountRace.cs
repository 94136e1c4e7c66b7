// Stand-in for the game server and CDN: what an account keeps of its races — the weekly league score, the
// ghosts its runs uploaded (files under <data>/ghosts), its race records, the race messages friends sent it
// and the race it is playing.

// One racer of a race: who, the uploaded ghost file ("-" when none), the time in ms, finished or not.
class RaceEntry
{
	public int Uid { get; set; }
	public string File { get; set; } = "-";
	public int Time { get; set; }
	public bool Finished { get; set; }
}

class RaceGhost
{
	public string File { get; set; } = "";
	public int Track { get; set; }
	public int Time { get; set; }
	public long Created { get; set; }
}

class RaceRecord
{
	public long Recorded { get; set; }
	public int Type { get; set; }
	public int League { get; set; }
	public int Track { get; set; }
	public int Rank { get; set; }
	public int Time { get; set; }
	public List<RaceEntry> Racers { get; set; } = new();   // the player's own entry included
}

// A race a friend ran against this account's ghost (or against no ghost), with the friend's run to answer.
class RaceMessage
{
	public string Id { get; set; } = "";
	public int From { get; set; }
	public int Turn { get; set; }
	public int Track { get; set; }
	public long Created { get; set; }
	public List<RaceEntry> Racers { get; set; } = new();
}

class RacePlay
{
	public string Tx { get; set; } = "";
	public int Type { get; set; }
	public int League { get; set; }
	public int Track { get; set; }
	public int Turn { get; set; }
	public int Opponent { get; set; }
	public string MsgId { get; set; } = "";
	public List<RaceEntry> Ghosts { get; set; } = new();
}

partial class Account
{
	public long RaceWeek { get; set; }               // week the RaceScore was earned in, 0 = none
	public long LeagueWeek { get; set; }             // the last settled week, its score and rank
	public int LeagueScore { get; set; }
	public int LeagueRank { get; set; }
	public string LeaguePending { get; set; } = "";  // "score|rank|rewardId" not yet shown
	public List<RaceGhost> RaceGhosts { get; set; } = new();
	public List<RaceRecord> RaceRecords { get; set; } = new();
	public List<RaceMessage> RaceMessages { get; set; } = new();
	public RacePlay RacePlay { get; set; }
}
