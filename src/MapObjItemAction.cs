/*
 * Decodes an action item: ids, prefab name, position and rotation, plus an optional raw info
 * segment.
 */
using UnityEngine;

public sealed class MapObjItemAction
{
	public string uid;
	public string parentUid;
	public string name;
	public Vector3 pos;
	public Vector3 rot;
	public string info;

	public static MapObjItemAction Decode(string _data)
	{
		MapObjItemAction _mapObjItemAction = new MapObjItemAction();
		string[] _strArray = _data.Split('|');
		string[] _strArray1 = _strArray[0].Split(':');
		_mapObjItemAction.uid = _strArray1[1];
		if (_strArray1.Length > 2)
		{
			_mapObjItemAction.parentUid = _strArray1[2];
		}
		_mapObjItemAction.name = BuilderUtil.DecodePrefabName(_strArray[1]);
		_mapObjItemAction.pos = _strArray[2].ToVector3();
		_mapObjItemAction.rot = BuilderUtil.DecodeRotation(_strArray[3]);
		// info stays null when the record has only four segments, and any segments after the fifth
		// are ignored.
		if (_strArray.Length > 4)
		{
			_mapObjItemAction.info = _strArray[4];
		}
		return _mapObjItemAction;
	}
}
