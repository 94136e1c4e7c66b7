/*
 * Decodes a boss obstacle: ids, prefab name, position and rotation, then a comma-separated info
 * list in segment 4.
 */
using UnityEngine;

public sealed class MapObjObstacleBoss
{
	public string uid;
	public string parentUid;
	public string name;
	public Vector3 pos;
	public Vector3 rot;
	public string[] info;

	public static MapObjObstacleBoss Decode(string _data)
	{
		MapObjObstacleBoss _mapObjObstacleBoss = new MapObjObstacleBoss();
		string[] _strArray1 = _data.Split('|');
		string[] _strArray2 = _strArray1[0].Split(':');
		_mapObjObstacleBoss.uid = _strArray2[1];
		if (_strArray2.Length > 2)
		{
			_mapObjObstacleBoss.parentUid = _strArray2[2];
		}
		_mapObjObstacleBoss.name = BuilderUtil.DecodePrefabName(_strArray1[1]);
		_mapObjObstacleBoss.pos = _strArray1[2].ToVector3();
		_mapObjObstacleBoss.rot = BuilderUtil.DecodeRotation(_strArray1[3]);
		// A record with no fifth segment throws here.
		_mapObjObstacleBoss.info = _strArray1[4].Split(',');
		return _mapObjObstacleBoss;
	}
}
