/// <summary>
/// Card row holding only the car pid.
/// </summary>
public class RowCardCar
{
	//  vars
	public int							pid;							//table primary id
}
