/// <summary>
/// Game event codes; none is the default value 0, and 11 is skipped between fever and scoreGet.
/// </summary>
public enum EVENT_GAME
{
	none			= 0,
	block1			= 1,
	turn1			= 2,
	turn2			= 3,
	turn3			= 4,
	combo			= 5,
	pause			= 6,
	teleport		= 7,
	jump1			= 8,
	jumpX			= 9,
	fever			= 10,
	
	scoreGet		= 12,
	coinGet			= 13,
	obstacleHit		= 14,
	obstacleCrash	= 15,
	obstaclePress	= 16,
	lap1			= 17,
	lap2			= 18,
	lap3			= 19,
	
	end				= 20
}
