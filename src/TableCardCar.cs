/*
 * Loads every car card pid from the CarCards table into a dictionary and an ascending id list when
 * the singleton is built. The database reference is dropped right afterwards, and all lookups are
 * served from memory.
 */
using System.Data;
using Community.CsharpSqlite.SQLiteClient;
using System.Collections.Generic;


public class TableCardCar : Singleton<TableCardCar>
{
	private	SQLiteManager				dbm;
	private string						tblCarCards = "CarCards";
	
	private Dictionary<int, RowCardCar> itemsCache;						//db data cache
	private List<int>					ids;


	//  constructors
	private TableCardCar()
	{
		InitDBM();
		
		// load all data
		itemsCache = new Dictionary<int, RowCardCar>();
		ids = new List<int>();
		RowCardCar item;
		var reader = dbm.ReadOrderBy(tblCarCards,
			"pid",
			" ORDER BY pid ASC") as SqliteDataReader;
		while(reader.Read())
		{
			item = new RowCardCar();
			item.pid		= reader.GetInt32(0);
			itemsCache[item.pid] = item;
			ids.Add(item.pid);
		}
		
		Clear();
		Close();
	}
	private void InitDBM()
	{
		if ((dbm == null))
			dbm = SingletonMB<SQLiteManager>.instance;
	}
	public void Clear()
	{
		if (dbm != null) dbm.Clear();
		dbm = null;
	}
	public void Close()
	{
		if (dbm != null) dbm.Close();
		dbm = null;
	}

	//  methods
	public RowCardCar GetInfo(int _pid)
	{
		// A pid not in the table throws KeyNotFoundException; there is no null fallback.
		return itemsCache[_pid];
	}
	public List<int> GetIds()
	{
		// Returns the cached list itself in ascending pid order, so any change a caller makes
		// alters the table's list.
		return ids;
	}
	public int count { get => itemsCache.Count; }
}
