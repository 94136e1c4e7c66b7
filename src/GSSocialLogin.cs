/// <summary>
/// Holds the single social-login implementation, created as GSSocialLogin433 on first use.
/// </summary>
public sealed class GSSocialLogin
{
	// --------------------------------------------------
	public static readonly GSSocialLoginImpl impl;

	// --------------------------------------------------
	static GSSocialLogin()
	{
		impl = new GSSocialLogin433();
	}
}
