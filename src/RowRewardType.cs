

/// <summary>
/// Reward type display data.
/// </summary>
public class RowRewardType
{
	//  vars
	public int							id;
	public string						nameKey;						//name
	public string						descKey;						//description
	public string						icon;							//icon asset name
	
	//  properties
	public string						name { get => Localization2.Get(this.nameKey); }
	public string						desc { get => Localization2.Get(this.descKey); }
}
