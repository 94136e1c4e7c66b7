/*
 * Signs a player in as a guest using the device's advertising id. Init requests that id
 * asynchronously, stores it as AD_ID and as the device platform id, and fills the profile from it.
 * Logged-in state is the persisted guestConnected flag, which LogIn sets and LogOut clears.
 * CheckAuth and GetMyInfo always report success.
 */
using System;
using System.Collections.Generic;



public sealed class SocialServiceGuest : SocialServiceImpl
{
    /// <summary>
    /// The caller supplies platformCode, and Init copies it into PF_DEVICE_TYPE.
    /// </summary>
    public SocialServiceGuest(string platformCode)
    {
        platformType = SocialService.SocialServiceType.Guest;
        this.platformCode = platformCode;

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
    public override bool isLoggedIn { get { return UserStorage.Social.guestConnected; } }



    //
    //  Methods...
    //
    public override void Init(Action<bool> onComplete)
    {
        // onComplete runs only inside the advertising-id callback, so the result is asynchronous.
        DeviceService.RequestAdvertisingIdentifier((advertisingId) =>
        {
            DRequestDefaultParam.AD_ID = advertisingId;

            DRequestDefaultParam.PF_DEVICE_TYPE = platformCode;
            DRequestDefaultParam.PF_DEVICE_ID = DRequestDefaultParam.AD_ID;
            DRequestParam.defaultParam.isDirty = true;

            // The platform id equals the advertising id, and the nickname is derived from it.
            me["platformId"] = DRequestDefaultParam.PF_DEVICE_ID;
            me["name"] = ConvertUtil.CreateNick(me["platformId"]);

            onComplete(true);
        }, true);
    }

    /// <summary>
    /// This reports true even when guestConnected is false.
    /// </summary>
    public override void CheckAuth(Action<bool> onComplete)
    {
        onComplete(true);
    }

    public override void LogIn(Action<bool> onComplete)
    {
        UserStorage.Social.guestConnected = true;
        onComplete(true);
    }

    public override void LogOut(Action<bool> onComplete)
    {
        UserStorage.Social.guestConnected = false;
        onComplete(true);
    }

    public override void Unregister(Action<bool> onComplete)
    {
        LogOut(onComplete);
    }

    /// <summary>
    /// Init already filled the profile, so nothing is left to fetch here.
    /// </summary>
    public override void GetMyInfo(Action<bool> onComplete)
    {
        onComplete(true);
    }
}
