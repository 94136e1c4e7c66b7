/// <summary>
/// Records the chapter and stage of a finished crazy-mode run, together with a new DReward built
/// from the reward passed in.
/// </summary>
public class DCrazyCompleteInfo
{
    public DCrazyCompleteInfo(int _chapterID, int _stageID, DReward _reward)
    {
        this.chapterID = _chapterID;
        this.stageID = _stageID;
        this.reward = new DReward(_reward);
    }

    public int chapterID { get; private set; }
    public int stageID { get; private set; }
    public DReward reward { get; private set; }
}
