/*
 * Runs an event-driven login against the JallaVexControl singleton. Init subscribes the handlers
 * once and stores the caller's callback. It then either initializes the SDK, whose OnInit opens
 * game login, or opens login directly. OnLogin records the connection result and passes it to the
 * stored callback exactly once. CheckAuth and LogIn copy a successful connection into UserStorage
 * before reading isLoggedIn. GetMyInfo builds the profile from the SDK's user info and writes the
 * game platform request parameters.
 */
using System;
using System.Collections.Generic;



/// <summary>
/// Game-platform login through the JallaVexControl singleton. Score, leaderboard and achievement
/// calls report success without doing anything.
/// </summary>
public sealed class SocialGameServiceJallaVex : SocialServiceImpl, ISocialGameServiceImpl
{
    /// <summary>
    /// platformCode becomes the string "8", which GetMyInfo copies into PF_GAME_TYPE.
    /// </summary>
    public SocialGameServiceJallaVex()
    {
        platformType = SocialService.SocialServiceType.Game;
        platformCode = 8.ToString();
    }



    //
    //  Properties...
    //
    public override bool isLoggedIn { get { return UserStorage.Social.gameConnected && SingletonSO<JallaVexControl>.instance.isLoggedIn; } }



    //
    //  Methods...
    //

    bool registedEvents;
    /// <summary>
    /// Every login event sets this flag, and LogOut clears it. CheckAuth and LogIn copy it into
    /// UserStorage only when it is true, so a failed login does not clear a stored connection.
    /// </summary>
    bool gameConnected;

    /// <summary>
    /// The guard stops a repeated Init from subscribing twice, which would run each handler twice
    /// per event.
    /// </summary>
    void RegistEvents()
    {
        if (registedEvents)
            return;
        registedEvents = true;

        SingletonSO<JallaVexControl>.instance.onNotSupported += OnNotSupported;
        SingletonSO<JallaVexControl>.instance.onError += OnError;
        SingletonSO<JallaVexControl>.instance.onInit += OnInit;
        SingletonSO<JallaVexControl>.instance.onLogin += OnLogin;
        SingletonSO<JallaVexControl>.instance.onSwitchAccount += OnSwitchAccount;
    }

    /// <summary>
    /// Mirrors RegistEvents, and the same flag makes a second call a no-op.
    /// </summary>
    void UnregistEvents()
    {
        if (!registedEvents)
            return;
        registedEvents = false;

        SingletonSO<JallaVexControl>.instance.onNotSupported -= OnNotSupported;
        SingletonSO<JallaVexControl>.instance.onError -= OnError;
        SingletonSO<JallaVexControl>.instance.onInit -= OnInit;
        SingletonSO<JallaVexControl>.instance.onLogin -= OnLogin;
        SingletonSO<JallaVexControl>.instance.onSwitchAccount -= OnSwitchAccount;
    }

    /// <summary>
    /// Only one callback can be pending. Init and LogIn overwrite it, so a callback that was still
    /// waiting is dropped and never called.
    /// </summary>
    Action<bool> onLoginHandle;

    /// <summary>
    /// The handle is cleared before it is invoked. Each callback then fires at most once, even if
    /// it starts another login that stores a new handle.
    /// </summary>
    void CallOnLoginHandle(bool success)
    {
        var action = onLoginHandle;
        onLoginHandle = null;
        if (action != null)
            action(success);
    }

    void OnNotSupported(string message)
    {
        CallOnLoginHandle(false);
    }

    void OnError(string message)
    {
        CallOnLoginHandle(false);
    }

    /// <summary>
    /// A successful init chains straight into the login screen, and the result arrives later
    /// through OnLogin. Any other state fails the pending callback.
    /// </summary>
    void OnInit(LanroNor.InitState state)
    {
        if (state == LanroNor.InitState.SUCCESS)
        {
            SingletonSO<JallaVexControl>.instance.OpenGameLogin();
            return;
        }

        CallOnLoginHandle(false);
    }

    void OnLogin(LanroNor.LoginState state, string message)
    {
        gameConnected = (state == LanroNor.LoginState.SUCCESS);

        // RELOGIN reopens the login screen and leaves the callback pending, because gameConnected
        // was already set to false above.
        if (state == LanroNor.LoginState.RELOGIN)
        {
            SingletonSO<JallaVexControl>.instance.OpenGameLogin();
            return;
        }

        if (state == LanroNor.LoginState.SUCCESS)
        {
            // A successful login still reports false when userInfo is null, because GetMyInfo
            // reads userInfo.uid.
            CallOnLoginHandle(SingletonSO<JallaVexControl>.instance.userInfo != null);
            return;
        }

        CallOnLoginHandle(false);
    }

    void OnSwitchAccount(LanroNor.SwitchAccountState state, string message)
    {
    }





    /// <summary>
    /// When the SDK is already initialized, the flag is restored from storage and login opens
    /// directly, skipping OnInit.
    /// </summary>
    public override void Init(Action<bool> onComplete)
    {
        RegistEvents();

        onLoginHandle = onComplete;

        if (!SingletonSO<JallaVexControl>.instance.isInitializedUnionSDK)
            SingletonSO<JallaVexControl>.instance.InitUnionSDK();
        else
        {
            gameConnected = UserStorage.Social.gameConnected;
            SingletonSO<JallaVexControl>.instance.OpenGameLogin();
        }
    }

    public override void CheckAuth(Action<bool> onComplete)
    {
        if (gameConnected)
            UserStorage.Social.gameConnected = gameConnected;

        onComplete(isLoggedIn);
    }

    /// <summary>
    /// This returns at once when already logged in. Otherwise the result comes back through OnLogin
    /// or OnError.
    /// </summary>
    public override void LogIn(Action<bool> onComplete)
    {
        if (gameConnected)
            UserStorage.Social.gameConnected = gameConnected;

        if (isLoggedIn)
        {
            onComplete(true);
            return;
        }

        onLoginHandle = onComplete;

        SingletonSO<JallaVexControl>.instance.OpenGameLogin();
    }

    public override void LogOut(Action<bool> onComplete)
    {
        // The SDK has no logout; the session ends here, so isLoggedIn reads false after it.
        UserStorage.Social.gameConnected = gameConnected = false;
        onComplete(false);
    }

    /// <summary>
    /// This shares LogOut's effect, so the callback receives false.
    /// </summary>
    public override void Unregister(Action<bool> onComplete)
    {
        LogOut(onComplete);
    }





    /// <summary>
    /// This needs a non-null userInfo, which only a successful OnLogin guarantees. The nickname is
    /// derived from the uid, and the default request parameters are flagged dirty after
    /// PF_GAME_TYPE and PF_GAME_ID change.
    /// </summary>
    public override void GetMyInfo(Action<bool> onComplete)
    {
        me = new Dictionary<string, string>();
        me["platformId"] = SingletonSO<JallaVexControl>.instance.userInfo.uid;
        me["name"] = ConvertUtil.CreateNick(me["platformId"]);
        me["faceUrl"] = string.Empty;
        me["smsStatus"] = UserStorage.Setting.smsStatus.ToString();
        me["pushStatus"] = UserStorage.Setting.pushStatus.ToString();
        me["publicStatus"] = UserStorage.Setting.publicStatus.ToString();

        DRequestDefaultParam.PF_GAME_TYPE = platformCode;
        DRequestDefaultParam.PF_GAME_ID = me["platformId"];
        DRequestParam.defaultParam.isDirty = true;

        onComplete(true);
    }

    public void SetScore(LeaderboardType leaderboardType, int score, Action<bool> onComplete)
    {
        onComplete(true);
    }

    public void ShowLeaderboard(Action<bool> onComplete)
    {
        onComplete(true);
    }

    public void UpdateAchievement(string achievementID, float prevStep, float currStep, float totalStep, Action<bool> onComplete)
    {
        onComplete(true);
    }

    public void ShowAchievements(Action<bool> onComplete)
    {
        onComplete(true);
    }
}
