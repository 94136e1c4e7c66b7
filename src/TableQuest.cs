/*
 * Reads quest rows from SQLite on demand and copies them into DQuest objects, turning the stored
 * reward columns into a DReward. The batch InjectInfo overloads take the shared SQLiteManager once
 * and read every quest with _conn false before calling Clear and Close. The single-item overload
 * lets GetInfo take and clear the manager itself.
 */
using System.Collections.Generic;

using System.Data;
using Community.CsharpSqlite.SQLiteClient;
using UnityEngine;

public class TableQuest : Singleton<TableQuest>
{
    private SQLiteManager dbm = null;
    private string tblQuests = "Quests";

    public TableQuest()
    {
    }

    private void InitDBM()
    {
        if (null == this.dbm)
            this.dbm = SQLiteManager.instance;
    }

    public void Clear()
    {
        if (null != this.dbm) this.dbm.Clear();
        this.dbm = null;
    }

    public void Close()
    {
        if (null != this.dbm) this.dbm.Close();
        this.dbm = null;
    }

    public RowQuest GetInfo(int _id, bool _conn)
    {
        if (_conn)
            InitDBM();

        RowQuest info = new RowQuest();
        info.id = _id;

        // id is selected but already known, so reading below starts at column 1.
        SqliteDataReader data = (SqliteDataReader)dbm.Read(this.tblQuests, "id,quest_type,order_key,name,reward_type,reward_param,reward_amount,qc_aos", "id=" + _id);

        // With no matching row, info is returned with only id set.
        if (!data.HasRows)
            return info;

        data.Read();
        int numbering = 1;
        info.questType = data.GetInt32(numbering++);
        info.order = data.GetInt32(numbering++);
        // name holds a localization key, and the localized text is what gets stored.
        info.name = Localization2.Get(data.GetString(numbering++));
        info.rewardType = data.GetInt32(numbering++);
        info.rewardParam = data.GetInt32(numbering++);
        info.rewardAmount = data.GetInt32(numbering++);
        // The qc_aos column ends up in qid.
        info.qid = data.GetString(numbering++);

        if (_conn)
            Clear();

        return info;
    }

    /// <summary>
    /// 제품문서에 데이터를 주입한다.
    /// </summary>
    /// <param name="_infos">제품문서.</param>
    public void InjectInfo(DQuest[] _infos)
    {
        InitDBM();
        for (int i = 0; i < _infos.Length; ++i)
            InjectInfo(_infos[i], false);

        Clear();
        Close();
    }

    public void InjectInfo(List<DQuest> _infos)
    {
        InitDBM();
        for (int i = 0; i < _infos.Count; ++i)
            InjectInfo(_infos[i], false);

        Clear();
        Close();
    }

    public void InjectInfo(DQuest _info)
    {
        InjectInfo(_info, true);
    }

    private void InjectInfo(DQuest _info, bool _conn)
    {
        RowQuest row = GetInfo(_info.id, _conn);
        _info.questType = row.questType;
        _info.order = row.order;
        _info.name = row.name;
        // rewardType is cast straight to TYPE_REWARD, so the stored number must match that enum's
        // values.
        _info.reward = new DReward((TYPE_REWARD) row.rewardType, row.rewardParam, row.rewardAmount);
        _info.qid = row.qid;
    }
}
