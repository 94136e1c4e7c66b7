/*
 * Decodes a score item record into its ids, prefab name, position and rotation.
 */
using UnityEngine;

public sealed class MapObjItemScore
{
	public string uid;
	public string parentUid;
	public string name;
	public Vector3 pos;
	public Vector3 rot;

	public static MapObjItemScore Decode(string _data)
	{
		MapObjItemScore _mapObjItemScore = new MapObjItemScore();
		string[] _strArray = _data.Split('|');
		string[] _strArray1 = _strArray[0].Split(':');
		_mapObjItemScore.uid = _strArray1[1];
		// A parent uid is read only from a third ':' part of segment 0.
		if (_strArray1.Length > 2)
		{
			_mapObjItemScore.parentUid = _strArray1[2];
		}
		_mapObjItemScore.name = BuilderUtil.DecodePrefabName(_strArray[1]);
		_mapObjItemScore.pos = _strArray[2].ToVector3();
		_mapObjItemScore.rot = BuilderUtil.DecodeRotation(_strArray[3]);
		return _mapObjItemScore;
	}
}
