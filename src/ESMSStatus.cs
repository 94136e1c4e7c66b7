/// <summary>
/// SMS status sent as "sms"; DUser.enabledSms reads any non-zero value as enabled.
/// </summary>
public enum ESMSStatus {
	SMS_COMPLETE = 1,
}
