/*
 * Decodes a moving block from a '|'-separated record into its ids, prefab name, position and
 * rotation; segments after the fourth are not read.
 */
using UnityEngine;

public sealed class MapObjBlockMoving
{
	public string uid;
	public string parentUid;
	public string name;
	public Vector3 pos;
	public Vector3 rot;

	public static MapObjBlockMoving Decode(string _data)
	{
		MapObjBlockMoving _mapObjBlockMoving = new MapObjBlockMoving();
		string[] _strArray = _data.Split('|');
		string[] _strArray1 = _strArray[0].Split(':');
		_mapObjBlockMoving.uid = _strArray1[1];
		// For example, "a:12:7" gives uid "12" and parent "7". "a:12" leaves parentUid null.
		if (_strArray1.Length > 2)
		{
			_mapObjBlockMoving.parentUid = _strArray1[2];
		}
		_mapObjBlockMoving.name = BuilderUtil.DecodePrefabName(_strArray[1]);
		_mapObjBlockMoving.pos = _strArray[2].ToVector3();
		_mapObjBlockMoving.rot = BuilderUtil.DecodeRotation(_strArray[3]);
		return _mapObjBlockMoving;
	}
}
