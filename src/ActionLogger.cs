/*
 * Records a car's actions during a run and turns them into a summary string. The Add methods
 * append typed entries and raise running tallies. Save maps each entry to a key through a fixed
 * template, writes one segment item per entry and one per distinct key with its count, and joins
 * both behind the mode, stage and clear flag. GetCountEx reports the tallies as comma-separated
 * numbers.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ActionLogger {
    #region LOG_TEMPLATE

    private const string TPL_TURN = "1|{0}";
    private const string TPL_FEVER = "2|1002"; // fix value

    private const string TPL_SPECIAL = "3|{0}";
    private const string TPL_DEAD = "4|{0}";
    private const string TPL_REVIVE = "5|{0}";
    private const string TPL_FIELDITEM = "6|{0}";
    private const string TPL_PICKABLE = "6|2001";
    /// <summary>
    /// param1 is padded to two digits and param2 appended, so a damaged, pressed NPC gives "7|012".
    /// </summary>
    private const string TPL_NPC = "7|{0:00}{1}";
    /// <summary>
    /// The obstacle key takes its prefix from param1, 8 when damaged and 9 otherwise, with the
    /// obstacle id after the bar, e.g. "8|42".
    /// </summary>
    private const string TPL_OBSTACLE = "{0}|{1}";

    #endregion

    /// <summary>
    /// Rebuilt at the start of each Save and cleared before it returns, so counts never carry
    /// between calls.
    /// </summary>
    private Dictionary<string, int> logCount;

    /// <summary>
    /// Not cleared here, so every Save covers all entries recorded since the logger was created.
    /// </summary>
    private List<ActionLogInfo> logs = new List<ActionLogInfo>(200);

    private int signCount;
    private int signBadCount;
    private int signGoodCount;
    private int signPerfectCount;
    private int obstacleCount;
    private int reviveCount;

    #region SAVE

    public string Save(bool isClear, string stageId) {
        logCount = new Dictionary<string, int>();
        StringWriter savelog = new StringWriter();
        // Both segments start with the same six-field header.
        savelog.Write("{0}|{1}|{2}|{3}|{4}|{5}", (int) Game.gameMode, stageId, isClear ? "1" : "0", G.ME.uid, G.ME.car.pid, G.ME.pet.pid);
        StringWriter savestat = new StringWriter();
        savestat.Write("{0}|{1}|{2}|{3}|{4}|{5}", (int) Game.gameMode, stageId, isClear ? "1" : "0", G.ME.uid, G.ME.car.pid, G.ME.pet.pid);

        for (int i = 0; i < logs.Count; ++i) {
            string recordKey = logs[i].GetActionKey();

            if (!logCount.ContainsKey(recordKey))
                logCount.Add(recordKey, 0);
            // Example: two turns with result 3 both give key "1|1003", writing two items to the
            // log segment and "@1|1003|2" to the stat segment.
            logCount[recordKey]++;
            savelog.Write("@{0}|{1}", recordKey, logs[i].pos.ToStringCodeCompact());
        }

        foreach (string key in logCount.Keys) {
            savestat.Write("@{0}|{1}", key, logCount[key]);
        }
        logCount.Clear();
        // Mode, stage and clear flag are repeated at the front of the combined string, separated
        // from the segments by "[+]".
        return string.Format("{0}[+]{1}[+]{2}[+]{3}[+]{4}", (int) Game.gameMode, stageId, isClear ? "1" : "0", savelog.ToString(), savestat.ToString());
    }

    public string GetCountEx() {
        // Order: all signs, perfect, good, bad, damaging obstacle and NPC hits, revives.
        return string.Format("{0},{1},{2},{3},{4},{5}", signCount, signPerfectCount, signGoodCount, signBadCount, obstacleCount, reviveCount);
    }

    #endregion

    #region ADD

    private void Add(ActionLogType type, Vector3 pos, int param1 = 0, int param2 = 0) {
        switch (type) {
        case ActionLogType.Turn:
            logs.Add(new ActionLogInfo() {type = ActionLogType.Turn, param1 = param1});
            break;
        case ActionLogType.Fever:
            logs.Add(new ActionLogInfo() {type = ActionLogType.Fever});
            break;
        case ActionLogType.Special:
            logs.Add(new ActionLogInfo() {type = ActionLogType.Special, param1 = param1});
            break;
        case ActionLogType.Dead:
            logs.Add(new ActionLogInfo() {type = ActionLogType.Dead, param1 = param1});
            break;
        case ActionLogType.Revive:
            logs.Add(new ActionLogInfo() {type = ActionLogType.Revive, param1 = param1});
            break;
        case ActionLogType.FieldItem:
            logs.Add(new ActionLogInfo() {type = ActionLogType.FieldItem, param1 = param1});
            break;
        case ActionLogType.Pickable:
            logs.Add(new ActionLogInfo() {type = ActionLogType.Pickable});
            break;
        case ActionLogType.Npc:
            logs.Add(new ActionLogInfo() {type = ActionLogType.Npc, param1 = param1, param2 = param2});
            break;
        case ActionLogType.Obstacle:
            logs.Add(new ActionLogInfo() {type = ActionLogType.Obstacle, param1 = param1, param2 = param2});
            break;
        }
    }

    public void AddActionTurn(Vector3 pos, int result) {
        // The result is offset by 1000 for the key, e.g. result 2 gives "1|1002"; results other
        // than 1, 2 or 3 raise only signCount.
        Add(ActionLogType.Turn, pos, 1000 + result);
        signCount++;
        switch (result) {
        case 1:
            signBadCount++;
            break;
        case 2:
            signGoodCount++;
            break;
        case 3:
            signPerfectCount++;
            break;
        }
    }

    public void AddActionFever(Vector3 pos) {
        Add(ActionLogType.Fever, pos);
    }

    public void AddActionSpecial(Vector3 pos, TYPE_ABILITY_ACTION type) {
        Add(ActionLogType.Special, pos, 1000 + (int)type);
    }

    public void AddActionDead(Vector3 pos, TYPE_GAMEOVER type) {
        Add(ActionLogType.Dead, pos, 1000 + (int) type);
    }
    public void AddActionRevive(Vector3 pos, TYPE_REVIVE reviveType) {
        Add(ActionLogType.Revive, pos, 1000 + (int) reviveType);
        reviveCount++;
    }

    public void AddFieldItem(Vector3 pos, TYPE_ITEM type) {
        Add(ActionLogType.FieldItem, pos, 1000 + (int)type);
    }

    public void AddPickable(Vector3 pos) {
        Add(ActionLogType.Pickable, pos);
    }

    public void AddNpc(Vector3 pos, bool damaged, bool pressed) {
        // damaged gives 1, else 2; pressed gives 2, else 1. Only damaged hits add to
        // obstacleCount, which obstacles share.
        Add(ActionLogType.Npc, pos, damaged ? 1 : 2, pressed ? 2 : 1);
        if (damaged)
            obstacleCount++;
    }

    public void AddObstacle(Vector3 pos, bool damaged, int tid) {
        Add(ActionLogType.Obstacle, pos, damaged ? 8 : 9, tid);
        if (damaged)
            obstacleCount++;
    }

    #endregion

    private enum ActionLogType {
        // fix sequence
        Turn = 0,
        Fever,
        Special,
        Dead,
        Revive,
        FieldItem,
        Pickable,
        Npc,
        Obstacle,
    }

    private struct ActionLogInfo {
        public ActionLogType type;
        public int param1, param2;
        public Vector3 pos;

        /// <summary>
        /// Fever and Pickable keys are constant; the other types fill their template from the
        /// parameters, and an unknown type yields an empty key.
        /// </summary>
        public string GetActionKey() {
            switch (type) {
            case ActionLogType.Turn:
                return string.Format(TPL_TURN, param1);
            case ActionLogType.Fever:
                return string.Format(TPL_FEVER);
            case ActionLogType.Special:
                return string.Format(TPL_SPECIAL, param1);
            case ActionLogType.Dead:
                return string.Format(TPL_DEAD, param1);
            case ActionLogType.Revive:
                return string.Format(TPL_REVIVE, param1);
            case ActionLogType.FieldItem:
                return string.Format(TPL_FIELDITEM, param1);
            case ActionLogType.Pickable:
                return string.Format(TPL_PICKABLE);
            case ActionLogType.Npc:
                return string.Format(TPL_NPC, param1, param2);
            case ActionLogType.Obstacle:
                return string.Format(TPL_OBSTACLE, param1, param2);
            default:
                return string.Empty;
            }
        }
    }
}
