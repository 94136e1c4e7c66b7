/*
 * Decodes a sign actor from a '|'-separated record: ids, prefab name, position, rotation, then a
 * comma-separated info list in segment 4.
 */
using UnityEngine;

public sealed class MapObjBlockSignActor
{
	public string uid;
	public string parentUid;
	public string name;
	public Vector3 pos;
	public Vector3 rot;
	public string[] info;

	public static MapObjBlockSignActor Decode(string _data)
	{
		MapObjBlockSignActor _mapObjBlockSignActor = new MapObjBlockSignActor();
		string[] _strArray1 = _data.Split('|');
		string[] _strArray2 = _strArray1[0].Split(':');
		_mapObjBlockSignActor.uid = _strArray2[1];
		if (_strArray2.Length > 2)
		{
			_mapObjBlockSignActor.parentUid = _strArray2[2];
		}
		_mapObjBlockSignActor.name = BuilderUtil.DecodePrefabName(_strArray1[1]);
		_mapObjBlockSignActor.pos = _strArray1[2].ToVector3();
		_mapObjBlockSignActor.rot = BuilderUtil.DecodeRotation(_strArray1[3]);
		// For example, "a,b" gives two entries. An empty segment gives one empty string.
		_mapObjBlockSignActor.info = _strArray1[4].Split(',');
		return _mapObjBlockSignActor;
	}
}
