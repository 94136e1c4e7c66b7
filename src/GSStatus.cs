/// <summary>
/// Holds the service-status implementation, built as GSStatus433 on first use, plus the enums
/// selecting link, check and reset kinds.
/// </summary>
public sealed class GSStatus : Singleton<GSStatus>
{
	// --------------------------------------------------
	public enum ExternalUrlType
	{
		Tos,
		TosPlainText,
		Privacy,
		PrivacyPlainText,
		Refund,
		Community,
	}

	public enum ServiceStatusCheckType
	{
		Default,
		Resume,
	}

	public enum ServiceStatusResetType
	{
		Default,
		Store,
	}

	// --------------------------------------------------
	public static readonly GSStatusImpl impl;

	// --------------------------------------------------
	static GSStatus()
	{
		impl = new GSStatus433();
	}
}
