/// <summary>
/// Pairs a play step with a skip step, each taking a completion callback, so a sequence of result
/// stages can be run or jumped through the same way.
/// </summary>
public class Schedule
{
	#region Property
	System.Action<System.Action> play = (System.Action _onEnd) => {};
	System.Action<System.Action> skip = (System.Action _onEnd) => {};
	#endregion


	#region Constructor
	public Schedule(System.Action<System.Action> _play, System.Action<System.Action> _skip)
	{
		this.play = _play;
		this.skip = _skip;
	}
	#endregion


	#region Public
	public void Play(System.Action _onEnd)
	{
		play(_onEnd);
	}


	public void Skip(System.Action _onEnd)
	{
		skip(_onEnd);
	}
	#endregion
}
