/*
 * Holds one account as read from a JSON-style dictionary. Parse builds a list of accounts, and
 * UpdateByJson can be called again on the same instance with partial data, because each field
 * changes only when its key is present. The derived properties (isNew, isConnected, socialType)
 * are computed from the current uid, pt and pid, so they follow the latest update. Two accounts
 * are equal when their uid matches.
 */
using System.Collections.Generic;
using UnityEngine;


public class DAccount : System.IEquatable<DAccount>
{
    public DAccount(Dictionary<string, object> _json)
    {
        UpdateByJson(_json);
    }

    /// <summary>
    /// Keeps the input order. Each element is cast with `as`, so every entry is expected to be a
    /// Dictionary&lt;string, object&gt;.
    /// </summary>
    public static List<DAccount> Parse(List<object> _accounts)
    {
        List<DAccount> list = new List<DAccount>();

        foreach (object acc in _accounts)
        {
            list.Add(new DAccount(acc as Dictionary<string, object>));
        }

        return list;
    }

    public bool isNew
    {
        get
        {
            // A uid of -1 has to come from the data: UpdateByJson leaves uid untouched when the
            // key is missing, and a new instance starts at 0.
            return uid == -1;
        }
    }

    public bool isConnected
    {
        get
        {
            // pt and pid must both match within the same pair; a pt from one pair with a pid from
            // another does not count.
            if (pt == DRequestDefaultParam.PF_FRIEND_TYPE && pid == DRequestDefaultParam.PF_FRIEND_ID)
            {
                return true;
            }

            if (pt == DRequestDefaultParam.PF_GAME_TYPE && pid == DRequestDefaultParam.PF_GAME_ID)
            {
                return true;
            }

            if (pt == DRequestDefaultParam.PF_DEVICE_TYPE && pid == DRequestDefaultParam.PF_DEVICE_ID)
            {
                return true;
            }

            return false;
        }
    }

    public bool active;
    public int uid;
    public int lastLogin;
    public string status;
    public int expire;

    public SocialService.SocialServiceType socialType
    {
        get
        {
            return SocialControl.GetSocialType(pt);
        }
    }

    public float updated;
    public Dictionary<SocialService.SocialServiceType, DAccountPlatform> platforms;

    public string pt;
    public string pid;
    public string nick;
    public string face;
    public int stage;
    public int coin;
    public int cube;

    public void UpdateByJson(Dictionary<string, object> _json)
    {
        if (_json.Has("active"))
        {
            active = _json["active"].ToString() == "1" ? true : false;
        }

        if (_json.Has("uid"))
        {
            uid = int.Parse(_json["uid"].ToString());
        }

        if (_json.Has("log_t"))
        {
            lastLogin = int.Parse(_json["log_t"].ToString());
        }

        if (_json.Has("status"))
        {
            status = _json["status"].ToString();
        }

        // expire is taken only while it is still 0, so the first positive value read is kept by
        // later updates. Within one call, del_t wins over ban_t.
        if (expire == 0 && _json.Has("del_t"))
        {
            expire = int.Parse(_json["del_t"].ToString());
        }

        if (expire == 0 && _json.Has("ban_t"))
        {
            expire = int.Parse(_json["ban_t"].ToString());

            // A positive ban time turns the status into "B" unless the status is already "P" or
            // "E".
            if (0 < expire && status != "P" && status != "E")
            {
                status = "B";
            }
        }

        // Runs on every call while expire is positive, not only when the value was just read. For
        // example, a del_t of 100 gives 103 on that call.
        if (0 < expire)
        {
            expire += 3;
        }

        // Stamped on every call, even when no other key is present.
        updated = Time.realtimeSinceStartup;
        if (_json.Has("pf"))
        {
            // The whole dictionary is replaced, not merged. Platforms are keyed by social type, so
            // two entries with the same type leave only the last one. Each platform takes the uid
            // set earlier in this call, which is why uid is parsed before this step.
            platforms = new Dictionary<SocialService.SocialServiceType, DAccountPlatform>();

            foreach (object plat in _json["pf"] as List<object>)
            {
                DAccountPlatform newPlat = new DAccountPlatform(uid, plat as Dictionary<string, object>);
                platforms[newPlat.socialType] = newPlat;
            }
        }

        if (_json.Has("pt"))
        {
            pt = _json["pt"].ToString();
        }

        if (_json.Has("pid"))
        {
            pid = _json["pid"].ToString();
        }

        if (_json.Has("nick"))
        {
            nick = _json["nick"].ToString();
        }

        if (_json.Has("face"))
        {
            face = _json["face"].ToString();
        }

        if (_json.Has("stage"))
        {
            stage = int.Parse(_json["stage"].ToString());
        }

        if (_json.Has("coin"))
        {
            coin = int.Parse(_json["coin"].ToString());
        }

        if (_json.Has("cube"))
        {
            cube = int.Parse(_json["cube"].ToString());
        }
    }

    /// <summary>
    /// Compares only uid, so different data with the same uid counts as equal.
    /// </summary>
    public bool Equals(DAccount _other)
    {
        if (_other == null)
        {
            return false;
        }

        return uid == _other.uid;
    }

    public override string ToString()
    {
        return string.Format("[DAccount] uid:{0}, active:{1}, pt:{2}, pid:{3}, nick:{4}, lastLogin:{5}, status:{6}, expire:{7}", uid, active, pt, pid, nick, lastLogin, status, expire);
    }
}
