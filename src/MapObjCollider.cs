/*
 * Decodes a collider record: ids, prefab name, position and rotation, followed by two more vectors
 * for the collider's center and size.
 */
using UnityEngine;

public sealed class MapObjCollider
{
	public string uid;
	public string parentUid;
	public string name;
	public Vector3 pos;
	public Vector3 rot;
	public Vector3 center;
	public Vector3 size;

	public static MapObjCollider Decode(string _data)
	{
		MapObjCollider _mapObjCollider = new MapObjCollider();
		string[] _strArray = _data.Split('|');
		string[] _strArray1 = _strArray[0].Split(':');
		_mapObjCollider.uid = _strArray1[1];
		if (_strArray1.Length > 2)
		{
			_mapObjCollider.parentUid = _strArray1[2];
		}
		_mapObjCollider.name = BuilderUtil.DecodePrefabName(_strArray[1]);
		_mapObjCollider.pos = _strArray[2].ToVector3();
		_mapObjCollider.rot = BuilderUtil.DecodeRotation(_strArray[3]);
		// Segments 4 and 5 are parsed with the same ToVector3 conversion used for the position.
		_mapObjCollider.center = _strArray[4].ToVector3();
		_mapObjCollider.size = _strArray[5].ToVector3();
		return _mapObjCollider;
	}
}
