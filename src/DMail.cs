/*
 * Builds a server mail entry from JSON, parsing its id, type code, message key, remaining time and
 * optional reward, and turns the message into a display title through Localization2. Key request
 * and key gift mails get fixed title templates filled with the sender's nick. Event mails assemble
 * their title from the event table. Any title that still starts with "@" is localized at the end,
 * and RemainTime counts down locally from the moment Init ran.
 */
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;

// 서버에서 보내는 메시지.
public class DMail
{
    public string mailId;
    public MsgType type;
    public DUserFriend from;
    public string title;
    public int created;
    public int remain;
    public float updated;
    public string link;
    public DReward reward;

    public DMail()
    {
    }

    public DMail(string _json)
    {
        var json = Json.Deserialize(_json.Trim()) as Dictionary<string, object>;
        Init(json);
    }

    public DMail(Dictionary<string, object> _json)
    {
        Init(_json);
    }

    public int RemainTime
    {
        // For example, rem 100 is stored as 99, and read 20.6 s later it gives 78; a stored 0
        // always reads 0.
        get { return remain == 0 ? 0 : Mathf.Max(0, Mathf.RoundToInt(remain - (Time.realtimeSinceStartup - updated))); }
    }

    void Init(Dictionary<string, object> _json)
    {
        //{"id":"1","type":"R","msg":"@UI_DYN_MAIL_PUSH_0","rem":1646871}
        mailId = _json["id"].ToString();
        type = convertToMessageType(_json["type"].ToString());
        title = _json["msg"].ToString();
        // One second is subtracted from the server value, and updated records the moment counting
        // starts.
        remain = int.Parse(_json["rem"].ToString()) - 1;
        updated = Time.realtimeSinceStartup;

        if (_json.Has("reward"))
            reward = new DReward(_json["reward"] as Dictionary<string, object>);

        if (type == MsgType.KeyRequest ||
           type == MsgType.KeyGift)
        {
            if (type == MsgType.KeyRequest)
                title = "@UI_DYN_MAIL_TITLE_1|{0}";

            if (type == MsgType.KeyGift)
                title = "@UI_DYN_MAIL_TITLE_3|{0}";

            // Without a nick, the template keeps its {0} placeholder when it is localized.
            if (_json.Has("nick"))
                title = string.Format(title, _json["nick"].ToString());

            title = Localization2.Get(title);
        }
        else if (type == MsgType.Event)
        {
            // @EVENT_58_SLID_3

            string[] txts = title.Split('_');

            // A title such as "@EVENT_58_SLID_3" splits into the event id at index 1 and a text
            // key part at index 2, and each is looked up to build the title.
            if (txts[0] == "@EVENT")
            {
                title = Singleton<TableEventType>.instance.GetInfo(int.Parse(txts[1])).name + " " + Localization2.Get("@AC_0033|" + txts[2]) + " " + Localization2.Get("@AC_0047");
            }
        }
        else if (type == MsgType.WeeklyRaceReward)
        {
            title = Localization2.Get(title);
        }

        // Catches titles of other types, such as unknown ones, that are still message keys.
        if (title.StartsWith("@"))
            title = Localization2.Get(title);
    }

    MsgType convertToMessageType(string _type)
    {
        MsgType ret = MsgType.None;

        switch (_type)
        {
            // Unlisted codes become Unknown, not None.
            case "R": ret = MsgType.KeyRequest; break;
            case "S": ret = MsgType.KeyGift; break;
            case "C": ret = MsgType.WeeklyRaceReward; break;
            case "8": ret = MsgType.Event; break;
            default:
                ret = MsgType.Unknown;
                break;
        }

        return ret;
    }
}
