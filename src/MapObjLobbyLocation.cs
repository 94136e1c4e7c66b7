/*
 * Decodes a lobby location: ids, prefab name, position and rotation, followed by a comma-separated
 * info list in segment 4.
 */
using UnityEngine;

public sealed class MapObjLobbyLocation
{
	public string uid;
	public string parentUid;
	public string name;
	public Vector3 pos;
	public Vector3 rot;
	public string[] info;

	public static MapObjLobbyLocation Decode(string _data)
	{
		MapObjLobbyLocation _mapObjLobbyLocation = new MapObjLobbyLocation();
		string[] _strArray1 = _data.Split('|');
		string[] _strArray2 = _strArray1[0].Split(':');
		_mapObjLobbyLocation.uid = _strArray2[1];
		if (_strArray2.Length > 2)
		{
			_mapObjLobbyLocation.parentUid = _strArray2[2];
		}
		_mapObjLobbyLocation.name = BuilderUtil.DecodePrefabName(_strArray1[1]);
		_mapObjLobbyLocation.pos = _strArray1[2].ToVector3();
		_mapObjLobbyLocation.rot = BuilderUtil.DecodeRotation(_strArray1[3]);
		// The list is split on commas only. For example, "x,y,z" gives three strings, and a
		// missing segment throws.
		_mapObjLobbyLocation.info = _strArray1[4].Split(',');
		return _mapObjLobbyLocation;
	}
}
