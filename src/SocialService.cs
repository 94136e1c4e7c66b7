/// <summary>
/// The static constructor builds the three shared service instances on first access. The guest
/// service takes CDSettings.config.guestTypeId as text, so CDSettings must already have a valid
/// selected config. SocialControl compares SocialPlatformType values as strings.
/// </summary>
public sealed class SocialService {
	public enum SocialPlatformType {
		Guest = 5,
		GameCenter = 6,
		GooglePlay = 7,
		JallaVex = 8,
		Facebook = 4,
		Line = 2,
		FakeFriendPlatform = 97,
		FakeGamePlatform = 98,
	}

	public enum SocialServiceType {
		Guest = 1, // device login
		Game = 2,
		Friend = 3
	}

	public static readonly ISocialServiceImpl guest;
	public static readonly ISocialGameServiceImpl game;
	public static readonly ISocialFriendServiceImpl friend;
		
	static SocialService() {
		guest = new SocialServiceGuest(CDSettings.config.guestTypeId.ToString());
		game = new SocialGameServiceJallaVex();
		friend = new SocialServiceEmpty(SocialServiceType.Friend);
	}
}
