/*
 * Decodes one ground block from a '|'-separated record. Segment 0 holds ':'-separated ids: the uid
 * second and an optional parent uid third. It is followed by the prefab name, position, rotation,
 * a collider flag and a face key.
 */
using UnityEngine;

public sealed class MapObjBlockGround
{
	public string uid;
	public string parentUid;
	public string name;
	public Vector3 pos;
	public Vector3 rot;
	public bool useCollider;
	public string faces;

	public static MapObjBlockGround Decode(string _data)
	{
		MapObjBlockGround _mapObjBlockGround = new MapObjBlockGround();
		string[] _strArray1 = _data.Split('|');
		string[] _strArray2 = _strArray1[0].Split(':');
		_mapObjBlockGround.uid = _strArray2[1];
		if (_strArray2.Length > 2)
		{
			_mapObjBlockGround.parentUid = _strArray2[2];
		}
		_mapObjBlockGround.name = BuilderUtil.DecodePrefabName(_strArray1[1]);
		_mapObjBlockGround.pos = _strArray1[2].ToVector3();
		_mapObjBlockGround.rot = BuilderUtil.DecodeRotation(_strArray1[3]);
		// Only "1" counts as true.
		_mapObjBlockGround.useCollider = _strArray1[4] == "1";
		// Unlike the road decoder, this does not special-case an empty key; the key is always
		// looked up.
		_mapObjBlockGround.faces = Constants.BLOCK_KEY_TO_FACE[_strArray1[5]];
		return _mapObjBlockGround;
	}
}
