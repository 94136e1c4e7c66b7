/*
 * Tracks adventure progress: stars and mission state per stage, star totals per chapter, and
 * limits derived from server values. UpdateByJson sets the limits first, fills every stage slot,
 * applies the "stage" entries and then rebuilds the chapter totals. InitStage and SetStage create
 * the current DAdventureStage and copy its chapter and stage ids into G.
 */
using System.Collections.Generic;
using UnityEngine;


public class DAdventureLobby
{
    public static int CHAPTER_LIMIT = 10;
    public static int STAGE_PER_CHAPTER = 10;

    Dictionary<int, int> stageStarList = new Dictionary<int, int>();
    Dictionary<int, int> stageMissionList = new Dictionary<int, int>();
    Dictionary<int, int> chapterStarList = new Dictionary<int, int>();

    public int openedChapterId { get; private set; }
    public int chapterLimit { get; private set; }

    public int stagePerChapter { get; private set; }
    public int stageLimit { get; private set; }

    public int starLimit { get; private set; }

    public int chapterStarLimit { get; private set; }

    public int totalStarBeforeAdv { get; private set; }

    public DMap map { get; private set; }

    public DAdventureStage stage { get; private set; }

    public int GetStageStar(int _stageId)
    {
        return stageStarList.Has(_stageId) ? stageStarList[_stageId] : 0;
    }

    public bool IsMissionCleared(int _stageId)
    {
        // A mission counts as cleared only when its stored value is exactly 1. Unknown stages are
        // not cleared.
        return stageMissionList.Has(_stageId) ? 1 == stageMissionList[_stageId] : false;
    }

    public int GetChapterStar(int _chapterId)
    {
        return chapterStarList.Has(_chapterId) ? chapterStarList[_chapterId] : 0;
    }

    public void InitStage(int _stageId)
    {
        stage = new DAdventureStage(_stageId);

        G.chapterId = stage.chapterNo;
        G.stageId = stage.id;
    }

    public void SetStage(int _stageId)
    {
        // Only the upper bound is clamped. For example, with stageLimit 100, id 120 becomes 100,
        // while zero or negative ids pass through.
        InitStage(Mathf.Min(stageLimit, _stageId));
    }

    public void UpdateByJson(Dictionary<string, object> _json)
    {
        if (_json.Has("openedChapter"))
        {
            openedChapterId = int.Parse(_json["openedChapter"].ToString());
        }

        if (_json.Has("lastChapter"))
        {
            chapterLimit = int.Parse(_json["lastChapter"].ToString());
        }

        if (_json.Has("spc"))
        {
            stagePerChapter = int.Parse(_json["spc"].ToString());
        }

        // Recomputed on every call from the current fields, even when the keys are absent. With
        // spc 10 and lastChapter 5, stageLimit is 50, starLimit 150 and chapterStarLimit 30, at
        // three stars per stage.
        stageLimit = stagePerChapter * chapterLimit;
        starLimit = stageLimit * 3;
        chapterStarLimit = stagePerChapter * 3;

        // Every stage from 1 to stageLimit gets an entry, so the chapter sum below can index each
        // stage. Values already stored are kept.
        for (int i = 1; i <= stageLimit; ++i)
        {
            if (!stageStarList.Has(i))
            {
                stageStarList[i] = 0;
            }
        }

        if (_json.Has("stage"))
        {
            string[] starList = (_json["stage"] as List<object>).ToStringArray();

            for (int i = 0; i < starList.Length; ++i)
            {
                // Each entry has the form "stage:star:mission". For example, "12:3:1" gives stage
                // 12 three stars and a cleared mission. Fewer than three parts throws.
                string[] stageData = starList[i].Split(':');
                int stageNo = int.Parse(stageData[0]);
                stageStarList[stageNo] = int.Parse(stageData[1]);
                stageMissionList[stageNo] = int.Parse(stageData[2]);
            }

            for (int i = 1; i <= chapterLimit; ++i)
            {
                // Chapter totals are reset and rebuilt only when "stage" is present; otherwise the
                // previous totals stay.
                chapterStarList[i] = 0;
            }

            for (int i = 1; i <= stageLimit; ++i)
            {
                // Integer division maps stages to chapters. With 10 stages per chapter, stage 10
                // gives (9/10)+1 = 1 and stage 11 gives 2. Stages above stageLimit are not summed.
                int chapterNo = Mathf.FloorToInt((i - 1) / stagePerChapter) + 1;
                chapterStarList[chapterNo] += stageStarList[i];
            }
        }

        if (_json.Has("map"))
        {
            map = new DMap(_json["map"] as Dictionary<string, object>);
        }
    }
}
