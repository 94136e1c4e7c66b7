/*
 * Tracks crazy-mode lobby state from server JSON: the current chapter's id, stage counts, reward,
 * map and stage, plus a per-chapter state map and the ordered chapter list. UpdateByJson accepts
 * either a flat current-chapter object or one wrapped under "curr" with an optional "list". Both
 * routes go through UpdateCurrent, which finishes by refreshing the chapter name from the crazy
 * table. Static members carry completion, failure and continue flags that are shared by every
 * lobby instance.
 */
using System.Collections.Generic;

public class DCrazyLobby
{
    /// <summary>
    /// Maps chapter id to state. Entries are added or overwritten by UpdateByJson and never
    /// removed, so a chapter missing from a later list keeps its old state.
    /// </summary>
    private Dictionary<int, CrazyChapterState> states = new Dictionary<int, CrazyChapterState>();

    public DCrazyLobby()
    {
        crazyList = new List<int>();

        id = 0;
        // With id 0 this sets name to empty, so name is not null after construction.
        UpdateInfo();
    }

    public List<int> crazyList { get; private set; }        // 크레이지 모드 챕터 List
    public int id { get; private set; }
    public string name { get; private set; }                 // 챕터명
    public int stageLimit { get; private set; }
    public int stageToClear { get; private set; }
    public int lastFailedStage { get; private set; }
    public DReward reward { get; private set; }
    public DMap map { get; private set; }
    public DCrazyStage stage { get; private set; }

    public bool hasNextStage
    {
        // For example, total 10 and step 7 gives true, while step 10 gives false.
        get { return stageToClear < stageLimit; }
    }

    public static DCrazyCompleteInfo completeInfo { get; set; }
    public static bool IsCrazyComplete
    {
        // A run counts as complete while completeInfo is set; setting it back to null clears the
        // flag.
        get { return null != completeInfo; }
    }

    public static bool IsCrazyFailed { get; set; }

    //컨티뉴 했는지
    public static bool Continue { get; set; }

    //게임 실패 챕터.
    public static int FailedCrazyID { get; set; }

    void UpdateInfo()
    {
        // Only positive ids are looked up in the table; 0 means there is no chapter yet.
        if (id > 0)
            name = Singleton<TableCrazy>.instance.GetChapterInfo(id).name;
        else
            name = string.Empty;
    }

    public bool IsComplete()
    {
        return IsComplete(id);
    }

    public bool IsComplete(int _crazyId)
    {
        // An unknown id reports not complete instead of throwing.
        return states.Has(_crazyId) && states[_crazyId] == CrazyChapterState.Clear;
    }

    public CrazyChapterState GetState(int _crazyId)
    {
        return states.Has(_crazyId) ? states[_crazyId] : CrazyChapterState.None;
    }

    //json 데이터 로비 업데이트.
    public void UpdateByJson(Dictionary<string, object> _json)
    {
        // Without a "curr" wrapper, the whole object is treated as the current chapter and any
        // "list" key is ignored.
        if (false == _json.Has("curr"))
        {
            UpdateCurrent(_json);
            return;
        }

        UpdateCurrent(_json["curr"] as Dictionary<string, object>);

        if (_json.Has("list"))
        {
            // The list is rebuilt from scratch, so its order follows the server's entries.
            crazyList = new List<int>();
            string[] array = (_json["list"] as List<object>).ToStringArray();
            for (int i = 0; i < array.Length; i++)
            {
                // Each entry reads like "12:2", meaning chapter 12 with state value 2, which is
                // cast to CrazyChapterState.
                string[] jsonStr = array[i].Split(':'); //0은 찹터 id 1은 state
                int chapID = int.Parse(jsonStr[0]);

                states[chapID] = (CrazyChapterState)int.Parse(jsonStr[1]);

                crazyList.Add(chapID); //스테이지 순서
            }
        }
    }

    void UpdateCurrent(Dictionary<string, object> _json)
    {
        if (_json.Has("id"))
        {
            id = int.Parse(_json["id"].ToString());
            // The placed chapter id is also saved to user game storage.
            UserStorage.Game.lastPlacedCrazyChapterID = id;
        }

        if (_json.Has("total"))
            stageLimit = int.Parse(_json["total"].ToString());

        if (_json.Has("step"))
            stageToClear = int.Parse(_json["step"].ToString());

        if (_json.Has("pstep"))
            lastFailedStage = int.Parse(_json["pstep"].ToString());

        if (_json.Has("reward"))
            reward = new DReward(_json["reward"] as Dictionary<string, object>);

        if (_json.Has("map"))
            map = new DMap(_json["map"] as Dictionary<string, object>);

        if (_json.Has("stage"))
            stage = new DCrazyStage(_json["stage"] as Dictionary<string, object>);

        // Runs after id may have changed, so that name follows the new chapter.
        UpdateInfo();
    }
}
