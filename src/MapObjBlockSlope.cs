/*
 * Decodes a slope block from a '|'-separated record into its ids, prefab name, position and
 * rotation.
 */
using UnityEngine;

public sealed class MapObjBlockSlope
{
	public string uid;
	public string parentUid;
	public string name;
	public Vector3 pos;
	public Vector3 rot;

	public static MapObjBlockSlope Decode(string _data)
	{
		MapObjBlockSlope _mapObjBlockSlope = new MapObjBlockSlope();
		string[] _strArray = _data.Split('|');
		string[] _strArray1 = _strArray[0].Split(':');
		_mapObjBlockSlope.uid = _strArray1[1];
		// parentUid is set only when segment 0 has a third ':' part.
		if (_strArray1.Length > 2)
		{
			_mapObjBlockSlope.parentUid = _strArray1[2];
		}
		_mapObjBlockSlope.name = BuilderUtil.DecodePrefabName(_strArray[1]);
		_mapObjBlockSlope.pos = _strArray[2].ToVector3();
		_mapObjBlockSlope.rot = BuilderUtil.DecodeRotation(_strArray[3]);
		return _mapObjBlockSlope;
	}
}
