/*
 * Decodes a battery item record into its ids, prefab name, position and rotation.
 */
using UnityEngine;

public sealed class MapObjItemBattery
{
	public string uid;
	public string parentUid;
	public string name;
	public Vector3 pos;
	public Vector3 rot;

	public static MapObjItemBattery Decode(string _data)
	{
		MapObjItemBattery _mapObjItemBattery = new MapObjItemBattery();
		string[] _strArray = _data.Split('|');
		string[] _strArray1 = _strArray[0].Split(':');
		_mapObjItemBattery.uid = _strArray1[1];
		// parentUid is set only when segment 0 has a third ':' part.
		if (_strArray1.Length > 2)
		{
			_mapObjItemBattery.parentUid = _strArray1[2];
		}
		_mapObjItemBattery.name = BuilderUtil.DecodePrefabName(_strArray[1]);
		_mapObjItemBattery.pos = _strArray[2].ToVector3();
		_mapObjItemBattery.rot = BuilderUtil.DecodeRotation(_strArray[3]);
		return _mapObjItemBattery;
	}
}
