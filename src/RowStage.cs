

/// <summary>
/// Stage row; each one carries its chapter's name and description alongside its own stage data.
/// </summary>
public class RowStage
{
	//  vars
	public int							id;								//table primary id
	public int							chapterNo;						//chapter number
	public int							stageNo;						//stage number
	public string						chapterName;					//chapter name
	public string						chapterDesc;					//chapter description
	
	public TYPE_GAME_MODE				mode;							//stage mode

	public int							icon;							//stage icon index
	/// <summary>
	/// Reference clear time used for ranking.
	/// </summary>
	public int							clearRt;						//rank standard time stage
	public string						desc;							//description
	public string						descMission;					//mission
}
