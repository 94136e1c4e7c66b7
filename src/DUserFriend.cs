/*
 * Extends a user with battery send and request cooldowns. The server gives each cooldown in
 * seconds as of the update, and updated records when that was. The remaining-time properties count
 * down using realtime since then, never going below 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class DUserFriend : DUser
{
    public bool invited;

    /// <summary>
    /// This one timestamp serves both countdowns. Because every update sets it, an update without
    /// send or ask restarts both countdowns from their old values.
    /// </summary>
    public float updated;
    int batterySended;
    int batteryRequested;
    public DUserFriend(string _uid) : base(_uid) { }
    public DUserFriend(string _pid, string _name, string _faceUrl, int _smsStatus, int _pushStatus, int _publicStatus) : base(_pid, _name, _faceUrl, _smsStatus, _pushStatus, _publicStatus) { }
    public DUserFriend(string _uid, string _pid, string _name, string _faceUrl, int _smsStatus, int _pushStatus, int _publicStatus) : base(_uid, _pid, _name, _faceUrl, _smsStatus, _pushStatus, _publicStatus) { }

    /// <summary>
    /// Sending needs notifications enabled, through sms or push, and no send cooldown left.
    /// </summary>
    public bool batterySendable { get { return enabledNotification && (batterySendRemain == 0); } }
    public int batterySendRemain
    {
        get
        {
            // A value of 0 means no cooldown. For example, send 3600 parsed at realtime 100 gives
            // 3300 at realtime 400 and 0 from realtime 3700 on.
            int r = (batterySended == 0) ? 0 : Mathf.RoundToInt(batterySended - (Time.realtimeSinceStartup - updated));
            return (r < 0) ? 0 : r;
        }
    }

    /// <summary>
    /// Requesting does not check notification settings.
    /// </summary>
    public bool batteryRequestable { get { return (batteryRequestRemain == 0); } }
    public int batteryRequestRemain
    {
        get
        {
            int r = (batteryRequested == 0) ? 0 : Mathf.RoundToInt(batteryRequested - (Time.realtimeSinceStartup - updated));
            return (r < 0) ? 0 : r;
        }
    }

    public override void UpdateByJson(Dictionary<string, object> _json)
    {
        base.UpdateByJson(_json);

        if (_json.Has("send")) batterySended = int.Parse(_json["send"].ToString());
        if (_json.Has("ask")) batteryRequested = int.Parse(_json["ask"].ToString());
        updated = Time.realtimeSinceStartup;
    }
}
