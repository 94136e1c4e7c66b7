/// <summary>
/// Adds nothing, so it behaves exactly like StoreServiceImpl.
/// </summary>
public sealed class StoreServiceJallaVexAos : StoreServiceImpl {
}
