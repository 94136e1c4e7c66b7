/// <summary>
/// Ambient sound kinds; None is -1, so a default value of 0 reads as City.
/// </summary>
public enum AMBIENT_SOUND_TYPE
{
	None 	= -1,
	City 	= 0,
	Desert 	= 1,
	Forest 	= 2,
	Rain 	= 3,
	River 	= 4,
	Sea 	= 5
}
