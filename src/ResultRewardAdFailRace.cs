/// <summary>
/// Failed-result ad bonus that reports scene id 9 and tracking id "r5F".
/// </summary>
public class ResultRewardAdFailRace : ResultRewardAdFail
{
	#region Protected
	protected override int GetRequestID()
	{
		return 9;
	}


	protected override string GetTrackID()
	{
		return "r5F";
	}
	#endregion
}
