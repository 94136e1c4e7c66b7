/*
 * Holds one car's record keyed by pid. Each of the three constructors reduces its input to a pid
 * and hands it to Init, which asks the car table singleton to fill the remaining fields only when
 * injection is requested. Clone builds a non-injected instance and copies every field across, so
 * the table is not consulted again.
 */
using System.Collections.Generic;

public class DCar
{
    public int pid;
    public int mid;
    public int grade;
    public int group;
    public int order;
    public bool isReward;
    public string name;
    public string descLong;
    public string descShort;
    public string descGet;
    public string abIcon;
    public int scoreItemId;

    /// <summary>
    /// 차량 정보 DTO (Table 데이터 아님!)
    /// </summary>
    /// <param name="_json"></param>
    public DCar(string _json, bool _inject)
    {
        var json = MiniJSON.Json.Deserialize(_json.Trim()) as Dictionary<string, object>;
        // The JSON text is trimmed before parsing; a missing pid key gives pid 0.
        Init(json.Has("pid") ? int.Parse(json["pid"].ToString()) : 0, _inject);
    }

    public DCar(Dictionary<string, object> _json, bool _inject)
    {
        Init(_json.Has("pid") ? int.Parse(_json["pid"].ToString()) : 0, _inject);
    }

    public DCar(int _pid, bool _inject)
    {
        Init(_pid, _inject);
    }

    void Init(int _pid, bool _inject)
    {
        pid = _pid;

        if (_inject)
            Singleton<TableCar>.instance.InjectInfo(this);
    }

    public DCar Clone()
    {
        return new DCar(pid, false)
        {
            mid = mid,
            grade = grade,
            group = group,
            order = order,
            isReward = isReward,
            name = name,
            descLong = descLong,
            descShort = descShort,
            descGet = descGet,
            abIcon = abIcon,
            scoreItemId = scoreItemId
        };
    }

    public override string ToString()
    {
        return string.Format("[DCar] pid:{0}, mid:{1}, grade:{2}", pid, mid, grade);
    }
}
