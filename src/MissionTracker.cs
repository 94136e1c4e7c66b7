/// <summary>
/// Tracks progress on one adventure mission. SetScore changes a SafeInt score only for updates of
/// the mission's own type, and isSuccess compares that score with the mission limit, as a minimum
/// when isGT is set and as a maximum otherwise.
/// </summary>
public class MissionTracker
{
    private DAdventureMission info;
    private SafeInt scoreF;

    public MissionTracker(DAdventureMission _info)
    {
        info = _info;
        scoreF = new SafeInt();
    }

    public int score { get { return scoreF.Get(); } }

    public bool isSuccess
    {
        get
        {
            // With limit 5 and isGT set, a score of 5 succeeds. Without isGT, a score of 6 fails.
            if (info.isGT)
                return scoreF.Get() >= info.limit;
            else
                return scoreF.Get() <= info.limit;
        }
    }

    public void SetScore(TYPE_ADVENTURE_MISSION _type, METHOD_MISSION_SCORE _method, int _v)
    {
        if (info.type != _type)
            return;

        switch (_method)
        {
            case METHOD_MISSION_SCORE.incr:
                scoreF.Incr(_v);
                break;
            case METHOD_MISSION_SCORE.reset:
                scoreF.Reset(_v);
                break;
            case METHOD_MISSION_SCORE.resetGT:
                // The score is replaced only by a larger value, so it keeps the maximum seen.
                if (_v > scoreF.Get())
                    scoreF.Reset(_v);
                break;
            case METHOD_MISSION_SCORE.clear:
                scoreF.Reset(0);
                break;
        }
    }

    public override string ToString()
    {
        return "[Mission] " + info.type + " = " + info.limit + (info.isGT ? " <= " : " >= ") + scoreF.Get() + " = " + (isSuccess ? "O" : "X");
    }
}
