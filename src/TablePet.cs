/*
 * Provides pet data from SQLite. The collection and collection-skill tables are loaded into
 * dictionaries once in the constructor, while single pet rows are queried on demand and copied
 * into DPet objects. The array and list InjectInfo overloads take the shared SQLiteManager once,
 * fill each item through GetInfo with _conn false, and then call Clear and Close. The single-item
 * overloads pass true, so GetInfo takes and clears the manager itself. Clear and Close null the
 * reference, so InitDBM fetches SQLiteManager.instance again on the next use.
 */
using System.Collections.Generic;

using System.Data;
using Community.CsharpSqlite.SQLiteClient;
using UnityEngine;

public class TablePet : Singleton<TablePet>
{
    private SQLiteManager dbm = null;
    private Dictionary<int, RowCollection> collections = null;
    private Dictionary<int, RowCollectionSkill> skills = null;
    private Dictionary<int, int> maxLevels = null;
    private string tblPets = "Pets";
    private string tblPetCollections = "PetCollections";
    private string tblPetCollectionSkills = "PetCollectionSkills";

    TablePet()
    {
        InitDBM();

        SqliteDataReader data = null;

        // 펫 컬렉션 읽기
        this.collections = new Dictionary<int, RowCollection>();
        data = (SqliteDataReader)dbm.ReadOrderBy(tblPetCollections, "group_id,units,cond,name,desc", " ORDER BY group_id ASC");
        while (data.Read())
        {
            RowCollection info = new RowCollection();
            int numbering = 0;
            info.group = data.GetInt32(numbering++);
            info.units = data.GetString(numbering++).ToIntArray();
            info.cond = data.GetInt32(numbering++);
            info.nameKey = data.GetString(numbering++);
            info.descKey = data.GetString(numbering++);

            this.collections[info.group] = info;
        }

        // 펫 컬렉션 스킬 읽기
        this.skills = new Dictionary<int, RowCollectionSkill>();
        this.maxLevels = new Dictionary<int, int>();
        data = (SqliteDataReader)dbm.ReadOrderBy(tblPetCollectionSkills, "group_id,level,icon1,desc1,show1,icon2,desc2,show2", " ORDER BY group_id ASC, level ASC");
        while (data.Read())
        {
            RowCollectionSkill info = new RowCollectionSkill();
            int numbering = 0;
            info.group = data.GetInt32(numbering++);
            info.level = data.GetInt32(numbering++);
            info.icon1 = data.GetString(numbering++);
            info.desc1Key = data.GetString(numbering++);
            info.show1 = (1 == data.GetInt32(numbering++));
            info.icon2 = data.GetString(numbering++);
            info.desc2Key = data.GetString(numbering++);
            info.show2 = (1 == data.GetInt32(numbering++));

            // Group and level share one int key, so group 3, level 2 gives 302. A level of 100 or
            // more would collide with the next group's keys.
            this.skills[info.group * 100 + info.level] = info;

            // Tracks each group's highest level for the clamp in GetCollectionSkill.
            if (this.maxLevels.Has(info.group))
                this.maxLevels[info.group] = Mathf.Max(this.maxLevels[info.group], info.level);
            else
                this.maxLevels[info.group] = info.level;
        }

        Clear();
        Close();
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

    public List<int> GetCollectionIds()
    {
        // Returns a new list, so callers can change it without touching the dictionary.
        return new List<int>(this.collections.Keys);
    }

    public RowCollection GetCollection(int _group)
    {
        // A missing group yields null rather than throwing.
        return (this.collections.Has(_group) ? this.collections[_group] : null);
    }

    public RowCollectionSkill GetCollectionSkill(int _group, int _level)
    {
        // Levels above the group's highest are clamped: with a maximum of 5, a request for level 7
        // reads key group*100+5. A group with no skill rows throws here, before the Has check.
        _level = Mathf.Min(this.maxLevels[_group], _level);
        int key = _group * 100 + _level;
        return (this.skills.Has(key) ? this.skills[key] : null);
    }

    /// <summary>
    /// 제품 정보를 읽는다.
    /// </summary>
    /// <param name="_pid">제품 id.</param>
    /// <returns>제품 정보.</returns>
    public RowPet GetInfo(int _pid, bool _conn)
    {
        // With _conn false, the caller must already have called InitDBM, as the batch InjectInfo
        // overloads do.
        if (_conn)
            InitDBM();

        RowPet info = new RowPet();
        info.pid = _pid;

        SqliteDataReader data = (SqliteDataReader)dbm.Read(this.tblPets, "mid,order_key,group_id,grade,is_reward,name,desc_long,desc_short,desc_get", "pid=" + _pid);

        // An unknown pid returns a row with only pid set and every other field at its default.
        if (!data.HasRows)
            return info;

        data.Read();

        int numbering = 0;
        info.mid = data.GetInt32(numbering++);
        info.order = data.GetInt32(numbering++);
        info.group = data.GetInt32(numbering++);
        info.grade = data.GetInt32(numbering++);
        info.isReward = data.GetInt32(numbering++) == 1;
        // The text columns hold localization keys, and the localized strings are what gets stored.
        info.name = Localization2.Get(data.GetString(numbering++));
        info.descLong = Localization2.Get(data.GetString(numbering++));
        info.descShort = Localization2.Get(data.GetString(numbering++));
        info.descGet = Localization2.Get(data.GetString(numbering++));

        // Only Clear is called on this path; the manager reference is dropped either way.
        if (_conn)
            Clear();

        return info;
    }

    /// <summary>
    /// 제품문서에 데이터를 주입한다.
    /// </summary>
    /// <param name="_infos">제품문서.</param>
    public void InjectInfo(DProdPet[] _infos)
    {
        // One manager fetch serves the whole batch, and each item reads through GetInfo with _conn
        // false.
        InitDBM();
        for (int i = 0; i < _infos.Length; ++i)
            InjectInfo(_infos[i].card, false);
        Clear();
        Close();
    }

    public void InjectInfo(DPet[] _infos)
    {
        InitDBM();
        for (int i = 0; i < _infos.Length; ++i)
            InjectInfo(_infos[i], false);

        Clear();
        Close();
    }
    public void InjectInfo(List<DPet> _infos)
    {
        InitDBM();
        for (int i = 0; i < _infos.Count; ++i)
            InjectInfo(_infos[i], false);

        Clear();
        Close();
    }
    public void InjectInfo(List<DProdPet> _infos)
    {
        InitDBM();
        for (int i = 0; i < _infos.Count; ++i)
            InjectInfo(_infos[i].card, false);

        Clear();
        Close();
    }

    public void InjectInfo(DProdPet _info)
    {
        InjectInfo(_info.card, true);
    }

    public void InjectInfo(DPet _info)
    {
        InjectInfo(_info, true);
    }

    private void InjectInfo(DPet _info, bool _conn)
    {
        // Every field below is overwritten from the row, so a pid with no row gives them the row's
        // default values.
        RowPet row = GetInfo(_info.pid, _conn);
        _info.mid = row.mid;
        _info.grade = row.grade;
        _info.group = row.group;
        _info.order = row.order;
        _info.isReward = row.isReward;
        _info.name = row.name;
        _info.descLong = row.descLong;
        _info.descShort = row.descShort;
        _info.descGet = row.descGet;
    }
}
