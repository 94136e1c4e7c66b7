/*
 * Simulates a game or friend platform without any SDK. An in-memory status of 1 or 0 is seeded
 * from the matching UserStorage flag. LogIn and LogOut flip the status and write it back, and Init
 * re-saves it. GetMyInfo derives a prefixed id from the advertising id or the device identifier
 * and publishes it into the game or friend request parameters. Every other call succeeds at once
 * without doing anything.
 */
using System;
using System.Collections.Generic;



public sealed class SocialServiceFake : SocialServiceImpl, ISocialGameServiceImpl, ISocialFriendServiceImpl
{
    /// <summary>
    /// For a type other than Game or Friend, platformCode is left unset and status stays 0.
    /// isLoggedIn is then false, and the later switches change nothing.
    /// </summary>
    public SocialServiceFake(SocialService.SocialServiceType type)
    {
        platformType = type;

        switch (platformType)
        {
            case SocialService.SocialServiceType.Game:
                platformCode = 98.ToString();
                status = (UserStorage.Social.gameConnected) ? 1 : 0;
                break;

            case SocialService.SocialServiceType.Friend:
                platformCode = 97.ToString();
                status = (UserStorage.Social.friendConnected) ? 1 : 0;
                break;
        }

        // The id and name stay empty until GetMyInfo fills them.
        me = new Dictionary<string, string>();
        me["platformId"] = string.Empty;
        me["name"] = string.Empty;
        me["faceUrl"] = string.Empty;
        me["smsStatus"] = UserStorage.Setting.smsStatus.ToString();
        me["pushStatus"] = UserStorage.Setting.pushStatus.ToString();
        me["publicStatus"] = UserStorage.Setting.publicStatus.ToString();
    }



    //
    //  Properties...
    //
    int status;
    /// <summary>
    /// Only a status of exactly 1 counts as logged in.
    /// </summary>
    public override bool isLoggedIn { get { return (status == 1); } }



    //
    //  Methods...
    //
    public override void Init(Action<bool> onComplete)
    {
        // This writes the in-memory status back to the matching storage flag. Unless LogIn or
        // LogOut ran first, it is the same value the constructor read.
        switch (platformType)
        {
            case SocialService.SocialServiceType.Game: UserStorage.Social.gameConnected = isLoggedIn; break;
            case SocialService.SocialServiceType.Friend: UserStorage.Social.friendConnected = isLoggedIn; break;
        }

        onComplete(true);
    }

    public override void CheckAuth(Action<bool> onComplete)
    {
        onComplete(isLoggedIn);
    }

    public override void LogIn(Action<bool> onComplete)
    {
        // Login always succeeds. The storage flag is written right after, so a later constructor
        // seeds status 1.
        status = 1;

        switch (platformType)
        {
            case SocialService.SocialServiceType.Game: UserStorage.Social.gameConnected = isLoggedIn; break;
            case SocialService.SocialServiceType.Friend: UserStorage.Social.friendConnected = isLoggedIn; break;
        }

        onComplete(true);
    }

    public override void LogOut(Action<bool> onComplete)
    {
        status = 0;

        switch (platformType)
        {
            case SocialService.SocialServiceType.Game: UserStorage.Social.gameConnected = isLoggedIn; break;
            case SocialService.SocialServiceType.Friend: UserStorage.Social.friendConnected = isLoggedIn; break;
        }

        onComplete(true);
    }

    public override void Unregister(Action<bool> onComplete)
    {
        // This shares LogOut's effect, so the callback receives true.
        LogOut(onComplete);
    }





    public override void GetMyInfo(Action<bool> onComplete)
    {
        switch (platformType)
        {
            // An empty AD_ID falls back to the device identifier. For example, AD_ID "abc" gives
            // "G-abc" for Game and "F-abc" for Friend.
            case SocialService.SocialServiceType.Game: me["platformId"] = "G-" + (string.IsNullOrEmpty(DRequestDefaultParam.AD_ID) ? DeviceService.GetUniqueIdentifier() : DRequestDefaultParam.AD_ID); break;
            case SocialService.SocialServiceType.Friend: me["platformId"] = "F-" + (string.IsNullOrEmpty(DRequestDefaultParam.AD_ID) ? DeviceService.GetUniqueIdentifier() : DRequestDefaultParam.AD_ID); break;
        }
        me["name"] = ConvertUtil.CreateNick(me["platformId"]);

        // Game writes PF_GAME_TYPE and PF_GAME_ID, and Friend writes PF_FRIEND_TYPE and
        // PF_FRIEND_ID. The dirty flag is set after the switch, so it is set for every type.
        switch (platformType)
        {
            case SocialService.SocialServiceType.Game:
                DRequestDefaultParam.PF_GAME_TYPE = platformCode;
                DRequestDefaultParam.PF_GAME_ID = me["platformId"];
                break;
            case SocialService.SocialServiceType.Friend:
                DRequestDefaultParam.PF_FRIEND_TYPE = platformCode;
                DRequestDefaultParam.PF_FRIEND_ID = me["platformId"];
                break;
        }
        DRequestParam.defaultParam.isDirty = true;

        onComplete(true);
    }

    public void UpdateAchievement(string achievementID, float prevStep, float currStep, float totalStep, Action<bool> onComplete)
    {
        onComplete(true);
    }

    public void SetScore(LeaderboardType leaderboardType, int score, Action<bool> onComplete)
    {
        onComplete(true);
    }

    public void ShowAchievements(Action<bool> onComplete)
    {
        onComplete(true);
    }

    public void ShowLeaderboard(Action<bool> onComplete)
    {
        onComplete(true);
    }

    /// <summary>
    /// Nothing assigns friends, so it reads null, even though GetFriends reports success.
    /// </summary>
    public List<string> friends { get; private set; }

    public void GetFriends(Action<bool> onComplete)
    {
        onComplete(true);
    }

    public void SendMessage_Invite(string[] pidList, Action<bool> onComplete)
    {
        onComplete(true);
    }

    public void SendMessage_SendKey(string[] pidList, Action<bool> onComplete)
    {
        onComplete(true);
    }

    public void SendMessage_AskKey(string[] pidList, Action<bool> onComplete)
    {
        onComplete(true);
    }

    public void SendMessage_SendRaceMessage(string pid, int turn, Action<bool> onComplete)
    {
        onComplete(true);
    }
}
