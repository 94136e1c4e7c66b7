/// <summary>
/// Creates once, on first access, the implementation StoreControl forwards to.
/// </summary>
public sealed class StoreService {
	public static readonly StoreServiceImpl impl;

	static StoreService() {
		impl = new StoreServiceJallaVexAos();
	}
}
