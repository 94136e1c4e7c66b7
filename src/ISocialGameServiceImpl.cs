/// <summary>
/// Adds leaderboard and achievement calls to the base social contract; a score is posted per
/// LeaderboardType, and each call reports its outcome through a bool callback.
/// </summary>
public interface ISocialGameServiceImpl : ISocialServiceImpl
{
    //------------------------------------------------------------------------//
	// Methods
	//------------------------------------------------------------------------//
    void SetScore(LeaderboardType leaderboardType, int score, System.Action<bool> onComplete);
    void ShowLeaderboard(System.Action<bool> onComplete);
    void UpdateAchievement(string achievementID, float prevStep, float currStep, float totalStep, System.Action<bool> onComplete);
    void ShowAchievements(System.Action<bool> onComplete);
}
