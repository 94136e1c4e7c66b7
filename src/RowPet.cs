/// <summary>
/// One pet row, shaped like RowCar minus the icon and score fields.
/// </summary>
public class RowPet
{
	//  vars
	public int							pid;							//table primary id
	public int							mid;							//model file id	
	
	public int							grade;							//등급
	public int							group;							//조 묶음
	public bool							isReward;						//조보상여부

	public int							order;							//정렬순서

	public string						name;							//이름
	public string						descLong;						//설명(자세히)
	public string						descShort;						//설명(간결하게)
	public string						descGet;						//획득방법
}
