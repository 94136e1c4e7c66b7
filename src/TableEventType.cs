/*
 * Reads every row of the EventTypes table into a dictionary keyed by id when the singleton is
 * built, then drops the database reference. GetInfo serves from that cache.
 */
using System.Data;
using Community.CsharpSqlite.SQLiteClient;
using System.Collections.Generic;


public class TableEventType : Singleton<TableEventType>
{
	private	SQLiteManager				dbm;
	private string						tblEventTypes = "EventTypes";
	
	private Dictionary<int, RowEventType> itemsCache;						//db data cache


	//  constructors
	private TableEventType()
	{
		InitDBM();
		
		// load all data
		itemsCache = new Dictionary<int, RowEventType>();
		RowEventType item;
		var reader = dbm.ReadOrderBy(tblEventTypes,
			"id,name,cond",
			" ORDER BY id ASC") as SqliteDataReader;
		while(reader.Read())
		{
			item = new RowEventType();
			var idx = 0;
			item.id					= reader.GetInt32(idx);						idx ++;
			// Name and condition are stored as keys; RowEventType translates them on each read.
			item.nameKey			= reader.GetString(idx);					idx ++;
			item.condKey			= reader.GetString(idx);					idx ++;
			itemsCache[item.id]		= item;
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
	public RowEventType GetInfo(int _id)
	{
		// An id not in the table throws KeyNotFoundException; there is no null fallback.
		return itemsCache[_id];
	}
}
