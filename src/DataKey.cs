/// <summary>
/// Names of the holder groups of the stage data, looked up like JsonKey in Constants.STAGE_OBJ
/// (STAGE_OBJ["CONTAINER"], STAGE_OBJ["MOVING_HOLDER"]).
/// </summary>
public static class DataKey {
	public const string CONTAINER = "CONTAINER";
	public const string MOVING_HOLDER = "MOVING_HOLDER";
}
