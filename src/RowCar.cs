/// <summary>
/// One car row read from the Cars table by pid.
/// </summary>
public class RowCar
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
	
	public string						abIcon;							//능력치 아이콘
	
	/// <summary>
	/// Defaults to 1; TableCar.GetInfo overwrites it with mid when the row is found.
	/// </summary>
	public int							scoreItemId = 1;
}
