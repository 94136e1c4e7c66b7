// Stand-in for the game server: what an account keeps of its adventure and crazy runs.
partial class Account
{
	public Dictionary<int, int> StageBest { get; set; } = new();      // stage id -> best score
	public Dictionary<int, int> CrazyFailed { get; set; } = new();    // crazy chapter id -> step it failed at, until continued or restarted
	public string PlayTx { get; set; } = "";                          // the run started by the last *_INIT, ended by its CLEAR/FAIL
	public string PlayMode { get; set; } = "";                        // "stage" or "crazy"
	public int PlayId { get; set; }                                   // stage id, or crazy chapter id
	public int PlayRevives { get; set; }
}
