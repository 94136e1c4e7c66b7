/*
 * Reads every row of the CrazyChapters table into a dictionary keyed by id when the singleton is
 * built, then drops the database reference. GetChapterInfo serves from that cache.
 */
using System.Data;
using Community.CsharpSqlite.SQLiteClient;
using System.Collections.Generic;


public class TableCrazy : Singleton<TableCrazy>
{
	private	SQLiteManager				dbm;
	private string						tblChapters			= "CrazyChapters";
	
	private Dictionary<int, RowCrazyChapter> itemsCache;						//db data cache



	//  constructors
	private TableCrazy()
	{
		InitDBM();
		
		// load all data
		itemsCache = new Dictionary<int, RowCrazyChapter>();
		RowCrazyChapter item;
		var reader = dbm.ReadOrderBy(tblChapters,
			"id,name,ut,up",
			" ORDER BY id ASC") as SqliteDataReader;
		while(reader.Read())
		{
			item = new RowCrazyChapter();
			// Columns are read by position in the order of the select list, so ut goes to
			// unlockType and up goes to unlockParam.
			item.id						= reader.GetInt32(0);
			item.nameKey				= reader.GetString(1);
			item.unlockType				= reader.GetInt32(2);
			item.unlockParam			= reader.GetInt32(3);
			itemsCache[item.id] = item;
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
	public RowCrazyChapter GetChapterInfo(int _id)
	{
		// Returns null for an id that is not in the table rather than throwing.
		return itemsCache.Has(_id) ? itemsCache[_id] : null;
	}
}
