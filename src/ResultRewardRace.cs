/// <summary>
/// Reward animation for race results, using the base behaviour unchanged.
/// </summary>
public class ResultRewardRace : ResultRewardBase
{

}
