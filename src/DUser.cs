/*
 * Holds a user profile model that is filled by the constructors, by ResetBaseInfo, or by partial
 * JSON updates where a missing key keeps its old value. Every fill stamps changedAt, and
 * needUpdate reports the profile as stale 600 seconds of realtime later. CopyTo copies every DUser
 * field onto another instance. Subclasses override UpdateByJson, call the base first, and then
 * read their own keys.
 */
using System.Collections.Generic;
using UnityEngine;

public class DUser
{
    public string uid;
    public string pt; // p type

    public string pid; // p id
    public bool isGameFriend;
    public string name;
    public int smsStatus;
    public int pushStatus;
    public int publicStatus; // 1 open 0 close

    public int carMid;
    public int petMid;
    public int carCount;
    public int petCount;

    public string faceRemoteUrl;
    public string faceCachePath;

    public int finalClearedStageId;
    public int totalStar;

    public float changedAt; // 마지막 갱신시간 (Time.realtimeSinceStartup)

    public int racRank;
    public int racScore;

    public int advRank;
    public int advScore;

    /// <summary>
    /// Only uid and the timestamp are set here; every other field keeps its default.
    /// </summary>
    public DUser(string _uid)
    {
        uid = _uid;
        changedAt = Time.realtimeSinceStartup;
    }

    public DUser(string _pid, string _name, string _faceUrl, int _smsStatus, int _pushStatus, int _publicStatus)
    {
        // Passes an empty uid, so ResetBaseInfo leaves uid unset.
        ResetBaseInfo(string.Empty, _pid, _name, _faceUrl, _smsStatus, _pushStatus, _publicStatus);
    }

    public DUser(string _uid, string _pid, string _name, string _faceUrl, int _smsStatus, int _pushStatus, int _publicStatus)
    {
        ResetBaseInfo(_uid, _pid, _name, _faceUrl, _smsStatus, _pushStatus, _publicStatus);
    }

    /// <summary>
    /// Notifications count as enabled if either sms or push is nonzero.
    /// </summary>
    public bool enabledNotification { get { return (enabledSms || enabledPush); } }
    public bool enabledSms { get { return smsStatus != 0; } }
    public bool enabledPush { get { return pushStatus != 0; } }
    public bool enabledPublic { get { return publicStatus != 0; } }
    
    /// <summary>
    /// For example, a profile changed at realtime 100 needs an update after realtime 700.
    /// </summary>
    public bool needUpdate { get { return changedAt < (Time.realtimeSinceStartup - 600f); } }

    public void ResetBaseInfo(string _uid, string _pid, string _name, string _faceUrl, int _smsStatus, int _pushStatus, int _publicStatus)
    {
        // A null or empty uid keeps the current uid, while the other fields are always
        // overwritten. _faceUrl must not be null because it is trimmed.
        if (!string.IsNullOrEmpty(_uid)) uid = _uid;

        pid = _pid;
        name = _name;
        smsStatus = _smsStatus;
        pushStatus = _pushStatus;
        publicStatus = _publicStatus;
        SetFaceUrl(_faceUrl.Trim());

        changedAt = Time.realtimeSinceStartup;
    }

    public void SetFaceUrl(string _faceUrl)
    {
        faceRemoteUrl = _faceUrl;
        // Setting both fields together keeps the cache path derived from the current remote URL.
        faceCachePath = RequestUtil.GetCacheFilepath(faceRemoteUrl, string.Empty);
    }

    public void CopyTo(DUser _other)
    {
        // Copies only fields declared in DUser, including changedAt. Subclass fields such as
        // battery cooldowns or ghost data are not copied.
        _other.uid = uid;

        _other.pt = pt;

        _other.pid = pid;
        _other.isGameFriend = isGameFriend;
        _other.name = name;
        _other.smsStatus = smsStatus;
        _other.pushStatus = pushStatus;
        _other.publicStatus = publicStatus;

        _other.carMid = carMid;
        _other.petMid = petMid;
        _other.carCount = carCount;
        _other.petCount = petCount;

        _other.faceRemoteUrl = faceRemoteUrl;
        _other.faceCachePath = faceCachePath;

        _other.finalClearedStageId = finalClearedStageId;
        _other.totalStar = totalStar;

        _other.changedAt = changedAt;

        _other.racRank = racRank;
        _other.racScore = racScore;

        _other.advRank = advRank;
        _other.advScore = advScore;
    }


    public void UpdateByJson(string _json)
    {
        // Trims, then parses with MiniJSON. JSON that is not an object passes null on.
        UpdateByJson(MiniJSON.Json.Deserialize(_json.Trim()) as Dictionary<string, object>);
    }

    public virtual void UpdateByJson(Dictionary<string, object> _json)
    {
        // Every JSON update marks the user as a game friend, whatever keys the update holds.
        isGameFriend = true;

        if (_json.Has("uid")) uid = _json["uid"].ToString();
        if (_json.Has("pt")) pt = _json["pt"].ToString();
        if (_json.Has("pid")) pid = _json["pid"].ToString();
        if (_json.Has("nick")) name = _json["nick"].ToString();
        if (_json.Has("face")) SetFaceUrl(_json["face"].ToString().Trim());

        if (_json.Has("sms")) smsStatus = int.Parse(_json["sms"].ToString());
        if (_json.Has("push")) pushStatus = int.Parse(_json["push"].ToString());
        if (_json.Has("public")) publicStatus = int.Parse(_json["public"].ToString());

        if (_json.Has("car")) carMid = int.Parse(_json["car"].ToString());
        if (_json.Has("pet")) petMid = int.Parse(_json["pet"].ToString());

        if (_json.Has("cars"))
        {
            // "cars" may be a list, counted by its length, or a plain number. For example, [a,b,c]
            // gives 3 and "5" gives 5. "pets" below works the same way.
            List<object> cars = _json["cars"] as List<object>;
            if (cars == null) carCount = int.Parse(_json["cars"].ToString());
            else carCount = cars.Count;
        }

        if (_json.Has("pets"))
        {
            List<object> pets = _json["pets"] as List<object>;
            if (pets == null) petCount = int.Parse(_json["pets"].ToString());
            else petCount = pets.Count;
        }

        if (_json.Has("stage")) finalClearedStageId = int.Parse(_json["stage"].ToString());
        if (_json.Has("stars")) totalStar = int.Parse(_json["stars"].ToString());
        // "rank" and "score" fill the race fields first. UpdateRank then runs afterwards, so
        // rac_rank and rac_score in the same dictionary win: rank 3 with rac_rank 5 ends as 5.
        if (_json.Has("rank")) racRank = int.Parse(_json["rank"].ToString());
        if (_json.Has("score")) racScore = int.Parse(_json["score"].ToString());

        UpdateRank(_json);

        // The timestamp is updated only after all fields are applied.
        changedAt = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Is also callable on its own; it changes only rank fields, not changedAt or isGameFriend.
    /// </summary>
    public void UpdateRank(Dictionary<string, object> _json)
    {
        if (_json.Has("adv_rank")) advRank = int.Parse(_json["adv_rank"].ToString());
        if (_json.Has("adv_score")) advScore = int.Parse(_json["adv_score"].ToString());
        if (_json.Has("rac_rank")) racRank = int.Parse(_json["rac_rank"].ToString());
        if (_json.Has("rac_score")) racScore = int.Parse(_json["rac_score"].ToString());
    }
}
