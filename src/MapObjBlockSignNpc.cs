/*
 * Decodes a sign NPC record in the same layout as a sign actor: ids, prefab name, position,
 * rotation and comma-separated info.
 */
using UnityEngine;

public sealed class MapObjBlockSignNpc
{
	public string uid;
	public string parentUid;
	public string name;
	public Vector3 pos;
	public Vector3 rot;
	public string[] info;

	public static MapObjBlockSignNpc Decode(string _data)
	{
		MapObjBlockSignNpc _mapObjBlockSignNpc = new MapObjBlockSignNpc();
		string[] _strArray1 = _data.Split('|');
		string[] _strArray2 = _strArray1[0].Split(':');
		_mapObjBlockSignNpc.uid = _strArray2[1];
		if (_strArray2.Length > 2)
		{
			_mapObjBlockSignNpc.parentUid = _strArray2[2];
		}
		_mapObjBlockSignNpc.name = BuilderUtil.DecodePrefabName(_strArray1[1]);
		_mapObjBlockSignNpc.pos = _strArray1[2].ToVector3();
		_mapObjBlockSignNpc.rot = BuilderUtil.DecodeRotation(_strArray1[3]);
		// A record with no fifth segment throws here instead of leaving info null.
		_mapObjBlockSignNpc.info = _strArray1[4].Split(',');
		return _mapObjBlockSignNpc;
	}
}
