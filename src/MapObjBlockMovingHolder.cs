/*
 * Decodes a holder for moving blocks. The ids, prefab name, position and rotation are always read.
 * When _isGame is true, it also reads three flags and a list of routes.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class MapObjBlockMovingHolder
{
	public string uid;
	public string parentUid;
	public string name;
	public Vector3 pos;
	public Vector3 rot;
	public bool isPlatform;
	public bool yoyoInverse;
	public bool playOnce;
	/// <summary>
	/// Defaults to an empty array, so routes is never null when _isGame is false.
	/// </summary>
	public MovingBlockParam[] routes = new MovingBlockParam[0];

	public static MapObjBlockMovingHolder Decode(string _data, bool _isGame)
	{
		MapObjBlockMovingHolder _mapObjBlockMovingHolder = new MapObjBlockMovingHolder();
		string[] _strArray1 = _data.Split('|');
		string[] _strArray2 = _strArray1[0].Split(':');
		_mapObjBlockMovingHolder.uid = _strArray2[1];
		if (_strArray2.Length > 2)
		{
			_mapObjBlockMovingHolder.parentUid = _strArray2[2];
		}
		_mapObjBlockMovingHolder.name = BuilderUtil.DecodePrefabName(_strArray1[1]);
		_mapObjBlockMovingHolder.pos = _strArray1[2].ToVector3();
		_mapObjBlockMovingHolder.rot = BuilderUtil.DecodeRotation(_strArray1[3]);
		if (_isGame)
		{
			// The id array is reused for segment 4, which holds three comma-separated flags, each
			// true only for "1".
			_strArray2 = _strArray1[4].Split(',');
			_mapObjBlockMovingHolder.isPlatform = _strArray2[0] == "1";
			_mapObjBlockMovingHolder.yoyoInverse = _strArray2[1] == "1";
			_mapObjBlockMovingHolder.playOnce = _strArray2[2] == "1";
			List<MovingBlockParam> list = new List<MovingBlockParam>();
			// Segment 5 is the route count, and routes start at segment 6. For example, a count of
			// 2 decodes segments 6 and 7. A record with fewer segments throws.
			for (int i = 0; i < int.Parse(_strArray1[5]); i++)
			{
				list.Add(MovingBlockParam.Decode(_strArray1[6 + i]));
			}
			_mapObjBlockMovingHolder.routes = list.ToArray();
		}
		return _mapObjBlockMovingHolder;
	}
}
