/*
 * Loads the race reward and race league tables from SQLite into memory once, in each singleton's
 * constructor. Each constructor takes the shared SQLiteManager, reads every row ordered by id,
 * copies the columns into row objects, and then calls Clear and Close, which also drop the manager
 * reference. Later lookups read only the in-memory copies.
 */
using System.Collections.Generic;
using System.Data;
using Community.CsharpSqlite.SQLiteClient;

public class TableRaceReward : Singleton<TableRaceReward>
{
    private SQLiteManager dbm = null;
    private List<RowRaceReward> items = null;
    private string tblRaceRewards = "RaceRewards";

    TableRaceReward()
    {
        InitDBM();

        this.items = new List<RowRaceReward>();
        // Columns are read by position, so the order in this column list must match the Get calls
        // below.
        SqliteDataReader data = (SqliteDataReader)dbm.ReadOrderBy(tblRaceRewards, "id,name,reward_type,reward_param,reward_amount", " ORDER BY id ASC");
        while (data.Read())
        {
            RowRaceReward item = new RowRaceReward();
            int numbering = 0;
            item.id = data.GetInt32(numbering++);
            item.nameKey = data.GetString(numbering++);
            item.rewardType = data.GetInt32(numbering++);
            item.rewardParam = data.GetInt32(numbering++);
            item.rewardAmount = data.GetInt32(numbering++);

            // 리스트에 넣음.
            this.items.Add(item);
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

    public RowRaceReward GetInfo(int _id)
    {
        // Indexes by position and assumes ids run 1, 2, 3 with no gaps, so id 1 gives index 0. An
        // id outside 1 to the row count throws.
        return this.items[_id - 1];
    }

    public List<RowRaceReward> GetInfos()
    {
        return this.items;
    }
}

public class TableRaceLeague : Singleton<TableRaceLeague>
{
    private SQLiteManager dbm = null;
    private Dictionary<int, RowRaceLeague> itemsCache = null;
    private string tblRaceLeagues = "RaceLeagues";

    TableRaceLeague()
    {
        InitDBM();

        this.itemsCache = new Dictionary<int, RowRaceLeague>();
        RowRaceLeague item;
        SqliteDataReader data = (SqliteDataReader)dbm.ReadOrderBy(tblRaceLeagues, "id,name,icon", " ORDER BY id ASC");
        while (data.Read())
        {
            item = new RowRaceLeague();
            item.id = data.GetInt32(0);
            item.nameKey = data.GetString(1);
            item.icon = data.GetString(2);
            // Assigning by key keeps the last row if an id repeats.
            this.itemsCache[item.id] = item;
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

    public RowRaceLeague GetInfo(int _id)
    {
        // An unknown id throws KeyNotFoundException.
        return this.itemsCache[_id];
    }
}
