/// <summary>
/// Profile visibility sent as "public" (DUser.publicStatus: 1 open, 0 close).
/// </summary>
public enum EPublicStatus {
	Public = 1,
}
