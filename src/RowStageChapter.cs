/// <summary>
/// Chapter row.
/// </summary>
public class RowStageChapter
{
	//  vars
	public int							id;								//table primary id
	public string						chapterName;					//chapter name
	public string						chapterDesc;					//chapter description
	public int							bundle;
}
