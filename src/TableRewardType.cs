/*
 * Loads every reward type row from SQLite into an id-keyed cache once, in the singleton's
 * constructor, then drops the shared SQLiteManager with Clear and Close. GetInfo reads only the
 * cache, so rows added to the database afterwards are not seen.
 */
using System.Collections.Generic;
using System.Data;
using Community.CsharpSqlite.SQLiteClient;

public class TableRewardType : Singleton<TableRewardType>
{
    private SQLiteManager dbm = null;
    private Dictionary<int, RowRewardType> itemsCache = null;
    private string tblRewardTypes = "RewardTypes";

    TableRewardType()
    {
        InitDBM();

        this.itemsCache = new Dictionary<int, RowRewardType>();
        RowRewardType item;
        // Columns are read by position, in the order listed here.
        SqliteDataReader data = (SqliteDataReader)dbm.ReadOrderBy(tblRewardTypes, "id,name,desc,icon", " ORDER BY id ASC");
        while (data.Read())
        {
            item = new RowRewardType();
            int numbering = 0;
            item.id = data.GetInt32(numbering++);
            item.nameKey = data.GetString(numbering++);
            item.descKey = data.GetString(numbering++);
            item.icon = data.GetString(numbering++);
            // A repeated id keeps the last row read.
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

    public RowRewardType GetInfo(int _id)
    {
        // An unknown id throws KeyNotFoundException.
        return this.itemsCache[_id];
    }
}
