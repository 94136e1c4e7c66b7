

/// <summary>
/// Event type row keeping localization keys; name and cond translate them on every read.
/// </summary>
public class RowEventType
{
	//  vars
	public int							id;
	public string						nameKey;						//name
	public string						condKey;						//condition

	//  properties
	public string						name { get => Localization2.Get(this.nameKey); }
	public string						cond { get => Localization2.Get(this.condKey); }
}
