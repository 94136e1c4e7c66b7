/// <summary>
/// Creates one GSApi433 instance in the static constructor and exposes it as impl.
/// </summary>
public sealed class GSApi
{
	public static readonly GSApiImpl impl;

	static GSApi()
	{
		impl = new GSApi433();
	}
}
