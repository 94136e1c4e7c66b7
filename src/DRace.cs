/*
 * Models race data. DRaceLobby holds the lobby state: score, week, rank, a reset timestamp, the
 * current stage and a ranking list. DRaceStage parses one stage, with its league text, a ghost
 * list sorted after parsing, and a map. DRaceRecord parses one finished race.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DRaceLobby
{
    /// <summary>
    /// Holds the reset timestamp from the server. It stays 0 until a "reset" key arrives.
    /// </summary>
    private int reset = 0;

    public DRaceLobby()
    {
    }

    public int score
    {
        get;
        private set;
    }

    public int week
    {
        get;
        private set;
    }

    public int rank
    {
        get;
        private set;
    }
    
    public DRaceStage stage
    {
        get;
        private set;
    }

    public List<DUserPvp> ranks
    {
        get;
        private set;
    }

    public int remainTime
    {
        // There is no clamp, so this goes negative once the reset time has passed, or while reset
        // is still 0.
        get { return reset - TimeUtil.GetTimeStamp(); }
    }

    public void UpdateByJson(Dictionary<string, object> _json)
    {
        if (_json.Has("score")) score = int.Parse(_json["score"].ToString());
        if (_json.Has("week")) week = int.Parse(_json["week"].ToString());
        if (_json.Has("rank")) rank = int.Parse(_json["rank"].ToString());
        if (_json.Has("reset")) reset = int.Parse(_json["reset"].ToString());

        // stage and ranks are replaced as whole objects only when their key is present. Otherwise
        // the previous objects remain.
        if (_json.Has("stage"))
        {
            stage = new DRaceStage(_json["stage"] as Dictionary<string, object>);
        }

        if (_json.Has("ranks"))
        {
            ranks = new List<DUserPvp>();
            // Each element is cast to a dictionary by the foreach. An element of any other type
            // throws InvalidCastException.
            foreach (Dictionary<string, object> json in _json["ranks"] as List<object>)
            {
                // Each entry starts as a DUserPvp with an empty uid and is then filled from its
                // JSON.
                var user = new DUserPvp(string.Empty);
                user.UpdateByJson(json as Dictionary<string, object>);
                ranks.Add(user);
            }
        }
    }


}

public class DRaceRecord
{
    public int recorded;
    public int map;
    public int rank;
    public float laptime;
    public int users;

    public DRaceRecord()
    {

    }

    public DRaceRecord(Dictionary<string, object> _json)
    {
        // All five keys are required, and all but ghosts must parse as integers.
        recorded = int.Parse(_json["recorded"].ToString());
        map = int.Parse(_json["map"].ToString());
        rank = int.Parse(_json["rank"].ToString());
        // Lap time arrives as integer milliseconds. For example, 83250 becomes 83.25 seconds.
        laptime = int.Parse(_json["laptime"].ToString()) / 1000f;
        // users is the number of entries in the ghosts list.
        users = (_json["ghosts"] as List<object>).Count;
    }
}

public class DRaceStage
{
    public TYPE_PVP type;

    public int ghostMax;
    public string ghostFiles;
    public List<DUserGhost> ghostUsers;

    public DRaceStage(Dictionary<string, object> _json)
    {
        UpdateByJson(_json);
    }

    public int leagueId { get; private set; } 
    public string leagueIcon { get; private set; } 
    public string leagueName { get; private set; }
    public int id { get; private set; }
    public int heart { get; private set; }
    public string rtid { get; private set; }
    public int turn { get; private set; }
    public DMap map { get; private set; }

    public void UpdateByJson(Dictionary<string, object> _json)
    {
        // League is optional. When present, its icon and name are copied from the TableRaceLeague
        // row.
        if (_json.Has("league"))
        {
            leagueId = int.Parse(_json["league"].ToString());
            RowRaceLeague info = Singleton<TableRaceLeague>.instance.GetInfo(leagueId);
            leagueIcon = info.icon;
            leagueName = info.name;
        }

        // id, heart, type, ghostMax, gfiles, ghosts and map are required. rtid and turn are
        // optional and otherwise keep earlier values.
        id = int.Parse(_json["id"].ToString());
        heart = int.Parse(_json["heart"].ToString());
        type = (TYPE_PVP)int.Parse(_json["type"].ToString());

        if (_json.Has("rtid")) rtid = _json["rtid"].ToString();
        if (_json.Has("turn")) turn = int.Parse(_json["turn"].ToString());
        
        ghostMax = int.Parse(_json["ghostMax"].ToString());
        ghostFiles = _json["gfiles"].ToString();
        // The ghost list is rebuilt from scratch on each update.
        ghostUsers = new List<DUserGhost>();
        foreach (Dictionary<string, object> json in _json["ghosts"] as List<object>)
        {
            var user = new DUserGhost(string.Empty);
            user.UpdateByJson(json as Dictionary<string, object>);
            ghostUsers.Add(user);
        }
        
        // Sorts finished ghosts ahead of unfinished ones, then by ascending time. The comparer
        // returns the rounded millisecond difference: 41.2 against 40.9 gives 300, so 40.9 comes
        // first. Times less than half a millisecond apart compare as equal.
        ghostUsers.Sort(new Comparison<DUserGhost>((DUserGhost _a, DUserGhost _b) => 
        {
            if (_a.finished != _b.finished)
            {
                if (_a.finished) return -1;
                if (_b.finished) return 1;
            }

            return Mathf.RoundToInt(_a.time * 1000f - _b.time * 1000f);
        }));

        // The map is built from the required "map" sub-dictionary.
        map = new DMap(_json["map"] as Dictionary<string, object>);
    }
}
