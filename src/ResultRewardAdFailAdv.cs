/// <summary>
/// Failed-result ad bonus that reports scene id 8 and tracking id "advF".
/// </summary>
public class ResultRewardAdFailAdv : ResultRewardAdFail
{
	#region Protected
	protected override int GetRequestID()
	{
		return 8;
	}


	protected override string GetTrackID()
	{
		return "advF";
	}
	#endregion
}
