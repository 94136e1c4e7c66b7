/*
 * Loads the car collection and collection-skill tables into memory once, at construction, and
 * reads single car rows from the Cars table on demand. GetInfo turns a row into a RowCar with
 * translated texts, and InjectInfo copies those fields onto DCar objects. The list and array
 * overloads open the shared SQLiteManager once, look up every car without reconnecting, then Clear
 * and Close it; the single-item overloads connect and Clear inside GetInfo.
 */
using System.Data;
using Community.CsharpSqlite.SQLiteClient;
using System.Collections.Generic;
using UnityEngine;


public class TableCar : Singleton<TableCar>
{
	private	SQLiteManager				dbm;
	private string						tblCars = "Cars";
	private string						tblCarCollections = "CarCollections";
	private string						tblCarCollectionSkills = "CarCollectionSkills";
	
	private Dictionary<int, RowCollection> collections;					//db collection cache
	private Dictionary<int, RowCollectionSkill> skills;					//db skill cache
	/// <summary>
	/// Highest skill level found per group, used to clamp lookups.
	/// </summary>
	private Dictionary<int, int>		maxLevels;							//max level for group


	//  constructors
	private TableCar()
	{
		InitDBM();

		// load collection and skill
		SqliteDataReader reader = null;
		// load collection
		this.collections = new Dictionary<int, RowCollection>();
		// Read once, keyed by group_id; if a group_id repeats, the last row is kept.
		reader = dbm.ReadOrderBy(tblCarCollections, "group_id,units,cond,name,desc", " ORDER BY group_id ASC") as SqliteDataReader;
		while (reader.Read())
		{
			var item = new RowCollection();
			var idx = 0;
			item.group			= reader.GetInt32(idx);			idx ++;
			item.units			= reader.GetString(idx).ToIntArray();		idx ++;
			item.cond			= reader.GetInt32(idx);			idx ++;
			item.nameKey			= reader.GetString(idx);			idx ++;
			item.descKey			= reader.GetString(idx);			idx ++;
			collections[item.group] = item;
		}
		
		// load skill
		this.skills = new Dictionary<int, RowCollectionSkill>();
		this.maxLevels = new Dictionary<int, int>();
		reader = dbm.ReadOrderBy(tblCarCollectionSkills, "group_id,level,icon1,desc1,show1,icon2,desc2,show2", " ORDER BY group_id ASC, level ASC") as SqliteDataReader;
		while (reader.Read())
		{
			var item = new RowCollectionSkill();
			var idx = 0;
			item.group			= reader.GetInt32(idx);			idx ++;
			item.level			= reader.GetInt32(idx);			idx ++;
			item.icon1			= reader.GetString(idx);		idx ++;
			item.desc1Key		= reader.GetString(idx);		idx ++;
			// A stored 1 means visible; any other value means hidden.
			item.show1			= (reader.GetInt32(idx) == 1);	idx ++;
			item.icon2			= reader.GetString(idx);		idx ++;
			item.desc2Key		= reader.GetString(idx);		idx ++;
			item.show2			= (reader.GetInt32(idx) == 1);	idx ++;
			
			// The key packs group and level, so group 7 at level 3 becomes 703; levels must stay
			// below 100 for keys to stay distinct.
			this.skills[item.group * 100 + item.level] = item;
			// Keeps the larger of the stored and current level per group.
			if (maxLevels.Has(item.group))
				maxLevels[item.group] = Mathf.Max(this.maxLevels[item.group], item.level);
			else
				maxLevels[item.group] = item.level;
		}
		
		// The cached dictionaries keep serving lookups after the manager reference is released.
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
	
	public List<int> GetCollectionIds() { return new List<int>(this.collections.Keys); }
	public RowCollection GetCollection(int _group) { return collections.Has(_group) ? collections[_group] : null; }
	public RowCollectionSkill GetCollectionSkill(int _group, int _level)
	{
		// Levels above the group's maximum use the top skill: if group 7 tops out at 5, level 8
		// becomes 5 and key 705. A group with no skill rows throws from the indexer.
		_level = Mathf.Min(this.maxLevels[_group], _level);
		var _key = _group * 100 + _level;
		return skills.Has(_key) ? skills[_key] : null;
	}

	//  methods
	public RowCar GetInfo(int _pid, bool _conn)
	{
		// With _conn false the caller must already have opened dbm through InitDBM, as the bulk
		// InjectInfo overloads do once per batch.
		if (_conn)				InitDBM();

		var item = new RowCar();
			item.pid						= _pid;
	
		var reader = dbm.Read(tblCars,
			"mid,order_key,group_id,grade,is_reward,name,desc_long,desc_short,desc_get,ab_icon",
			string.Format("pid={0}", _pid)) as SqliteDataReader;

		// With no row, only pid is set and scoreItemId keeps its default of 1.
		if (!reader.HasRows)	return item;
	
		reader.Read();

		var idx = 0;
		item.mid						= reader.GetInt32(idx);				idx ++;
		item.order					= reader.GetInt32(idx);				idx ++;
		item.group					= reader.GetInt32(idx);			idx ++;
		item.grade					= reader.GetInt32(idx);			idx ++;
		item.isReward				= (reader.GetInt32(idx) == 1);		idx ++;
		// Text columns hold localization keys and are translated here, so RowCar and DCar carry
		// display text.
		item.name					= Localization2.Get(reader.GetString(idx));		idx ++;
		item.descLong				= Localization2.Get(reader.GetString(idx));		idx ++;
		item.descShort				= Localization2.Get(reader.GetString(idx));		idx ++;
		item.descGet				= Localization2.Get(reader.GetString(idx));		idx ++;
		item.abIcon					= reader.GetString(idx);			idx ++;
		// Once a row is found, scoreItemId follows mid.
		item.scoreItemId = item.mid;
		
		// Only a connection taken in this call is cleared here; bulk callers clear and close after
		// their loop.
		if (_conn)				Clear();

		return item;
	}
	public void InjectInfo(DProdCar[] _infos)
	{
		InitDBM();
		for (int i = 0; i < _infos.Length; i++)
			InjectInfo(_infos[i].card, false);
		Clear();
		Close();
	}
	public void InjectInfo(DCar[] _infos)
	{
		InitDBM();
		for (int i = 0; i < _infos.Length; i++)
			InjectInfo(_infos[i], false);
		Clear();
		Close();
	}
	public void InjectInfo(List<DCar> _infos)
	{
		InitDBM();
		for (int i = 0; i < _infos.Count; i++)
			InjectInfo(_infos[i], false);
		Clear();
		Close();
	}
	public void InjectInfo(List<DProdCar> _infos)
	{
		InitDBM();
		for (int i = 0; i < _infos.Count; i++)
			InjectInfo(_infos[i].card, false);
		Clear();
		Close();
	}
	public void InjectInfo(DProdCar _info)
	{
		InjectInfo(_info.card, true);
	}
	public void InjectInfo(DCar _info)
	{
		InjectInfo(_info, true);
	}
	/// <summary>
	/// Overwrites the car's table-derived fields with the row's values; pid is left as it is.
	/// </summary>
	private void InjectInfo(DCar _info, bool _conn)
	{
		var _row = GetInfo(_info.pid, _conn);
		_info.mid					= _row.mid;
		_info.grade					= _row.grade;
		_info.group					= _row.group;
		_info.order					= _row.order;
		_info.isReward				= _row.isReward;
		_info.name					= _row.name;
		_info.descLong				= _row.descLong;
		_info.descShort				= _row.descShort;
		_info.descGet				= _row.descGet;
		_info.abIcon				= _row.abIcon;
		_info.scoreItemId = _row.scoreItemId;
	}
}
