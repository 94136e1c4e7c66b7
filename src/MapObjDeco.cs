/*
 * Decodes a decoration record into its ids, prefab name, position and rotation; any later segments
 * are ignored.
 */
using UnityEngine;

public sealed class MapObjDeco
{
	public string uid;
	public string parentUid;
	public string name;
	public Vector3 pos;
	public Vector3 rot;

	public static MapObjDeco Decode(string _data)
	{
		MapObjDeco _mapObjDeco = new MapObjDeco();
		string[] _strArray = _data.Split('|');
		string[] _strArray1 = _strArray[0].Split(':');
		_mapObjDeco.uid = _strArray1[1];
		// parentUid is left null when segment 0 has no third part.
		if (_strArray1.Length > 2)
		{
			_mapObjDeco.parentUid = _strArray1[2];
		}
		_mapObjDeco.name = BuilderUtil.DecodePrefabName(_strArray[1]);
		_mapObjDeco.pos = _strArray[2].ToVector3();
		_mapObjDeco.rot = BuilderUtil.DecodeRotation(_strArray[3]);
		return _mapObjDeco;
	}
}
