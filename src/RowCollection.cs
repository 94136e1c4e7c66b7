

/// <summary>
/// A collection group, its member units and the count needed to complete it.
/// </summary>
public class RowCollection
{
	//  vars
	public int							group;							//table primary id
			
	/// <summary>
	/// Parsed from a string column with ToIntArray.
	/// </summary>
	public int[]						units;							//units
	public int							cond;							//Acquisition_Criteria
	public string						nameKey;						//name
	public string						descKey;						//description

	//  properties
	public string						name { get => Localization2.Get(this.nameKey); }
	public string						desc { get => Localization2.Get(this.descKey); }
}
