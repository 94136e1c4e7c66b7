using System;


/// <summary>
/// A chapter with its unlock rule.
/// </summary>
public class RowCrazyChapter
{
	//  vars
	public int							id;
	public string						nameKey;						//name
	/// <summary>
	/// Filled from the "ut" column; unlockParam comes from "up".
	/// </summary>
	public int							unlockType;						//Stage Unlock Type
	public int							unlockParam;					//Stage Unlock Parameter
	
	//  properties
	public string						name { get => Localization2.Get(this.nameKey); }
}
