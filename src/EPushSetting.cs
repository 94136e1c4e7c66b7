/// <summary>
/// Push setting as UserStorage.Setting.pushStatus packs it and the server keeps it ("push"): day
/// and night are one bit each, all is both (LocalNotificationControl schedules only on 3), none
/// is 0 (DUser.enabledPush).
/// </summary>
public enum EPushSetting {
	none = 0,
	day = 1,
	night = 2,
	all = 3,
}
