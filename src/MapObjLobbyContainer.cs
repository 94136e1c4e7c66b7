/*
 * Decodes a lobby container record, which has no name segment.
 */
using UnityEngine;

public sealed class MapObjLobbyContainer
{
	public string uid;
	public string parentUid;
	public string name;
	public Vector3 pos;
	public Vector3 rot;

	public static MapObjLobbyContainer Decode(string _data)
	{
		MapObjLobbyContainer _mapObjLobbyContainer = new MapObjLobbyContainer();
		string[] _strArray1 = _data.Split('|');
		string[] _strArray2 = _strArray1[0].Split(':');
		_mapObjLobbyContainer.uid = _strArray2[1];
		if (_strArray2.Length > 2)
		{
			_mapObjLobbyContainer.parentUid = _strArray2[2];
		}
		// Because there is no name segment, the position is segment 1 and the rotation is segment
		// 2, and name stays null.
		_mapObjLobbyContainer.pos = _strArray1[1].ToVector3();
		_mapObjLobbyContainer.rot = BuilderUtil.DecodeRotation(_strArray1[2]);
		return _mapObjLobbyContainer;
	}
}
