/// <summary>
/// Counts laps for a game mode. Init sets the lap total and clears the count and the timer. Each
/// LAP_END event from the global dispatcher advances the count, and when no lap is left the
/// controlled car is marked finished with the time so far and a game-end event is sent. Time grows
/// only through IncrTime.
/// </summary>
public class LapManager
{
	private GameModeBase ctlGame = null;
    private int lapTotal = 0;
    private int lapCurrent = 0;
    private float passedTime = 0.0F;

    public LapManager(GameModeBase _ctlGame)
    {
        ctlGame = _ctlGame;
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.LAP_END, OnEvent_LapEnd);
    }

    public void Init(int _lapCount)
    {
        lapTotal = _lapCount;
        lapCurrent = 0;
        passedTime = 0.0F;
    }

    /// <summary>
    /// The lap is shown one-based: after Init currentLap is 1, and with lapTotal 3 the third
    /// LAP_END makes lapCurrent 3 and hasNextLap false.
    /// </summary>
    public int currentLap { get { return lapCurrent + 1; } }
    public int totalLap { get { return lapTotal; } }
    public bool hasNextLap { get { return lapCurrent < lapTotal; } }
    public float time { get { return passedTime; } }
    public int bonusScore { get { return 0; } }

    public void IncrTime(float _v)
    {
        passedTime += _v;
    }

    private void OnEvent_LapEnd(EGameEvent _e)
    {
        lapCurrent++;

        if (hasNextLap == false)
        {
            ctlGame.ctlCar.isFinish = true;
            ctlGame.ctlCar.lapTime = time;
            G.ED.DispatchEvent(EventCreator.GameEndEvent(ctlGame.ctlCar.pos, false));
        }
    }
}
