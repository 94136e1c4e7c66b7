

/// <summary>
/// Race league row with an icon; name translates nameKey on each read.
/// </summary>
public class RowRaceLeague
{
	//  vars
	public int							id;
	public string						nameKey;						//name
	
	public string						icon;							//icon

	//  properties
	public string						name { get => Localization2.Get(this.nameKey); }
}
