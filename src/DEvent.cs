/*
 * Models event reward steps. DEvent extends DReward with an earned flag, a new-badge flag and a
 * condition value. DEventList parses the server's event payload into those entries, together with
 * the event type, step, score and a countdown. UpdateByJson stamps the local clock when it reads
 * the remaining time, so remainTime can count down without another request.
 */
using System.Collections.Generic;
using UnityEngine;

public class DEvent : DReward
{
    public bool earned;
    public bool isNew;
    public int cond;

    public DEvent(Dictionary<string, object> _json, bool _earned, bool _isNew) : base(_json)
    {
        Init(_json);

        earned = _earned;
        isNew = _isNew;
    }

    public override void Init(Dictionary<string, object> _json)
    {
        base.Init(_json);

        // cond stays 0 when the key is absent.
        if (_json.Has("cond"))
            cond = int.Parse(_json["cond"].ToString());
    }
}

/// <summary>
/// 획득 가능한 이벤트 정보.
/// </summary>
public class DEventList
{
    public bool isOpened;                // 오픈상태.
    public TYPE_EVENT eventType;         // 이벤트타입.
    public TYPE_EVENT_SCORE scoreType;   // 점수 타입.
    public int step;                     // 현재 단계
    public int score;                    // 현재 점수

    private float updated;               // 마지막 갱신 시간
    private int remain;                  // 남은 시간

    public List<DEvent> infos = new List<DEvent>();

    public int remainTime
    {
        // Subtracts the real seconds elapsed since the last update. For example, remain 99 with
        // 30.4 s elapsed gives 69, and the result never goes below 0; a stored 0 always reads 0.
        get { return remain == 0 ? 0 : Mathf.Max(0, Mathf.RoundToInt(remain - (Time.realtimeSinceStartup - updated))); }
    }

    public bool hasCache
    {
        get { return !infos.IsNullOrEmpty(); }
    }

    public void Clear()
    {
        infos.Clear();
    }

    public void UpdateByJson(Dictionary<string, object> _json)
    {
        if (_json.IsNullOrEmpty())
            return;

        updated = Time.realtimeSinceStartup;
        // One second is taken off the server value; a missing key stores 0, which remainTime reads
        // as 0.
        remain = _json.Has("remain") ? int.Parse(_json["remain"].ToString())-1 : 0;

        // Entries are cleared even when the payload has no items, which leaves hasCache false.
        infos.Clear();

        if (_json.Has("et"))
            eventType = (TYPE_EVENT)int.Parse(_json["et"].ToString());

        if (_json.Has("st"))
            scoreType = (TYPE_EVENT_SCORE)int.Parse(_json["st"].ToString());

        if (_json.Has("step"))
            step = int.Parse(_json["step"].ToString());

        if (_json.Has("score"))
            score = int.Parse(_json["score"].ToString());

        if (_json.Has("items"))
        {
            List<int> badges = new List<int>((_json["new"] as List<object>).ToIntArray());

            List<object> _items = _json["items"] as List<object>;

            for (int i = 0; i < _items.Count; i++)
                infos.Add(new DEvent(_items[i] as Dictionary<string, object>, ((i + 1) <= step), (badges.IndexOf(i + 1) > -1)));
        }
    }
}
