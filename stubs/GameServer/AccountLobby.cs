// Stand-in for the game server and CDN: what an account keeps for the lobby's screens (quests, attendance,
// friends, mail, coupons, the lobby pot).
class Mail
{
	public int Id { get; set; }
	public string Type { get; set; } = "";     // DMail codes: "S" key gift, "R" key request
	public string Msg { get; set; } = "";
	public int From { get; set; }
	public string Nick { get; set; } = "";
	public long Sent { get; set; }
	public int[] Reward { get; set; }          // [rt, rp, ra] or null
}

partial class Account
{
	public bool Bot { get; set; }                                       // the held friend account (never signs in)
	public Dictionary<int, int> QuestScores { get; set; } = new();      // quest_type -> count or best
	public List<int> QuestsTaken { get; set; } = new();
	public int AttendStep { get; set; }
	public int AttendDay { get; set; }                                  // yyyyMMdd of the last attendance
	public List<int> Friends { get; set; } = new();
	public Dictionary<int, long> KeySent { get; set; } = new();        // friend uid -> time a key was sent
	public Dictionary<int, long> KeyAsked { get; set; } = new();
	public List<string> Invited { get; set; } = new();
	public List<Mail> Mails { get; set; } = new();
	public int NextMailId { get; set; } = 1;
	public List<string> Coupons { get; set; } = new();
	public List<string> Promotions { get; set; } = new();
	public List<string> PromotionsRewarded { get; set; } = new();
	public long PotTime { get; set; }
}
