/// <summary>
/// Animation sound kinds; None is -1, so a default value of 0 reads as FootStep.
/// </summary>
public enum ANI_SOUND_TYPE
{
	None 		= -1,
	FootStep 	= 0,
	FootStep_L  = 1,
	FootStep_R  = 2
}
