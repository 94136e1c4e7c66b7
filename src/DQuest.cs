using System.Collections.Generic;

public class DQuest
{
    public int id;
    public int questType;
    public int order;
    public string name;
    public DReward reward;

    public string qid;

    /// <summary>
    /// A value of -1 marks "not sent". CopyFrom skips negative values so they never overwrite known
    /// ones.
    /// </summary>
    public int score = -1;
    public int limit = -1;
    public float progress;
    public TYPE_QUEST_STATUS status;

    public DQuest(int _id, TYPE_QUEST_STATUS _status)
    {
        id = _id;
        status = _status;
    }

    public DQuest(Dictionary<string, object> _json)
    {
        Init(_json);
    }

    public void Init(Dictionary<string, object> _json)
    {
        id = int.Parse(_json["id"].ToString());
        if (_json.Has("score")) score = int.Parse(_json["score"].ToString());
        if (_json.Has("limit")) limit = int.Parse(_json["limit"].ToString());
        // When "status" is missing, the status keeps its previous or default value.
        if (_json.Has("status")) status = (TYPE_QUEST_STATUS)int.Parse(_json["status"].ToString());
        UpdateProgress();
    }

    /// <summary>
    /// Only a quest in the open status gets a real ratio. Every other status counts as 1. For
    /// example, score 3 with limit 4 gives 0.75. There is no clamp, and a limit of 0 makes a float
    /// division by zero.
    /// </summary>
    public void UpdateProgress()
    {
        progress = (status == TYPE_QUEST_STATUS.open) ? (score * 1f) / (limit * 1f) : 1f;
    }

    /// <summary>
    /// Score and limit change only when the source holds non-negative values. Status is always
    /// copied.
    /// </summary>
    public void CopyFrom(DQuest _info)
    {
        if (_info.score > -1) score = _info.score;
        if (_info.limit > -1) limit = _info.limit;
        status = _info.status;
        UpdateProgress();
    }
}
