/*
 * Collects notices built from JSON and keeps notice preferences in PlayerPrefs: a "|"-separated
 * list of blocked notice ids, a lobby notice count, and two timestamps whose comparison tells
 * whether the web notice changed since it was last seen. The block list, count and stamps persist
 * across sessions, while infos lives only in memory.
 */
using System.Collections.Generic;
using UnityEngine;

public class DNoticeList 
{
    public List<DNotice> infos = new List<DNotice>();

    public bool isEmpty
    {
        get { return infos.IsNullOrEmpty(); }
    }

    public int total
    {
        get { return infos.IsNullOrEmpty() ? 0 : infos.Count; }
    }

    public void Add(TYPE_NOTICE _type, Dictionary<string, object> _json)
    {
        var info = new DNotice(
            _type,
            _json.Has("Link") ? _json["Link"].ToString() : string.Empty,
            _json.Has("URL")  ? _json["URL"].ToString() : string.Empty
            );

        infos.Add(info);
    }

    public void ClearBlockIds()
    {
        PlayerPrefs.SetString("_NOTICE_IDS_", string.Empty);
    }

    public bool IsBlocked(string _id)
    {
        var blocks = PlayerPrefs.GetString("_NOTICE_IDS_", string.Empty).Split('|');
        return System.Array.IndexOf(blocks, _id) > -1;
    }

    public void ToggleBlock(string _id)
    {
        var blocks = PlayerPrefs.GetString("_NOTICE_IDS_", string.Empty).Split('|');
        var temp = new List<string>(blocks);
        // Toggles membership: a listed id is removed, otherwise it is appended, and the list is
        // written back joined with "|".
        if (System.Array.IndexOf(blocks, _id) > -1)
            temp.Remove(_id);
        else
            temp.Add(_id);

        PlayerPrefs.SetString("_NOTICE_IDS_", temp.ToArray().Join("|"));
    }

    public bool hasLobbyNotice
    {
        get
        {
            // Counts are stored as strings; a missing key reads as 0, meaning no lobby notice.
            int cnt = int.Parse(PlayerPrefs.GetString("_NOTICE_CNT_", "0"));
            return cnt > 0;
        }
    }
    public bool isUpdatedNoticeWeb
    {
        get
        {
            int ptime = int.Parse(PlayerPrefs.GetString("_NOTICE_PTS_", "0"));
            int ctime = int.Parse(PlayerPrefs.GetString("_NOTICE_WELVANIX_", "0"));
            // The web notice counts as updated while the latest stamp is later than the one saved
            // as seen.
            return ctime > ptime;
        }
    }

    /// <summary>
    /// 로비에게 보여질 팝업 갯수.; res/notice는 조회시마다 갱신됨.
    /// </summary>
    /// <param name="_count"></param>
    public void SetLobbyNoticeCount(int _count)
    {
        PlayerPrefs.SetString("_NOTICE_CNT_", _count.ToString());
    }

    public void SetLatestStamp(int _time)
    {
        PlayerPrefs.SetString("_NOTICE_WELVANIX_", _time.ToString());
    }

    public void UpdateLatestStamp()
    {
        // Marks the current latest stamp as seen, so isUpdatedNoticeWeb turns false until
        // SetLatestStamp stores a later value.
        PlayerPrefs.SetString("_NOTICE_PTS_", PlayerPrefs.GetString("_NOTICE_WELVANIX_", "0"));
    }
}
