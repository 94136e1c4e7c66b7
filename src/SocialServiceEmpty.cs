/*
 * Stands in for a game or friend platform when none is available. isLoggedIn is false, and every
 * operation calls its callback synchronously with false, including CheckAuth, LogOut and
 * Unregister. Only the constructor does work: it fills the profile with a placeholder id and the
 * stored settings, so readers of me still find every key.
 */
using System;
using System.Collections.Generic;



public sealed class SocialServiceEmpty : SocialServiceImpl, ISocialGameServiceImpl, ISocialFriendServiceImpl
{
    /// <summary>
    /// The profile is filled here because GetMyInfo does nothing. The nickname is derived from the
    /// fixed id "_UNKNOWN_", and platformCode is "0".
    /// </summary>
    public SocialServiceEmpty(SocialService.SocialServiceType type)
    {
        platformType = type;
        platformCode = "0";

        me = new Dictionary<string, string>();
        me["platformId"] = "_UNKNOWN_";
        me["name"] = ConvertUtil.CreateNick(me["platformId"]);
        me["faceUrl"] = string.Empty;
        me["smsStatus"] = UserStorage.Setting.smsStatus.ToString();
        me["pushStatus"] = UserStorage.Setting.pushStatus.ToString();
        me["publicStatus"] = UserStorage.Setting.publicStatus.ToString();
    }



    //
    //  Properties...
    //
    public override bool isLoggedIn { get { return false; } }



    //
    //  Methods...
    //
    public override void Init(Action<bool> onComplete)
    {
        onComplete(false);
    }

    public override void CheckAuth(Action<bool> onComplete)
    {
        onComplete(isLoggedIn);
    }

    public override void LogIn(Action<bool> onComplete)
    {
        onComplete(false);
    }

    public override void LogOut(Action<bool> onComplete)
    {
        onComplete(false);
    }

    public override void Unregister(Action<bool> onComplete)
    {
        LogOut(onComplete);
    }





    public override void GetMyInfo(Action<bool> onComplete)
    {
        onComplete(false);
    }

    public void SetScore(LeaderboardType leaderboardType, int score, Action<bool> onComplete)
    {
        onComplete(false);
    }

    public void ShowLeaderboard(Action<bool> onComplete)
    {
        onComplete(false);
    }

    public void UpdateAchievement(string achievementID, float prevStep, float currStep, float totalStep, Action<bool> onComplete)
    {
        onComplete(false);
    }

    public void ShowAchievements(Action<bool> onComplete)
    {
        onComplete(false);
    }

    /// <summary>
    /// Nothing assigns friends, so it reads null, and GetFriends does not populate it.
    /// </summary>
    public List<string> friends { get; private set; }

    public void GetFriends(Action<bool> onComplete)
    {
        onComplete(false);
    }

    public void SendMessage_Invite(string[] pidList, Action<bool> onComplete)
    {
        onComplete(false);
    }

    public void SendMessage_SendKey(string[] pidList, Action<bool> onComplete)
    {
        onComplete(false);
    }

    public void SendMessage_AskKey(string[] pidList, Action<bool> onComplete)
    {
        onComplete(false);
    }

    public void SendMessage_SendRaceMessage(string pid, int turn, Action<bool> onComplete)
    {
        onComplete(false);
    }
}
