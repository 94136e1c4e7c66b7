/*
 * Decodes a gimmick record from its '|'-separated string into ids, prefab name, position and
 * rotation.
 */
using UnityEngine;

public sealed class MapObjGimmick
{
	public string uid;
	public string parentUid;
	public string name;
	public Vector3 pos;
	public Vector3 rot;

	public static MapObjGimmick Decode(string _data)
	{
		MapObjGimmick _mapObjGimmick = new MapObjGimmick();
		string[] _strArray = _data.Split('|');
		string[] _strArray1 = _strArray[0].Split(':');
		_mapObjGimmick.uid = _strArray1[1];
		// Only a third ':' part in segment 0 sets a parent uid.
		if (_strArray1.Length > 2)
		{
			_mapObjGimmick.parentUid = _strArray1[2];
		}
		_mapObjGimmick.name = BuilderUtil.DecodePrefabName(_strArray[1]);
		_mapObjGimmick.pos = _strArray[2].ToVector3();
		_mapObjGimmick.rot = BuilderUtil.DecodeRotation(_strArray[3]);
		return _mapObjGimmick;
	}
}
