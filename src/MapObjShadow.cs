/*
 * Decodes a shadow record into its ids, prefab name, position and rotation.
 */
using UnityEngine;

public sealed class MapObjShadow
{
	public string uid;
	public string parentUid;
	public string name;
	public Vector3 pos;
	public Vector3 rot;

	public static MapObjShadow Decode(string _data)
	{
		MapObjShadow _mapObjShadow = new MapObjShadow();
		string[] _strArray = _data.Split('|');
		string[] _strArray1 = _strArray[0].Split(':');
		_mapObjShadow.uid = _strArray1[1];
		// parentUid is set only when segment 0 has a third ':' part.
		if (_strArray1.Length > 2)
		{
			_mapObjShadow.parentUid = _strArray1[2];
		}
		_mapObjShadow.name = BuilderUtil.DecodePrefabName(_strArray[1]);
		_mapObjShadow.pos = _strArray[2].ToVector3();
		_mapObjShadow.rot = BuilderUtil.DecodeRotation(_strArray[3]);
		return _mapObjShadow;
	}
}
