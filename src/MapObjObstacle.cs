/*
 * Decodes an obstacle record. After the ids, prefab name, position and rotation, it can carry
 * waypoint parameters and a list of waypoint points.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class MapObjObstacle
{
	public string uid;
	public string parentUid;
	public string name;
	public Vector3 pos;
	public Vector3 rot;
	public string[] wpParam;
	public Vector3[] wpPoints;

	public static MapObjObstacle Decode(string _data)
	{
		MapObjObstacle _mapObjObstacle = new MapObjObstacle();
		string[] _strArray = _data.Split('|');
		string[] _strArray1 = _strArray[0].Split(':');
		_mapObjObstacle.uid = _strArray1[1];
		if (_strArray1.Length > 2)
		{
			_mapObjObstacle.parentUid = _strArray1[2];
		}
		_mapObjObstacle.name = BuilderUtil.DecodePrefabName(_strArray[1]);
		_mapObjObstacle.pos = _strArray[2].ToVector3();
		_mapObjObstacle.rot = BuilderUtil.DecodeRotation(_strArray[3]);
		// With exactly five segments, only the comma-separated parameters are read, and wpPoints
		// stays null.
		if (_strArray.Length == 5)
		{
			_mapObjObstacle.wpParam = _strArray[4].Split(',');
		}
		// With more than five segments, every segment from index 5 on becomes a point. For
		// example, seven segments give two points.
		if (_strArray.Length > 5)
		{
			_mapObjObstacle.wpParam = _strArray[4].Split(',');
			List<Vector3> list = new List<Vector3>();
			for (int i = 5; i < _strArray.Length; i++)
			{
				list.Add(_strArray[i].ToVector3());
			}
			_mapObjObstacle.wpPoints = list.ToArray();
		}
		return _mapObjObstacle;
	}
}
