/*
 * Looks up display names by id and maps between chapters and stage ids, with stages numbered from
 * 1 in blocks of DAdventureLobby.STAGE_PER_CHAPTER.
 */
using UnityEngine;

public class SolvonorUtil
{
    public static string GetSolvonorName(int _pid)
    {
        DCar data = new DCar(_pid, true);
        return data.name;
    }

    public static string GetPetName(int _pid)
    {
        DPet data = new DPet(_pid, true);
        return data.name;
    }

    public static int GetFirstStageID(int _chapterID)
    {
        return (_chapterID - 1) * DAdventureLobby.STAGE_PER_CHAPTER + 1;
    }

    public static int GetFinalStageID(int _chapterID)
    {
        return (_chapterID - 1) * DAdventureLobby.STAGE_PER_CHAPTER + DAdventureLobby.STAGE_PER_CHAPTER;
    }

    public static int GetChapterID(int _stageID)
    {
        // Rounds the division up: with 10 stages per chapter, stage 30 is chapter 3 and stage 31
        // is chapter 4, matching GetFirstStageID and GetFinalStageID.
        int currentAdvChapter = _stageID / DAdventureLobby.STAGE_PER_CHAPTER;

        if (_stageID % DAdventureLobby.STAGE_PER_CHAPTER != 0)
            currentAdvChapter++;

        return currentAdvChapter;
    }
}
