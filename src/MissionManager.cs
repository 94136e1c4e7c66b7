/*
 * Holds the mission trackers for one run and feeds them from global events. Fever starts, combos
 * and coin pickups become score updates, and each tracker applies an update only if its mission
 * type matches. The listeners are registered in the constructor, but the tracker list exists only
 * after one of the Init overloads runs, so Init has to come before any of these events arrives.
 * Success and the result string are read from the trackers afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionManager
{
    private List<MissionTracker> missionTrackers = null;

    public MissionManager(GameModeBase _ctlGame)
    {
        G.ED.AddEventListener<EFeverEvent>(SolvonorEventType.FEVER_START, OnEvent_ActionFever);
        G.ED.AddEventListener<EActionEvent>(SolvonorEventType.COMBO, OnEvent_ActionCombo);
        G.ED.AddEventListener<EHitItemEvent>(SolvonorEventType.COIN, OnEvent_GetCoin);
    }

    public void Init()
    {
        missionTrackers = new List<MissionTracker>();
    }

    /// <summary>
    /// Builds at most one tracker. A null mission leaves the list empty, which isEnabled reports as
    /// false and isMissionSuccess counts as success.
    /// </summary>
    public void Init(DAdventureMission _mission)
    {
        missionTrackers = new List<MissionTracker>();
        if (_mission != null)
        {
            missionTrackers.Add(new MissionTracker(_mission));
        }
    }

    public bool isEnabled { get { return missionTrackers.IsNullOrEmpty() == false; } }

    public bool isMissionSuccess
    {
        get
        {
            // 미션이 없음 = 성공
            if (missionTrackers.IsNullOrEmpty())
                return true;

            // 미션이 하나라도 실패
            for (int i = 0; i < missionTrackers.Count; i++)
            {
                if (missionTrackers[i].isSuccess == false)
                    return false;
            }

            return true;
        }
    }

    public string result
    {
        get
        {
            // One character per tracker in list order, '1' for success and '0' for failure: with
            // two trackers where only the first succeeds, the result is "10".
            string _result = string.Empty;
            for (int i = 0; i < missionTrackers.Count; i++)
            {
                _result += missionTrackers[i].isSuccess ? "1" : "0";
            }
            return _result;
        }
    }

    public MissionTracker GetMissionTracker(int _id)
    {
        // Ids are one-based: id 1 returns the first tracker.
        return missionTrackers[_id - 1];
    }

    public void TrackMissionScore(TYPE_ADVENTURE_MISSION _type, METHOD_MISSION_SCORE _method, int _v)
    {
        for (int i = 0; i < missionTrackers.Count; i++)
        {
            missionTrackers[i].SetScore(_type, _method, _v);
        }
    }



    public void TrackObject(int _tid)
    {

    }

    private void OnEvent_ActionFever(EFeverEvent _e)
    {
        if (_e.type == (int)SolvonorEventType.FEVER_START)
        {
            TrackMissionScore(TYPE_ADVENTURE_MISSION.feverUse, METHOD_MISSION_SCORE.incr, 1);
        }
    }

    private void OnEvent_ActionCombo(EActionEvent _e)
    {
        // resetGT keeps only a larger value, so the tracker ends up holding the highest combo
        // reached in the run.
        TrackMissionScore(TYPE_ADVENTURE_MISSION.comboMax, METHOD_MISSION_SCORE.resetGT, _e.combo);
    }

    private void OnEvent_GetCoin(EHitItemEvent _e)
    {
        // A big coin counts as 10 toward the coin mission and a small one as 1.
        TrackMissionScore(TYPE_ADVENTURE_MISSION.coinItem, METHOD_MISSION_SCORE.incr, _e.isBig ? 10 : 1);
    }

    public void DebugLog()
    {
        for (int i = 0; i < missionTrackers.Count; i++)
        {
        }
    }
}
