/*
 * Decodes a coin item record into its ids, prefab name, position and rotation.
 */
using UnityEngine;

public sealed class MapObjItemCoin
{
	public string uid;
	public string parentUid;
	public string name;
	public Vector3 pos;
	public Vector3 rot;

	public static MapObjItemCoin Decode(string _data)
	{
		MapObjItemCoin _mapObjItemCoin = new MapObjItemCoin();
		string[] _strArray = _data.Split('|');
		string[] _strArray1 = _strArray[0].Split(':');
		_mapObjItemCoin.uid = _strArray1[1];
		// parentUid is left null unless segment 0 has a third part.
		if (_strArray1.Length > 2)
		{
			_mapObjItemCoin.parentUid = _strArray1[2];
		}
		_mapObjItemCoin.name = BuilderUtil.DecodePrefabName(_strArray[1]);
		_mapObjItemCoin.pos = _strArray[2].ToVector3();
		_mapObjItemCoin.rot = BuilderUtil.DecodeRotation(_strArray[3]);
		return _mapObjItemCoin;
	}
}
