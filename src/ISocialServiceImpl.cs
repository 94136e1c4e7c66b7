/*
 * Defines what a social platform backend exposes: identity properties, plus init, auth, login,
 * logout, unregister and profile calls that return void and report completion through a bool
 * callback.
 */
using System.Collections.Generic;

public interface ISocialServiceImpl
{
    //------------------------------------------------------------------------//
	// Properties
	//------------------------------------------------------------------------//
	SocialService.SocialServiceType platformType { get; }
	string platformCode { get; }
    /// <summary>
    /// Profile data held as string key-value pairs; which keys appear is left to each
    /// implementation.
    /// </summary>
    Dictionary<string, string> me { get; }
    bool isLoggedIn { get; }

    //------------------------------------------------------------------------//
	// Methods
	//------------------------------------------------------------------------//
    void Init(System.Action<bool> onComplete);
    void CheckAuth(System.Action<bool> onComplete);
    void LogIn(System.Action<bool> onComplete);
    void LogOut(System.Action<bool> onComplete);
    void Unregister(System.Action<bool> onComplete);
    void GetMyInfo(System.Action<bool> onComplete);
}
