

/// <summary>
/// Bonus shown for a collection group at a given level, stored with two icon and description slots.
/// </summary>
public class RowCollectionSkill
{
	//  vars
	public int							group;							//primary key
	/// <summary>
	/// Together with group this forms the key group * 100 + level.
	/// </summary>
	public int							level;

	public string						icon1;							//icon 1
	public string						desc1Key;						//description 1
	public bool							show1;							//visible

	public string						icon2;							//icon 2
	public string						desc2Key;						//description 2
	public bool							show2;							//visible

	//  properties
	public string						desc1 { get => Localization2.Get(this.desc1Key); }
	public string						desc2 { get => Localization2.Get(this.desc2Key); }
}
