/// <summary>
/// Plain quest table row holding ids, ordering, reward fields and a string qid.
/// </summary>
public class RowQuest
{
	//  vars
	public int							id;
	public int							questType;
	public int							order;
	public string						name;
	public int							rewardType;
	public int							rewardParam;
	public int							rewardAmount;

	public string						qid;
}
