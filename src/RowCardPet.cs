/// <summary>
/// Card row holding only the pet pid.
/// </summary>
public class RowCardPet
{
	//  vars
	public int							pid;							//table primary id
}
