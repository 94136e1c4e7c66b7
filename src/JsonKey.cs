/// <summary>
/// Names of the object groups of the stage data. Each value is the constant's own name, which is
/// how the builders look the groups up in Constants.STAGE_OBJ (e.g. STAGE_OBJ["ROAD"]).
/// </summary>
public static class JsonKey {
	public const string STAGE = "STAGE";
	public const string BG = "BG";
	public const string MAP_LOC = "MAP_LOC";
	public const string MAP = "MAP";
	public const string ROAD = "ROAD";
	public const string SLOPE = "SLOPE";
	public const string MOVING = "MOVING";
	public const string DECO = "DECO";
	public const string COIN = "COIN";
	public const string SCORE = "SCORE";
	public const string BATTERY = "BATTERY";
	public const string BOSS = "BOSS";
	public const string OBSTACLE = "OBSTACLE";
	public const string OBSTACLE_SIGN = "OBSTACLE_SIGN";
	public const string SIGN = "SIGN";
	public const string DYNAMIC_SHADOW = "DYNAMIC_SHADOW";
	public const string COLLIDER = "COLLIDER";
	public const string FIELD_ITEM = "FIELD_ITEM";
	public const string GIMMICK = "GIMMICK";
}
