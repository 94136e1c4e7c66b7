/*
 * Holds one pet's record keyed by pid. Each constructor reduces its input to a pid for Init, which
 * asks the pet table singleton to fill the other fields only when injection is requested. Clone
 * builds a non-injected instance and copies every field across, avoiding a second table lookup.
 */
using System.Collections.Generic;

public class DPet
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

    /// <summary>
    /// 펫 정보 DTO (Table 데이터 아님!)
    /// </summary>
    /// <param name="_json"></param>
    public DPet(string _json, bool _inject)
    {
        var json = MiniJSON.Json.Deserialize(_json.Trim()) as Dictionary<string, object>;
        // The text is trimmed before parsing; a missing pid key gives pid 0.
        Init(json.Has("pid") ? int.Parse(json["pid"].ToString()) : 0, _inject);
    }

    public DPet(Dictionary<string, object> _json, bool _inject)
    {
        Init(_json.Has("pid") ? int.Parse(_json["pid"].ToString()) : 0, _inject);
    }

    public DPet(int _pid, bool _inject)
    {
        Init(_pid, _inject);
    }

    void Init(int _pid, bool _inject)
    {
        pid = _pid;

        if (_inject)
            Singleton<TablePet>.instance.InjectInfo(this);
    }

    public DPet Clone()
    {
        return new DPet(pid, false)
        {
            mid = mid,
            grade = grade,
            group = group,
            order = order,
            isReward = isReward,
            name = name,
            descLong = descLong,
            descShort = descShort,
            descGet = descGet
        };
    }

    public override string ToString()
    {
        return string.Format("[DPet] pid:{0}, mid:{1}, grade:{2}", pid, mid, grade);
    }
}
