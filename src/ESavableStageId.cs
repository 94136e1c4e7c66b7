/// <summary>
/// Stage ids kept in UserStorage; stage ids start at 1, so 0 means none saved.
/// </summary>
public enum ESavableStageId {
	NULL = 0,
}
