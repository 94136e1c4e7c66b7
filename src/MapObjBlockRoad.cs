/*
 * Decodes one road block from a '|'-separated record into its ids, prefab name, position,
 * rotation, collider flag and face key.
 */
using UnityEngine;

public sealed class MapObjBlockRoad
{
	public string uid;
	public string parentUid;
	public string name;
	public Vector3 pos;
	public Vector3 rot;
	public bool useCollider;
	public string faces;

	public static MapObjBlockRoad Decode(string _data)
	{
		MapObjBlockRoad _mapObjBlockRoad = new MapObjBlockRoad();
		string[] _strArray1 = _data.Split('|');
		string[] _strArray2 = _strArray1[0].Split(':');
		_mapObjBlockRoad.uid = _strArray2[1];
		if (_strArray2.Length > 2)
		{
			_mapObjBlockRoad.parentUid = _strArray2[2];
		}
		_mapObjBlockRoad.name = BuilderUtil.DecodePrefabName(_strArray1[1]);
		_mapObjBlockRoad.pos = _strArray1[2].ToVector3();
		_mapObjBlockRoad.rot = BuilderUtil.DecodeRotation(_strArray1[3]);
		_mapObjBlockRoad.useCollider = _strArray1[4] == "1";
		// An empty key yields an empty faces string and skips the lookup in BLOCK_KEY_TO_FACE.
		_mapObjBlockRoad.faces = string.IsNullOrEmpty(_strArray1[5]) ? string.Empty : Constants.BLOCK_KEY_TO_FACE[_strArray1[5]];
		return _mapObjBlockRoad;
	}
}
