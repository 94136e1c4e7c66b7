// Stand-in for the game server and CDN: what the shops, gacha and lucky spin keep on an account.
partial class Account
{
	public Dictionary<int, int> Items { get; set; } = new();          // reward type (boosters, gacha tickets) -> count
	public Dictionary<int, long[]> Charges { get; set; } = new();     // regen id -> [count, time the next one is counted from]
	public Dictionary<string, int> BoxNext { get; set; } = new();     // random box id -> pool index of its next reward
	public Dictionary<string, long> BoxShutUntil { get; set; } = new(); // random box id -> time it opens again
}
