/// <summary>
/// Reward panel that uses the base item animation unchanged, with nothing added.
/// </summary>
public class ResultRewardCrazy : ResultRewardBase
{

}
