/*
 * Stage data that joins a TableStage row, looked up by id, with server values. The constructor
 * loads only the table row. UpdateByJson overlays the keys present, reloads the row for the
 * possibly new id, and then lets "mode" override the table's game mode. Lists and objects are
 * replaced, never merged, and they stay null until their key first arrives.
 */
using System.Collections.Generic;


public class DAdventureStage
{
    public DAdventureStage(int _id)
    {
        id = _id;
        UpdateInfo();
    }

    public int id { get; private set; }

    public int heart { get; private set; }

    public bool isFirst { get; private set; }

    public int score { get; private set; }

    public float time { get; private set; }

    public int star { get; private set; }

    public List<int> starMission { get; private set; }

    public DAdventureMission mission { get; private set; }

    public List<DReward> rewards { get; private set; }

    public DMap map { get; private set; }

    public int chapterNo { get; private set; }

    public string chapterName { get; private set; }

    public int stageNo { get; private set; }

    public TYPE_GAME_MODE gameMode { get; private set; }

    public int icon { get; private set; }

    public int clearRt { get; private set; }

    public string desc { get; private set; }

    public string descMission { get; private set; }

    /// <summary>
    /// Uses the current id, so the row matches the latest id. The table is closed before the fields
    /// are copied from the row.
    /// </summary>
    void UpdateInfo()
    {
        TableStage table = Singleton<TableStage>.instance;
        RowStage info = table.GetInfo(id);
        table.Close();

        chapterNo = info.chapterNo;
        chapterName = info.chapterName;
        stageNo = info.stageNo;
        gameMode = info.mode;
        icon = info.icon;
        clearRt = info.clearRt;
        desc = info.desc;
        descMission = info.descMission;
    }

    public void UpdateByJson(Dictionary<string, object> _json)
    {
        if (_json.Has("id"))
        {
            id = int.Parse(_json["id"].ToString());
        }

        if (_json.Has("heart"))
        {
            heart = int.Parse(_json["heart"].ToString());
        }

        if (_json.Has("first"))
        {
            isFirst = _json["first"].ToString() == "1";
        }

        if (_json.Has("score"))
        {
            score = int.Parse(_json["score"].ToString());
        }

        if (_json.Has("time"))
        {
            time = float.Parse(_json["time"].ToString());
        }

        if (_json.Has("star"))
        {
            star = int.Parse(_json["star"].ToString());
        }

        if (_json.Has("starMission"))
        {
            // Replaces the previous list. When the key is absent, the old list, or null, is kept.
            starMission = new List<int>();

            foreach (object starValue in _json["starMission"] as List<object>)
            {
                starMission.Add(int.Parse(starValue.ToString()));
            }
        }

        if (_json.Has("mission"))
        {
            mission = new DAdventureMission(_json["mission"] as Dictionary<string, object>);
        }

        if (_json.Has("reward"))
        {
            rewards = new List<DReward>();

            foreach (object reward in _json["reward"] as List<object>)
            {
                rewards.Add(new DReward(reward as Dictionary<string, object>));
            }
        }

        if (_json.Has("map"))
        {
            map = new DMap(_json["map"] as Dictionary<string, object>);
        }

        // Must run after id is parsed so the table fields match the new id. It also resets
        // gameMode from the table, which is why "mode" is applied afterwards.
        UpdateInfo();

        if (_json.Has("mode"))
        {
            // Cast straight from the number without a range check.
            gameMode = (TYPE_GAME_MODE)int.Parse(_json["mode"].ToString());
        }
    }
}
