

/// <summary>
/// Race reward row.
/// </summary>
public class RowRaceReward
{
	//  vars
	public int							id;
	public string						nameKey;						//name
	public int							rewardType;						//type of reward
	/// <summary>
	/// Meaning depends on rewardType.
	/// </summary>
	public int							rewardParam;					//reward id (type 1:Card-Car, 2:Card-Pet)
	public int							rewardAmount;					//부여양
	
	//  properties
	public string						name { get => Localization2.Get(this.nameKey); }
}
