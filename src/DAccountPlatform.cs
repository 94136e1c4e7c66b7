/*
 * Describes one platform (pt, pid) linked to an account uid, with the social type resolved from pt
 * when the object is built. It cannot be changed after construction.
 */
using System.Collections.Generic;


public class DAccountPlatform
{
    public DAccountPlatform(int _uid, string _pt, string _pid)
    {
        uid = _uid;
        pt = _pt;
        pid = _pid;
        socialType = SocialControl.GetSocialType(pt);
    }

    public DAccountPlatform(int _uid, Dictionary<string, object> _json)
    {
        uid = _uid;
        // pt and pid are required here, and the Dictionary indexer throws if either is missing.
        // active is optional and counts only when it is exactly "1".
        pt = _json["pt"].ToString();
        pid = _json["pid"].ToString();
        isActive = _json.Has("active") && _json["active"].ToString() == "1";
        socialType = SocialControl.GetSocialType(pt);
    }

    public int uid { get; private set; }
    public string pt { get; private set; }
    public string pid { get; private set; }
    public bool isActive { get; private set; }
    public SocialService.SocialServiceType socialType { get; private set; }

    public override string ToString()
    {
        return string.Format("[DAccountPlatform] uid:{0}, socialType:{1}, pt:{2}, pid:{3}, isActive:{4}", uid, socialType, pt, pid, isActive);
    }
}
