/*
 * Maintains the friend list by merging two sources: platform friend data through AddByPlatform and
 * server records through AddByServer, matching existing entries by platform id first and then by
 * game uid. The merged list supplies comma-joined id strings for server requests and lookups by
 * cleared stage. It is also split into game friends and platform-only friends.
 */
using System.Collections.Generic;

public class DFriend
{
    public bool changed;
    public float changedAt;
    public List<DUserFriend> users = new List<DUserFriend>();

    public DUserFriend AddByPlatform(string _pid, string _name, string _faceUrl, int _smsStatus, int _pushStatus, int _publicStatus, bool _isGameFriend)
    {
        // Platform matching uses pid only; when no entry has that pid, a new user is created and
        // appended.
        DUserFriend user = GetUser(_pid, false);
        if (user == null)
        {
            user = new DUserFriend(
                _pid,
                _name,
                _faceUrl,
                _smsStatus,
                _pushStatus,
                _publicStatus
            );
            // Entries added here take the current platform code, which AddByServer later compares
            // against.
            user.pt = SocialService.friend.platformCode;

            user.isGameFriend = _isGameFriend;

            users.Add(user);
        }
        else
        {
            user.pt = SocialService.friend.platformCode;
            // The existing uid is passed back in, so refreshing the platform info keeps the
            // server-assigned id.
            user.ResetBaseInfo(user.uid, _pid, _name, _faceUrl, _smsStatus, _pushStatus, _publicStatus);

            user.isGameFriend = _isGameFriend;
        }

        return user;
    }

    public void AddByServer(Dictionary<string, object> _json)
    {
        // A temporary user is parsed first so its ids can be matched before the list is touched.
        DUserFriend inUser = new DUserFriend(string.Empty);
        inUser.UpdateByJson(_json);

        // Records for the local player are dropped.
        if (inUser.uid == G.ME.uid)
            return; // 나는 친구가 아니다! 무시!!

        DUserFriend user = null;
        // Lookup tries pid first and falls back to uid only when pid found nothing; an empty pid
        // or uid skips that step.
        if (false == string.IsNullOrEmpty(inUser.pid))
            user = GetUser(inUser.pid, false);

        if (false == string.IsNullOrEmpty(inUser.uid) && null == user)
            user = GetUser(inUser.uid, true);

        if (null == user)
        {
            // An unmatched server user is added only when it belongs to the current platform, and
            // it is then marked as a game friend.
            if (inUser.pt == SocialService.friend.platformCode)
            {
                inUser.isGameFriend = true;
                users.Add(inUser);
            }
        }
        else
        {
            // A matched entry is updated from the raw JSON and removed if its platform code no
            // longer matches the current one.
            user.UpdateByJson(_json);

            if (user.pt != SocialService.friend.platformCode)
                users.Remove(user);
        }
    }

    public void UpdateInvitedUser(Dictionary<string, object> _json)
    {
        if (false == _json.Has("pid"))
            return;

        DUserFriend user = GetUser(_json["pid"].ToString(), false);
        if (null != user)
            user.invited = true;
        else
        {
            // 아마도... 트위터 사용시 친구 리스트를 가져올수 없어서 없을 뿐.
        }
    }

    /// <summary>
    /// A linear search that returns the first match on uid or pid, depending on _isUID, or null
    /// when nothing matches.
    /// </summary>
    public DUserFriend GetUser(string _id, bool _isUID)
    {
        if (_isUID == true)
        {
            for (int i = 0; i < users.Count; i++)
            {
                if (_id == users[i].uid)
                    return users[i];
            }
        }
        else
        {
            for (int i = 0; i < users.Count; i++)
            {
                if (_id == users[i].pid)
                    return users[i];
            }
        }

        return null;
    }

    public DUserFriend[] GetUsersInStage(int _stageId)
    {
        List<DUserFriend> retList = new List<DUserFriend>();

        for (int i = 0; i < users.Count; i++)
        {
            if (_stageId == users[i].finalClearedStageId)
                retList.Add(users[i]);
        }

        // Returns an empty array rather than null when no friend's final cleared stage matches.
        if (retList.IsNullOrEmpty())
            return new DUserFriend[0];
        else
            return retList.ToArray();
    }

    public string GetFriendIdList()
    {
        string ret = string.Empty;

        for (int i = 0; i < users.Count; i++)
        {
            DUserFriend user = users[i];

            // Only game friends are listed. Each gives its uid, or "P" plus its pid when the uid
            // is empty; for example, uids 7 and 9 and a pid-only friend 42 give "7,9,P42".
            if (user.isGameFriend == false)
                continue;

            if (false == string.IsNullOrEmpty(user.uid))
                ret += "," + user.uid;
            else if (false == string.IsNullOrEmpty(user.pid))
                ret += ",P" + user.pid;
        }

        if (string.IsNullOrEmpty(ret))
            return string.Empty;

        // Every entry is prefixed with a comma, so dropping the first character leaves the joined
        // list.
        return ret.Substring(1); // 맨 첫번째 ,를 제거.
    }

    public string GetFriendIdListForUpdate()
    {
        string ret = string.Empty;

        for (int i = 0; i < users.Count; i++)
        {
            DUserFriend user = users[i];

            if (user.isGameFriend == false)
                continue;

            // Friends with a uid are skipped unless flagged needUpdate; friends with only a pid
            // are always included.
            if (false == user.needUpdate && false == string.IsNullOrEmpty(user.uid))
                continue;

            if (false == string.IsNullOrEmpty(user.uid))
                ret += "," + user.uid;
            else if (false == string.IsNullOrEmpty(user.pid))
                ret += ",P" + user.pid;
        }

        if (string.IsNullOrEmpty(ret))
            return string.Empty;

        return ret.Substring(1); // 맨 첫번째 ,를 제거.
    }

    /// <summary>
    /// 게임 친구만 전송.
    /// </summary>
    /// <returns></returns>
    public List<DUserFriend> GetGameUsers()
    {
        List<DUserFriend> userList = new List<DUserFriend>();

        for (int i = 0; i < users.Count; i++)
        {
            DUserFriend user = users[i];
            // Game friends without a uid are left out.
            if (user.isGameFriend == true && false == string.IsNullOrEmpty(user.uid))
            {
                userList.Add(user);
            }
        }

        return userList;
    }
    
    /// <summary>
    /// 게임 친구가 아닌 플랫폼 친구만
    /// 서버에 등록되지 않은 유저는 난다크이기 때문에 등록된 유저는 제외한다.
    /// </summary>
    /// <returns></returns>
    public List<DUserFriend> GetPlatformUsers()
    {
        List<DUserFriend> userList = new List<DUserFriend>();

        for (int i = 0; i < users.Count; i++)
        {
            DUserFriend user = users[i];

            // Non-game friends without a pid are left out.
            if (user.isGameFriend == false && false == string.IsNullOrEmpty(user.pid))
            {
                userList.Add(user);
            }
        }

        return userList;
    }
}
