/*
 * Turns a serialized stage or lobby map string into a Unity object hierarchy. ParseMapData splits
 * the text into one record per object, and GetRoadPath pulls out the separate road-path section
 * after '#'. Each record is '|'-separated, and its prefix, tested by the Is* methods against
 * Constants.STAGE_OBJ, decides which Create* method builds it. Most Create* methods find or make a
 * named group under the track through GetBaseTransform, instantiate a prefab with CreateBlock, and
 * store the new transform in a uid-keyed dictionary so later records can use it as a parent or a
 * target. Records must therefore come after any record they name, which is why referencing sign
 * subtypes are skipped at first and built later by the CreateDelayed* methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// 스테이지 생성 및 공통 유틸
/// </summary>
public static class BuilderUtil
{
	/// <summary>
	/// Looks the key up in Constants.PREFAB_KEY_TO_NAME and returns the mapped name. A key that is
	/// not in the table is returned unchanged, so a full prefab name can be passed straight
	/// through.
	/// </summary>
	public static string DecodePrefabName (string _name)
	{
		if (Constants.PREFAB_KEY_TO_NAME.Has(_name))
		{
			return (string)Constants.PREFAB_KEY_TO_NAME[_name];
		}

		return _name;
	}

	public static Vector3 DecodeRotation (string _v)
	{
		return _v.ToVector3();
	}
	
	/// <summary>
	/// The prefab key is the second '|' field of a record (index 1). A record without any '|' has
	/// no index 1, so the indexer throws.
	/// </summary>
	public static string DecodePrefabNameFromData (string _data)
	{
		return BuilderUtil.DecodePrefabName(_data.Split(new char[] { '|' }) [1]);
	}
	
	// full map-data => obj-data...
	public static string[] ParseMapData (string _data)
	{
		// Anything after the first '#' belongs to the road-path section and is dropped here;
		// GetRoadPath reads it instead. Example: "A@B#P1@P2" splits to "A@B" and then to ["A",
		// "B"].
		string[] tmpList = _data.IndexOf("#") > -1 ?
			_data.Split(new char[] { '#' }) [0].Split(new char[] { '@' }) :
			_data.Split(new char[] { '@' });

		List<string> newList = new List<string>();

		for (int i = 0; i < tmpList.Length; i++)
		{
			var obj = tmpList[i].Trim();
			// Entries are trimmed first, so blank entries from trailing or doubled '@' are dropped
			// and never reach the Create methods. Example: "A@ @B@" yields ["A", "B"].
			if (string.IsNullOrEmpty(obj)) continue;
			newList.Add(obj);
		}
		return newList.ToArray();
	}
	
	public static string GetRoadPath(string _data)
	{
		// Returns the segment after the first '#'. Example: "A@B#P1@P2" gives "P1@P2". If there is
		// a third '#'-segment, it is ignored. A null input or one without '#' gives string.Empty.
		if (!string.IsNullOrEmpty(_data) && _data.IndexOf("#") > -1)
		{
			string path = _data.Split(new char[] { '#' })[1];
			// A '#' at the very end of the data produces an empty segment, which is normalized to
			// string.Empty.
			if (string.IsNullOrEmpty(path)) return string.Empty;
			return path;
		}
		return string.Empty;
	}

	/// <summary>
	/// 트랙(S)
	/// </summary>
	/// <param name="_data"></param>
	public static Transform CreateTrack (string _data, bool _forGame = true)
	{
		// Header fields read here: [2] a TYPE_WEATHER name, [3] the lap count, [4] the bgm name
		// and [6] the ambient sound as an integer. Field [5] is the background key that
		// GetStageMapBundles reads.
		string[] infoDatas = _data.Split(new char[] { '|' });

		// The root is looked up, or created, at scene level by name. A non-game build uses
		// "_Track_TMP" so that it does not find and reuse a game track.
		var targetTrack = GetBaseTransform("_Track" + ((_forGame) ? "" : "_TMP"));

		// Settings are attached only for game builds. Enum.Parse and int.Parse throw on a
		// malformed header, which stops the build before any children are created.
		if (_forGame)
		{
			var stageSetting = targetTrack.gameObject.AddComponent<StageSetting>();
			stageSetting.weather = (TYPE_WEATHER)Enum.Parse(typeof(TYPE_WEATHER), infoDatas[2]);
			stageSetting.lapCount = int.Parse(infoDatas[3]);
			stageSetting.bgmName = infoDatas[4];
			stageSetting.ambientSoundType = (AMBIENT_SOUND_TYPE)int.Parse(infoDatas[6]);
		}

		return targetTrack;
	}
	
	/// <summary>
	/// 배경(B)
	/// </summary>
	/// <param name="_data"></param>
	/// <param name="_track"></param>
	public static GameObject CreateBg (string _data, Transform _track)
	{
		// Background record layout: [1] a background key resolved by PrefabUtil.GetGameBg, and [2]
		// the position. Rotation is always zero, and the empty name keeps Unity's instance name. A
		// record with no '|' returns null and creates nothing.
		string[] infoDatas = _data.Split(new char[] { '|' });
		if (infoDatas.Length > 1)
		{
			return BuilderUtil.CreateBlock(string.Empty, _track, PrefabUtil.GetGameBg(infoDatas[1]), infoDatas[2].ToVector3(), Vector3.zero);
		}
		return null;
	}
	
	/// <summary>
	/// 충돌(_H)
	/// </summary>
	/// <param name="_data"></param>
	/// <param name="_track"></param>
	public static void CreateCollider (string _data, Transform _track)
	{
		// A collider record has no prefab. It becomes an empty object carrying only a BoxCollider.
		MapObjCollider objData = MapObjCollider.Decode(_data);

		Transform targetCollider = GetBaseTransform("_Colliders", _track);
		GameObject newCollider = BuilderUtil.CreateBlock(objData.name, targetCollider, objData.pos, objData.rot);
		// This is the same layer name that CreateMoving gives to ground prefabs.
		newCollider.layer = LayerMask.NameToLayer("RoadAndCollider");

		// BoxCollider center and size are in the new object's local space, so they follow the
		// record's rotation.
		var boxCollider = newCollider.AddComponent<BoxCollider>();
		boxCollider.center = objData.center;
		boxCollider.size = objData.size;
	}

	/// <summary>
	/// 무빙 홀더(_M)
	/// </summary>
	/// <param name="_data"></param>
	/// <param name="_track"></param>
	/// <param name="_transformRevKeys"></param>
	public static void CreateMovingHolder (string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys, bool _isGame)
	{
		// A holder is an empty object. Its "moving_holder" tag is what CreateRoad, CreateSlope,
		// CreateMoving and IsOnMovingHolder test in order to treat children as moving.
		MapObjBlockMovingHolder objData = MapObjBlockMovingHolder.Decode(_data, _isGame);

		Transform targetMoving = GetBaseTransform("_Moving", _track);
		GameObject newHolder = BuilderUtil.CreateBlock(objData.name, targetMoving, objData.pos, objData.rot);
		newHolder.tag = "moving_holder";
		Transform newHolderTransform = newHolder.transform;

		if (_isGame)
		{
			// The MovingBlock motion data is attached only in game builds. Elsewhere the holder
			// stays a static empty object.
			var movingBlock = newHolder.AddComponent<MovingBlock>();
			movingBlock.isPlatform = objData.isPlatform;
			movingBlock.yoyoInverse = objData.yoyoInverse;
			movingBlock.playOnce = objData.playOnce;
			movingBlock.routes = objData.routes;
		}

		// This write has no null check, unlike most Create methods, so the caller must always pass
		// a dictionary. Holders must be built before any record that names them as parent.
		_transformRevKeys[objData.uid] = newHolderTransform;
	}
	
	/// <summary>
	/// 도로(R)
	/// </summary>
	/// <param name="_data"></param>
	/// <param name="_track"></param>
	/// <param name="_transformRevKeys"></param>
	/// <param name="_shadow">섀도우 생성 유무</param>
	public static void CreateRoad (string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys, bool _shadow)
	{
		// Road blocks go under the track's "_Road" group. Afterwards the collider is switched on
		// or off per record, and side faces may be stripped.
		MapObjBlockRoad objData = MapObjBlockRoad.Decode(_data);
		
		Transform targetRoad = GetBaseTransform("_Road", _track);
		GameObject block = BuilderUtil.CreateBlock(objData.name, targetRoad, PrefabUtil.GetStagePrefabPath(objData.name), objData.pos, objData.rot);
		Transform blockTransform = block.transform;
		
		// 콜리더
		blockTransform.GetComponent<Collider>().enabled = objData.useCollider;

		// 면삭제 (상(T)/하(B)는 false)
		if (!string.IsNullOrEmpty(objData.faces))
		{
			// The faces string holds one character per side, in the order F, R, B, L. Only '1'
			// keeps a face, and any other character destroys the child named by that letter.
			// Example: "1010" keeps F and B and removes R and L. The string needs at least four
			// characters, or Substring throws.
			BuilderUtil.SetBlockFaceActive(blockTransform, "F", objData.faces.Substring(0, 1) == "1");
			BuilderUtil.SetBlockFaceActive(blockTransform, "R", objData.faces.Substring(1, 1) == "1");
			BuilderUtil.SetBlockFaceActive(blockTransform, "B", objData.faces.Substring(2, 1) == "1");
			BuilderUtil.SetBlockFaceActive(blockTransform, "L", objData.faces.Substring(3, 1) == "1");
		}

		// With a null dictionary the block is neither registered nor reparented, so it stays under
		// "_Road".
		if (_transformRevKeys != null)
		{
			_transformRevKeys[objData.uid] = blockTransform;

			// 부모
			if (!string.IsNullOrEmpty(objData.parentUid))
			{
				// The parent uid must already be registered; otherwise the indexer throws
				// KeyNotFoundException. Setting Transform.parent keeps the world pose, so the
				// recorded pos and rot are world-space values.
				blockTransform.parent = _transformRevKeys[objData.parentUid];

				// Only a direct child of a holder is tagged "moving". A block parented to a moving
				// block is not tagged.
				if (_transformRevKeys[objData.parentUid].tag == "moving_holder")
				{
					blockTransform.tag = "moving";
				}
			}
		}
	}

	/// <summary>
	/// 움직이는 플랫폼에 필요한 데이터가 있는지 조사
	/// </summary>
	/// <param name="_mapData"></param>
	/// <param name="_parents"></param>
	/// <returns></returns>
	private static bool IsOnMovingHolder (string _mapData, Dictionary<string, Transform> _parents)
	{
		// Decodes the record with the first type check that matches, in this order, just to read
		// its parentUid. Order matters if one prefix begins another; for example, NpcSign is
		// tested before Sign. Colliders, holders, shadows, map locations and containers match none
		// of the checks and keep an empty parentUid.
		string parentUid = string.Empty;

		if (IsRoad(_mapData))
		{
			MapObjBlockRoad objData = MapObjBlockRoad.Decode(_mapData);
			parentUid = objData.parentUid;
		}
		else if (IsSlope(_mapData))
		{
			MapObjBlockSlope objData = MapObjBlockSlope.Decode(_mapData);
			parentUid = objData.parentUid;
		}
		else if (IsMap(_mapData))
		{
			MapObjBlockGround objData = MapObjBlockGround.Decode(_mapData);
			parentUid = objData.parentUid;
		}
		else if (IsMoving(_mapData))
		{
			MapObjBlockMoving objData = MapObjBlockMoving.Decode(_mapData);
			parentUid = objData.parentUid;
		}
		else if (IsDeco(_mapData))
		{
			MapObjDeco objData = MapObjDeco.Decode(_mapData);
			parentUid = objData.parentUid;
		}
		else if (IsCoin(_mapData))
		{
			MapObjItemCoin objData = MapObjItemCoin.Decode(_mapData);
			parentUid = objData.parentUid;
		}
		else if (IsScore(_mapData))
		{
			MapObjItemScore objData = MapObjItemScore.Decode(_mapData);
			parentUid = objData.parentUid;
		}
		else if (IsBattery(_mapData))
		{
			MapObjItemBattery objData = MapObjItemBattery.Decode(_mapData);
			parentUid = objData.parentUid;
		}
		else if (IsFieldItem(_mapData))
		{
			MapObjItemAction objData = MapObjItemAction.Decode(_mapData);
			parentUid = objData.parentUid;
		}
		else if (IsGimmick(_mapData))
		{
			MapObjGimmick objData = MapObjGimmick.Decode(_mapData);
			parentUid = objData.parentUid;
		}
		else if (IsObstacle(_mapData))
		{
			MapObjObstacle objData = MapObjObstacle.Decode(_mapData);
			parentUid = objData.parentUid;
		}
		else if (IsBoss(_mapData))
		{
			MapObjObstacleBoss objData = MapObjObstacleBoss.Decode(_mapData);
			parentUid = objData.parentUid;
		}
		else if (IsNpcSign(_mapData))
		{
			MapObjBlockSignNpc objData = MapObjBlockSignNpc.Decode(_mapData);
			parentUid = objData.parentUid;
		}
		else if (IsSign(_mapData))
		{
			MapObjBlockSignActor objData = MapObjBlockSignActor.Decode(_mapData);
			parentUid = objData.parentUid;
		}

		// Only the direct parent is inspected. A record whose parent is itself a child of a holder
		// counts as not moving.
		if (parentUid != null && _parents.ContainsKey(parentUid))
		{
			return _parents[parentUid].CompareTag("moving_holder");
		}

		return false;
	}

	/// <summary>
	/// 쉐도우 만드는 데이터와 아닌 것을 분류
	/// 쉐도우 생성하지 않는 타입은 제외
	/// </summary>
	/// <param name="_mapDataList"></param>
	/// <param name="_noShadowDatas"></param>
	/// <param name="_shadowDatas"></param>
	public static void SplitShadowData (string[] _mapDataList, ref List<string> _noShadowDatas, ref List<string> _shadowDatas)
	{
		// Every record lands in exactly one of the two lists, in input order. The lists are
		// appended to, not replaced, so both must be non-null on entry.
		for(int i=0; i < _mapDataList.Length; i++)
		{
			if (IsShadow(_mapDataList[i]))
			{
				_shadowDatas.Add(_mapDataList[i]);
			}
			else
			{
				_noShadowDatas.Add(_mapDataList[i]);
			}
		}
	}

	/// <summary>
	/// 움직이는 플랫폼인지 아닌지 분류
	/// </summary>
	/// <param name="_mapDataList"></param>
	/// <param name="_parents"></param>
	/// <param name="_noMovingData"></param>
	/// <param name="_movingData"></param>
	public static void SplitDataBetweenNoMovingAndMoving (List<string> _mapDataList, Dictionary<string, Transform> _parents, ref List<string> _noMovingData, ref List<string> _movingData)
	{
		// _parents must already hold the created holders. If it does not, no parent is found, and
		// every record goes to _noMovingData.
		for(int i=0; i < _mapDataList.Count; i++)
		{
			if (IsOnMovingHolder(_mapDataList[i], _parents))
			{
				_movingData.Add(_mapDataList[i]);
			}
			else
			{
				_noMovingData.Add(_mapDataList[i]);
			}
		}
	}

	/// <summary>
	/// 	순서 바뀌면 안됨 - list 숫자가 다름 길 만들 때
	/// </summary>
	/// <param name="_block"></param>
	/// <param name="_face"></param>
	/// <param name="_enabled"></param>
	/// <returns></returns>
	private static Transform SetBlockFaceActive (Transform _block, string _face, bool _enabled)
	{
		// Find with a plain name searches direct children only. A prefab that lacks a face child
		// is skipped silently and returns null.
		Transform _targetTransform = _block.Find(_face);
		if (_targetTransform == null)
		{
			return null;
		}
		
		// 해당 면을 사용하지 않는다면 삭제한다.
		if (!_enabled)
		{
			// Object.Destroy is deferred until the end of the frame, so the face child can still
			// be found during the rest of this frame. Callers here ignore the return value.
			UnityEngine.Object.Destroy(_targetTransform.gameObject);
			return null;
		}

		// 사용한다면 트랜스폼 리턴
		return _targetTransform;
	}

	/// <summary>
	/// 슬로프(T)
	/// </summary>
	/// <param name="_data"></param>
	/// <param name="_track"></param>
	/// <param name="_transformRevKeys"></param>
	/// <param name="_shadow">섀도우 생성 유무</param>
	public static void CreateSlope (string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys, bool _shadow)
	{
		// Slopes share the "_Road" group with roads. Unlike roads, they keep their collider as the
		// prefab has it and remove no faces.
		MapObjBlockSlope objData = MapObjBlockSlope.Decode(_data);
		
		Transform targetRoad = GetBaseTransform("_Road", _track);
		GameObject block = BuilderUtil.CreateBlock(objData.name, targetRoad, PrefabUtil.GetStagePrefabPath(objData.name), objData.pos, objData.rot);
		Transform blockTransform = block.transform;
		
		if (_transformRevKeys != null)
		{
			_transformRevKeys[objData.uid] = blockTransform;

			// 부모
			if (!string.IsNullOrEmpty(objData.parentUid))
			{
				blockTransform.parent = _transformRevKeys[objData.parentUid];

				if (_transformRevKeys[objData.parentUid].tag == "moving_holder")
				{
					blockTransform.tag = "moving";
				}
			}
		}
	}
	
	/// <summary>
	/// 그라운드(M)
	/// </summary>
	/// <param name="_data"></param>
	/// <param name="_track"></param>
	/// <param name="_transformRevKeys"></param>
	public static void CreateMap (string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys)
	{
		// Ground blocks use five face flags, F, R, B, L and T, so the faces string must be
		// non-null and at least five characters long. There is no empty check as CreateRoad has.
		// Example: "11110" removes only the top face.
		MapObjBlockGround objData = MapObjBlockGround.Decode(_data);
		
		Transform targetMap = GetBaseTransform("_Map", _track);
		GameObject block = BuilderUtil.CreateBlock(objData.name, targetMap, PrefabUtil.GetStagePrefabPath(objData.name), objData.pos, objData.rot);
		Transform blockTransform = block.transform;
		
		// 콜리더
		blockTransform.GetComponent<Collider>().enabled = objData.useCollider;

		// 면삭제
		BuilderUtil.SetBlockFaceActive(blockTransform, "F", objData.faces.Substring(0, 1) == "1");
		BuilderUtil.SetBlockFaceActive(blockTransform, "R", objData.faces.Substring(1, 1) == "1");
		BuilderUtil.SetBlockFaceActive(blockTransform, "B", objData.faces.Substring(2, 1) == "1");
		BuilderUtil.SetBlockFaceActive(blockTransform, "L", objData.faces.Substring(3, 1) == "1");
		BuilderUtil.SetBlockFaceActive(blockTransform, "T", objData.faces.Substring(4, 1) == "1");

		if (_transformRevKeys != null)
		{
			_transformRevKeys[objData.uid] = blockTransform;

			if (!string.IsNullOrEmpty(objData.parentUid))
			{
				// Ground blocks are reparented but never tagged "moving", even under a holder.
				blockTransform.parent = _transformRevKeys[objData.parentUid];
			}
		}
	}

	/// <summary>
	/// 무빙(_M)
	/// </summary>
	/// <param name="_data"></param>
	/// <param name="_track"></param>
	/// <param name="_transformRevKeys"></param>
	public static void CreateMoving (string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys)
	{
		MapObjBlockMoving objData = MapObjBlockMoving.Decode(_data);
		
		Transform targetMoving = GetBaseTransform("_Moving", _track);
		GameObject newMoving = BuilderUtil.CreateBlock(objData.name, targetMoving, PrefabUtil.GetStagePrefabPath(objData.name), objData.pos, objData.rot);
		Transform newMovingTransform = newMoving.transform;

		// 바닥인 경우에는 레이어 변경
		if (PrefabUtil.IsGroundPrefab(newMovingTransform.name))
		{
			newMoving.layer = LayerMask.NameToLayer("RoadAndCollider");
		}

		if (_transformRevKeys != null)
		{
			_transformRevKeys[objData.uid] = newMovingTransform;

			// 부모
			if (!string.IsNullOrEmpty(objData.parentUid))
			{
				newMovingTransform.parent = _transformRevKeys[objData.parentUid];

				if (_transformRevKeys[objData.parentUid].tag == "moving_holder")
				{
					newMovingTransform.tag = "moving";
				}
			}
		}
	}

	/// <summary>
	/// 데코(_D)
	/// </summary>
	/// <param name="_data"></param>
	/// <param name="_track"></param>
	/// <param name="_transformRevKeys"></param>
	/// <returns></returns>
	public static GameObject CreateDeco (string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys)
	{
		// Returns the created object so that callers can configure the decoration further.
		MapObjDeco objData = MapObjDeco.Decode(_data);
		
		Transform targetDeco = GetBaseTransform("_Deco", _track);
		GameObject newDeco = BuilderUtil.CreateBlock(objData.name, targetDeco, PrefabUtil.GetStagePrefabPath(objData.name), objData.pos, objData.rot);
		Transform newDecoTransform = newDeco.transform;

		if (_transformRevKeys != null)
		{
			_transformRevKeys[objData.uid] = newDecoTransform;

			// 부모
			if (!string.IsNullOrEmpty(objData.parentUid))
			{
				newDecoTransform.parent = _transformRevKeys[objData.parentUid];
			}
		}

		return newDeco;
	}
	
	/// <summary>
	/// 코인(_I)
	/// </summary>
	/// <param name="_data"></param>
	/// <param name="_track"></param>
	/// <param name="_transformRevKeys"></param>
	public static ItemBase CreateCoin (string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys)
	{
		// When the game rule skips coins, nothing is created or registered. A record naming this
		// coin's uid as parent would then find no key.
		if (Game.gameRule.passCoinItem)
		{
			return null;
		}

		MapObjItemCoin objData = MapObjItemCoin.Decode(_data);
		
		Transform targetItem = GetBaseTransform("_Item", _track);
		GameObject newItem = BuilderUtil.CreateBlock(objData.name, targetItem, PrefabUtil.GetStagePrefabPath(objData.name), objData.pos, objData.rot);
		Transform newItemTransform = newItem.transform;

		if (_transformRevKeys != null)
		{
			_transformRevKeys[objData.uid] = newItemTransform;

			// 부모
			if (!string.IsNullOrEmpty(objData.parentUid))
			{
				newItemTransform.parent = _transformRevKeys[objData.parentUid];
			}
		}

		// Returns null if the prefab carries no ItemBase component.
		return newItem.GetComponent<ItemBase>();
	}
	
	/// <summary>
	/// 점수(_I)
	/// </summary>
	/// <param name="_data"></param>
	/// <param name="_track"></param>
	/// <param name="_transformRevKeys"></param>
	public static ItemBase CreateScore (string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys)
	{
		// Score items follow the same skip-and-build pattern as coins, gated by passScoreItem.
		if (Game.gameRule.passScoreItem)
		{
			return null;
		}

		MapObjItemScore objData = MapObjItemScore.Decode(_data);
		
		Transform targetItem = GetBaseTransform("_Item", _track);
		GameObject newItem = BuilderUtil.CreateBlock(objData.name, targetItem, PrefabUtil.GetStagePrefabPath(objData.name), objData.pos, objData.rot);
		Transform newItemTransform = newItem.transform;

		if (_transformRevKeys != null)
		{
			_transformRevKeys[objData.uid] = newItemTransform;

			// 부모
			if (!string.IsNullOrEmpty(objData.parentUid))
			{
				newItemTransform.parent = _transformRevKeys[objData.parentUid];
			}
		}

		return newItem.GetComponent<ItemBase>();
	}
	
	/// <summary>
	/// 별(_I)
	/// </summary>
	/// <param name="_data"></param>
	/// <param name="_track"></param>
	/// <param name="_transformRevKeys"></param>
	public static ItemBase CreateBattery (string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys)
	{
		// Battery items are gated by passHeartItem. When that rule is set, the item is never
		// registered.
		if (Game.gameRule.passHeartItem)
		{
			return null;
		}

		MapObjItemBattery objData = MapObjItemBattery.Decode(_data);
		
		Transform targetItem = GetBaseTransform("_Item", _track);
		GameObject newItem = BuilderUtil.CreateBlock(objData.name, targetItem, PrefabUtil.GetStagePrefabPath(objData.name), objData.pos, objData.rot);
		Transform newItemTransform = newItem.transform;

		if (_transformRevKeys != null)
		{
			_transformRevKeys[objData.uid] = newItemTransform;

			// 부모
			if (!string.IsNullOrEmpty(objData.parentUid))
			{
				newItemTransform.parent = _transformRevKeys[objData.parentUid];
			}
		}

		return newItem.GetComponent<ItemBase>();
	}
	
	/// <summary>
	/// 필드 아이템(_I)
	/// </summary>
	/// <param name="_data"></param>
	/// <param name="_track"></param>
	/// <param name="_transformRevKeys"></param>
	public static ItemBase CreateFieldItem (string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys)
	{
		// Field items are gated by passActionItem.
		if (Game.gameRule.passActionItem)
		{
			return null;
		}

		MapObjItemAction objData = MapObjItemAction.Decode(_data);
		
		Transform targetItem = GetBaseTransform("_Item", _track);
		GameObject newItem = BuilderUtil.CreateBlock(objData.name, targetItem, PrefabUtil.GetStagePrefabPath(objData.name), objData.pos, objData.rot);
		Transform newItemTransform = newItem.transform;

		// A non-empty info string is parsed as an integer TYPE_RANDOM_ITEM. It is applied only
		// when the prefab has a FieldItemRandomBox, and int.Parse throws on non-numeric info.
		if (!string.IsNullOrEmpty(objData.info))
		{
			FieldItemRandomBox item = newItemTransform.GetComponent<FieldItemRandomBox>();
			if (item != null)
			{
				item.randomType = (TYPE_RANDOM_ITEM)int.Parse(objData.info);
			}
		}

		if (_transformRevKeys != null)
		{
			_transformRevKeys[objData.uid] = newItemTransform;

			// 부모
			if (!string.IsNullOrEmpty(objData.parentUid))
			{
				newItemTransform.parent = _transformRevKeys[objData.parentUid];
			}
		}

		return newItem.GetComponent<ItemBase>();
	}
	
	/// <summary>
	/// 기믹(_G)
	/// </summary>
	/// <param name="_data"></param>
	/// <param name="_track"></param>
	/// <param name="_transformRevKeys"></param>
	public static void CreateGimmick (string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys)
	{
		MapObjGimmick objData = MapObjGimmick.Decode(_data);
		
		Transform targetGimmick = GetBaseTransform("_Gimmick", _track);
		GameObject newGimmick = BuilderUtil.CreateBlock(objData.name, targetGimmick, PrefabUtil.GetStagePrefabPath(objData.name), objData.pos, objData.rot);
		Transform newGimmickTransform = newGimmick.transform;

		if (_transformRevKeys != null)
		{
			_transformRevKeys[objData.uid] = newGimmickTransform;

			// 부모
			if (!string.IsNullOrEmpty(objData.parentUid))
			{
				newGimmickTransform.parent = _transformRevKeys[objData.parentUid];
			}
		}
	}

	/// <summary>
	/// 방해꾼(O)
	/// </summary>
	/// <param name="_data"></param>
	/// <param name="_track"></param>
	/// <param name="_transformRevKeys"></param>
	public static void CreateObstacle (string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys)
	{
		// The number of wpParam fields picks the configuration: 6 sets up a WaypointPath, 11 sets
		// up an ObstacleMovingFollow, and any other count adds neither. Both are placed on the
		// Obstacle component's object, found on the root or else on a child. If neither has one,
		// either branch throws.
		MapObjObstacle objData = MapObjObstacle.Decode(_data);
		
		Transform targetObstacle = GetBaseTransform("_Obstacle", _track);
		GameObject newObstacle = BuilderUtil.CreateBlock(objData.name, targetObstacle, PrefabUtil.GetStagePrefabPath(objData.name), objData.pos, objData.rot);
		Transform newObstacleTransform = newObstacle.transform;

		// WaypointPath 생성
		Obstacle _obstacle = newObstacle.GetComponent<Obstacle>();
		if (_obstacle == null)
		{
			_obstacle = newObstacle.GetComponentInChildren<Obstacle>();
		}
		// Field order: [0] relative flag, [1] closed flag, [2] a DOTween PathType name, [3] loop
		// count, [4] a LoopType name, [5] duration. Example:
		// ["1","0","CatmullRom","2","Yoyo","3.5"] gives a relative, open CatmullRom path with 2
		// loops of Yoyo over 3.5.
		if (!objData.wpParam.IsNullOrEmpty() && objData.wpParam.Length == 6)
		{
			WaypointPath _wp = _obstacle.gameObject.GetComponent<WaypointPath>();
			if (_wp == null)
			{
				_wp = _obstacle.gameObject.AddComponent<WaypointPath>();
			}
			_wp.isRelative = (objData.wpParam[0] == "1");
			_wp.isClosed = (objData.wpParam[1] == "1");
			_wp.pathType = (PathType)Enum.Parse(typeof(PathType), objData.wpParam[2]);
			_wp.loopCount = int.Parse(objData.wpParam[3]);
			_wp.loopType = (LoopType)Enum.Parse(typeof(LoopType), objData.wpParam[4]);
			_wp.duration = float.Parse(objData.wpParam[5]);
			_wp.points = objData.wpPoints;
		}
		
		// ObstacleMovingFollow
		if (!objData.wpParam.IsNullOrEmpty() && objData.wpParam.Length == 11)
		{
			// An existing component is reused rather than duplicated, and each field below
			// overwrites the prefab's value. Flags are '1' for true; [1] is an integer and the
			// rest are floats.
			ObstacleMovingFollow _imf = _obstacle.gameObject.GetComponent<ObstacleMovingFollow>();
			if (_imf == null)
			{
				_imf = _obstacle.gameObject.AddComponent<ObstacleMovingFollow>();
			}
			
			_imf.useBerserk = (objData.wpParam[0] == "1");
			_imf.actionFailCount = int.Parse(objData.wpParam[1]);
			_imf.berserkProb = float.Parse(objData.wpParam[2]);
			_imf.berserkTimeScale = float.Parse(objData.wpParam[3]);
			_imf.berserkDuration = float.Parse(objData.wpParam[4]);
			_imf.useLazy = (objData.wpParam[5] == "1");
			_imf.lazyDistance = float.Parse(objData.wpParam[6]);
			_imf.lazyProb = float.Parse(objData.wpParam[7]);
			_imf.lazyTimeScale = float.Parse(objData.wpParam[8]);
			_imf.lazyDuration = float.Parse(objData.wpParam[9]);
			_imf.lazyDelay = float.Parse(objData.wpParam[10]);
		}

		if (_transformRevKeys != null)
		{
			_transformRevKeys[objData.uid] = newObstacleTransform;

			// 부모
			if (!string.IsNullOrEmpty(objData.parentUid))
			{
				newObstacleTransform.parent = _transformRevKeys[objData.parentUid];
			}
		}
	}
	
	/// <summary>
	/// 보스(B)
	/// </summary>
	/// <param name="_data"></param>
	/// <param name="_track"></param>
	/// <param name="_transformRevKeys"></param>
	public static void CreateBoss (string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys)
	{
		// info holds target uids in order. Every one of them must already be registered, and the
		// prefab must carry ObstacleSpawnTargets.
		MapObjObstacleBoss objData = MapObjObstacleBoss.Decode(_data);
		
		Transform targetObstacle = GetBaseTransform("_Obstacle", _track);
		GameObject newObstacle = BuilderUtil.CreateBlock(objData.name, targetObstacle, PrefabUtil.GetStagePrefabPath(objData.name), objData.pos, objData.rot);
		Transform newObstacleTransform = newObstacle.transform;

		List<Transform> targets = new List<Transform>();
		for (int i=0; i < objData.info.Length; i++)
		{
			// The dictionary is indexed here before the null check below, so this method always
			// needs a non-null dictionary.
			targets.Add(_transformRevKeys[objData.info[i]]);
		}
		ObstacleSpawnTargets _ = newObstacle.GetComponent<ObstacleSpawnTargets>();
		_.targets = targets.ToArray();

		if (_transformRevKeys != null)
		{
			_transformRevKeys[objData.uid] = newObstacleTransform;

			// 부모
			if (!string.IsNullOrEmpty(objData.parentUid))
			{
				newObstacleTransform.parent = _transformRevKeys[objData.parentUid];
			}
		}
	}
	
	/// <summary>
	/// NPC 표지판(_S)
	/// </summary>
	/// <param name="_data"></param>
	/// <param name="_track"></param>
	/// <param name="_transformRevKeys"></param>
	public static NpcSignBase CreateNpcSign (string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys)
	{
		// JS and JR subtypes point at other objects by uid, so they return null here and are built
		// later by CreateDelayedNpcSign, once their targets exist.
		MapObjBlockSignNpc objData = MapObjBlockSignNpc.Decode(_data);

		if (objData.info[0] == "JS" ||
			objData.info[0] == "JR")
		{
			return null;
		}

		Transform targetNpcSign = GetBaseTransform("_NpcSign", _track);
		GameObject newNpcSign = BuilderUtil.CreateBlock(objData.name, targetNpcSign, PrefabUtil.GetStagePrefabPath(objData.name), objData.pos, objData.rot);
		Transform newNpcSignTransform = newNpcSign.transform;

		// TC reads four direction flags from info[1..4]. Example: ["TC","1","0","0","1"] enables
		// xPlus and zMinus.
		if (objData.info[0] == "TC")	// TC
		{
			NpcSignTurnCross _ = newNpcSignTransform.GetComponent<NpcSignTurnCross>();
			_.xPlus = objData.info[1] == "1";
			_.xMinus = objData.info[2] == "1";
			_.zPlus = objData.info[3] == "1";
			_.zMinus = objData.info[4] == "1";
		}
		else if (objData.info[0] == "P")	// P
		{
			// P reads [1] the wait time, [2] the random-position flag, [3] the radius, [4] the
			// random flag and [5] randomP.
			NpcSignPause _ = newNpcSignTransform.GetComponent<NpcSignPause>();
			_.waitTime = float.Parse(objData.info[1]);
			_.useRandomPosition = objData.info[2] == "1" ? true : false;
			_.radius = float.Parse(objData.info[3]);
			_.useRandom = objData.info[4] == "1" ? true : false;
			_.randomP = float.Parse(objData.info[5]);
		}

		if (_transformRevKeys != null)
		{
			_transformRevKeys[objData.uid] = newNpcSignTransform;

			// 부모
			if (!string.IsNullOrEmpty(objData.parentUid))
			{
				newNpcSignTransform.parent = _transformRevKeys[objData.parentUid];
			}
		}

		return newNpcSign.GetComponent<NpcSignBase>();
	}

	/// <summary>
	/// Returns false when the subtype must be deferred to CreateDelayedSign. Returns true when the
	/// record is handled, whether a sign was created or deliberately left out. _signStartTransform
	/// is set only for subtype "S".
	/// </summary>
	public static bool CreateSign (string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys, out Transform _signStartTransform)
	{
		_signStartTransform = null;
		MapObjBlockSignActor objData = MapObjBlockSignActor.Decode(_data);

		// 서브타입이 지연 로딩되는 녀석인 경우 스킵
		if (objData.info[0] == "JS" ||
			objData.info[0] == "AS" ||
			objData.info[0] == "SS" ||
			objData.info[0] == "ST")
		{
			return false;
		}

		// Tutorial signs are dropped, still returning true, when useTutorialSign is off, or when
		// passTutorialSignOnCleared is on and the stage is already cleared. Example: with
		// finalClearedStageId 5, stage 3 is skipped and stage 6 shows the sign.
		bool _isTutorial = (objData.info[0] == "GT" || // 터치조작
							objData.info[0] == "AT" || // 동작행동(대시)
							objData.info[0] == "MT" || // 대각선 멘트
							objData.info[0] == "BA");   // 블럭행동(상하, 좌우)

		// [튜토리얼] 허용되지 않는 타입이지만 튜토리얼인 경우
		if (_isTutorial && !Game.gameRule.useTutorialSign) return true;

		// [튜토리얼] 클리어 여부에 따라서 튜토리얼 표시 결정
		if (_isTutorial && Game.gameRule.passTutorialSignOnCleared && G.stageId <= G.ME.finalClearedStageId)
		{
			return true;
		}

		Transform targetSign = GetBaseTransform("_Sign", _track);
		GameObject newSign = BuilderUtil.CreateBlock(objData.name, targetSign, PrefabUtil.GetStagePrefabPath(objData.name), objData.pos, objData.rot);
		Transform newSignTransform = newSign.transform;

		if (objData.info[0] == "S")	// S
		{
			_signStartTransform = newSignTransform;
		}
		else if (objData.info[0] == "GT")	// Guide Tutorial (터치 조작)
		{
			// Tutorial signs are moved under "_Tutorial". A later parentUid reparent overrides
			// this, because the last assignment wins.
			newSignTransform.parent = GetBaseTransform("_Tutorial", _track);

			var _ = newSignTransform.GetComponent<SignTutorial>();
			_.tutorialIdx = int.Parse(objData.info[1]);
		}
		else if (objData.info[0] == "AT")	// Action Tutorial (동작 조작)
		{
			newSignTransform.parent = GetBaseTransform("_Tutorial", _track);

			var _ = newSignTransform.GetComponent<SignTutorial2>();
			_.Init(objData.info);
		}
		else if (objData.info[0] == "MT")	// Message Tutorial (멘트)
		{
			newSignTransform.parent = GetBaseTransform("_Tutorial", _track);

			var _ = newSignTransform.GetComponent<SignTutorialMessage>();
			_.Init(objData.info);
		}
		else if (objData.info[0] == "BA")	// Block Action Tutorial (블럭 조작)
		{
			newSignTransform.parent = GetBaseTransform("_Tutorial", _track);

			var _ = newSignTransform.GetComponent<SignBlockAction>();
			_.Init(objData.info);
		}

		if (_transformRevKeys != null)
		{
			_transformRevKeys[objData.uid] = newSignTransform;

			// 부모
			if (!string.IsNullOrEmpty(objData.parentUid))
			{
				newSignTransform.parent = _transformRevKeys[objData.parentUid];
			}
		}

		return true;
	}

	/// <summary>
	/// Runs after all referenced end points are registered. JS takes one uid from info[1]. JR takes
	/// every uid from info[1] onward. A missing uid throws.
	/// </summary>
	public static void CreateDelayedNpcSign (string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys)
	{
		MapObjBlockSignNpc objData = MapObjBlockSignNpc.Decode(_data);
		
		Transform targetNpcSign = GetBaseTransform("_NpcSign", _track);
		GameObject newNpcSign = BuilderUtil.CreateBlock(objData.name, targetNpcSign, PrefabUtil.GetStagePrefabPath(objData.name), objData.pos, objData.rot);
		Transform newNpcSignTransform = newNpcSign.transform;

		if (objData.info[0] == "JS")	// JS
		{
			NpcSignJumpTrans _ = newNpcSignTransform.GetComponent<NpcSignJumpTrans>();
			_.jumpTo = _transformRevKeys[objData.info[1]].GetComponent<NpcSignJumpTransEnd>();
		}
		else if (objData.info[0] == "JR")	// JR
		{
			NpcSignJumpTransRand _ = newNpcSignTransform.GetComponent<NpcSignJumpTransRand>();
			
			List<NpcSignJumpTransEnd> list = new List<NpcSignJumpTransEnd>();
			for(int i=1; i < objData.info.Length; i++)
			{
				list.Add(_transformRevKeys[objData.info[i]].GetComponent<NpcSignJumpTransEnd>());
			}

			_.jumpTo = list.ToArray();
		}

		if (_transformRevKeys != null)
		{
			_transformRevKeys[objData.uid] = newNpcSignTransform;

			// 부모
			if (!string.IsNullOrEmpty(objData.parentUid))
			{
				newNpcSignTransform.parent = _transformRevKeys[objData.parentUid];
			}
		}
	}

	/// <summary>
	/// Builds the sign subtypes that CreateSign deferred. JS and AS resolve an exit uid from
	/// info[1], and AS leaves exit unset when that field is empty.
	/// </summary>
	public static void CreateDelayedSign (string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys)
	{
		MapObjBlockSignActor objData = MapObjBlockSignActor.Decode(_data);
		
		Transform targetSign = GetBaseTransform("_Sign", _track);
		GameObject newSign = BuilderUtil.CreateBlock(objData.name, targetSign, PrefabUtil.GetStagePrefabPath(objData.name), objData.pos, objData.rot);
		Transform newSignTransform = newSign.transform;

		if (objData.info[0] == "JS")	// JS
		{
			SignTeleport _ = newSignTransform.GetComponent<SignTeleport>();
			_.exit = _transformRevKeys[objData.info[1]];
		}
		else if (objData.info[0] == "AS")		// AS
		{
			SignAttack2 _ = newSignTransform.GetComponent<SignAttack2>();
			if (!string.IsNullOrEmpty(objData.info[1]))
			{
				_.exit = _transformRevKeys[objData.info[1]];
			}
		}
		else if (objData.info[0] == "SS")	// SS
		{
			// SS layout: [1] a TYPE_TRIGGER name, [2] the duration, and [3] onward the target
			// uids. targetList must be assigned before InitTriggerTargets is called.
			SignTriggerStart _ = newSignTransform.GetComponent<SignTriggerStart>();
			_.triggerType = (TYPE_TRIGGER)Enum.Parse(typeof(TYPE_TRIGGER), objData.info[1]);
			_.duration = float.Parse(objData.info[2]);

			List<GameObject> _targetList = new List<GameObject>();
			for (int j=3; j < objData.info.Length; j++)
			{
				_targetList.Add(_transformRevKeys[objData.info[j]].gameObject);
			}
			
			_.targetList = _targetList.ToArray();
			_.InitTriggerTargets();
		}
		else if (objData.info[0] == "ST")	// ST
		{
			SignTriggerToggle _ = newSignTransform.GetComponent<SignTriggerToggle>();
			_.isOn = objData.info[1] == "1";

			// ST reads its flag from [1] and its targets from [3] onward, so info[2] is not read
			// for this subtype.
			List<GameObject> _targetList = new List<GameObject>();
			for (int j = 3; j < objData.info.Length; j++)
			{
				_targetList.Add(_transformRevKeys[objData.info[j]].gameObject);
			}

			_.targetList = _targetList.ToArray();
			_.InitTriggerTargets();
		}
		
		if (_transformRevKeys != null)
		{
			_transformRevKeys[objData.uid] = newSignTransform;

			// 부모
			if (!string.IsNullOrEmpty(objData.parentUid))
			{
				newSignTransform.parent = _transformRevKeys[objData.parentUid];
			}
		}
	}

	/// <summary>
	/// 섀도우(S)
	/// </summary>
	/// <param name="_data"></param>
	/// <param name="_track"></param>
	/// <param name="_transformRevKeys"></param>
	public static void CreateShadow (string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys)
	{
		// A shadow whose parent uid is given but not registered, such as an item skipped by a pass
		// rule, is not created. The Has call runs before the null check, so a dictionary is
		// required whenever parentUid is set.
		MapObjShadow objData = MapObjShadow.Decode(_data);
		
		if (!string.IsNullOrEmpty(objData.parentUid) && !_transformRevKeys.Has(objData.parentUid))
		{
			return;
		}
		
		// Shadows share the "_Item" group with the items.
		Transform targetDeco = GetBaseTransform("_Item", _track);
		GameObject newDeco = BuilderUtil.CreateBlock(objData.name, targetDeco, PrefabUtil.GetStagePrefabPath(objData.name), objData.pos, objData.rot);
		Transform newDecoTransform = newDeco.transform;
		
		if (_transformRevKeys != null)
		{
			_transformRevKeys[objData.uid] = newDecoTransform;

			// 부모
			if (!string.IsNullOrEmpty(objData.parentUid))
			{
				newDecoTransform.parent = _transformRevKeys[objData.parentUid];
			}
		}
	}
	
	/// <summary>
	/// 맵로케이션(W)
	/// </summary>
	/// <param name="_data"></param>
	/// <param name="_track"></param>
	/// <param name="_transformRevKeys"></param>
	public static void CreateMapLoc (string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys)
	{
		// info layout: [0] a reward flag, [1] the stage number, and an optional [2] path order.
		// Example: ["1","12"] gives a reward block for stage 12 and leaves pathOrder at its
		// default.
		MapObjLobbyLocation objData = MapObjLobbyLocation.Decode(_data);
		
		Transform targetSign = GetBaseTransform("_Sign", _track);
		GameObject newSign = BuilderUtil.CreateBlock(objData.name, targetSign, PrefabUtil.GetStagePrefabPath(objData.name), objData.pos, objData.rot);
		Transform newSignTransform = newSign.transform;

		var _ = newSignTransform.GetComponent<ItemStageMapBlock>();
		_.reward = objData.info[0] == "1";
		_.stageNum = int.Parse(objData.info[1]);
		if (2 < objData.info.Length)
		{
			_.pathOrder = int.Parse(objData.info[2]);
		}

		if (_transformRevKeys != null)
		{
			_transformRevKeys[objData.uid] = newSignTransform;

			// 부모
			if (!string.IsNullOrEmpty(objData.parentUid))
			{
				newSignTransform.parent = _transformRevKeys[objData.parentUid];
			}
		}
	}

	/// <summary>
	/// No prefab is used. Every container record gets the same "_EC" child, which is moved to each
	/// record's pose in turn, so the last one wins, and every container uid maps to that one
	/// transform.
	/// </summary>
	public static Transform CreateContainer (string _data, Transform _track, Dictionary<string, Transform> _transformRevKeys)
	{
		MapObjLobbyContainer objData = MapObjLobbyContainer.Decode(_data);

		Transform newContainer = GetBaseTransform("_EC", _track);

		newContainer.position = objData.pos;
		newContainer.rotation = Quaternion.Euler(objData.rot.x, objData.rot.y, objData.rot.z);

		if (_transformRevKeys != null)
		{
			_transformRevKeys[objData.uid] = newContainer;
		}

		return newContainer;
	}

	/// <summary>
	/// Takes the section returned by GetRoadPath. Each '@' entry is "position|rotationIndex", and
	/// the index selects from Constants.ROTATIONS. Triggers are named from 1 but initialized with a
	/// zero-based index: the third entry becomes "_RP_003" with index 2.
	/// </summary>
	public static List<SignRoadPathTrigger> CreateRoadPath (string _roadPath, Transform _track, GameModeBase _ctlGame)
	{
		var triggerList = new List<SignRoadPathTrigger>();

		SignRoadPathTrigger _trigger = null;

		string[] _roadPaths = _roadPath.Split(new char[] { '@' });
		for (int i = 0; i < _roadPaths.Length; i++)
		{
			string[] _info = _roadPaths[i].Trim().Split(new char[] { '|' });

			Vector3 _pos = _info[0].ToVector3();
			Quaternion _rot = Constants.ROTATIONS[int.Parse(_info[1])];

			GameObject _newTrigger = GameObject.Instantiate(ResourceAssetService.Load<GameObject>(PrefabUtil.GetStagePrefabPath("P_Sign_98_RoadPathTrigger")), _pos, _rot);
			_newTrigger.name = string.Format("_RP_{0:000}", i + 1);
			// Parenting after Instantiate keeps the world position and rotation given to
			// Instantiate.
			_newTrigger.transform.parent = _track;

			_trigger = _newTrigger.GetComponent<SignRoadPathTrigger>();
			_trigger.Init(_ctlGame, i);

			triggerList.Add(_trigger);
		}

		return triggerList;
	}

	/// <summary>
	/// 베이스 트랜스폼 리턴
	/// </summary>
	/// <param name="_name"></param>
	public static Transform GetBaseTransform (string _name)
	{
		// GameObject.Find matches only active objects, and a name containing '/' is treated as a
		// hierarchy path. If nothing is found, a new scene-root object takes the last path
		// segment; "A/B" creates a root "B" without creating "A".
		var baseTransform = GameObject.Find(_name);

		if (baseTransform == null)
		{
			if (_name.IndexOf("/") == -1)
			{
				baseTransform = new GameObject(_name);
			}
			else
			{
				string[] _names = _name.Split("/".ToCharArray());
				baseTransform = new GameObject(_names[_names.Length - 1]);
			}
		}

		return baseTransform.transform;
	}
	
	/// <summary>
	/// 베이스 트랜스폼 리턴
	/// </summary>
	/// <param name="_name"></param>
	public static Transform GetBaseTransform (string _name, Transform _parent)
	{
		// Transform.Find also finds inactive direct children but reads '/' as a path separator.
		// The loop below compares literal names on active descendants whose parent is _parent,
		// before a new child is created as a last resort.
		Transform _transform = _parent.Find(_name);

		if (_transform != null)
		{
			return _transform;
		}
		
		Transform[] _transforms = _parent.GetComponentsInChildren<Transform>();
		foreach (Transform childTrans in _transforms)
		{
			if (childTrans.parent == _parent && childTrans.gameObject.name == _name)
			{
				return childTrans;
			}
		}

		var baseGameObject = new GameObject(_name);
		Transform baseTransform = baseGameObject.transform;
		baseTransform.parent = _parent;

		return baseTransform;
	}

	public static Transform RenameTransform (string _name, string _newName)
	{
		// Uses GameObject.Find, so an inactive object or a missing name returns null and nothing
		// is renamed.
		GameObject _gameObject = GameObject.Find(_name);
		if (_gameObject == null)
		{
			return null;
		}
		
		Transform _transform = _gameObject.transform;
		_transform.name = _newName;

		return _transform;
	}

	/// <summary>
	/// 오브젝트 생성
	/// </summary>
	/// <param name="_name"></param>
	/// <param name="_base"></param>
	/// <param name="_pos"></param>
	/// <param name="_rot"></param>
	public static GameObject CreateBlock (string _name, Transform _base, Vector3 _pos, Vector3 _rot)
	{
		// Creates an empty object with no prefab. Position and rotation are set in world space
		// before parenting, and parenting keeps them.
		var block = new GameObject();
		
		if (!string.IsNullOrEmpty(_name))
		{
			block.name = _name;
		}

		block.transform.position = _pos;
		block.transform.rotation = Quaternion.Euler(_rot.x, _rot.y, _rot.z);
		block.transform.parent = _base;
		
		return block;
	}
	
	/// <summary>
	/// 오브젝트 생성
	/// </summary>
	/// <param name="_name"></param>
	/// <param name="_base"></param>
	/// <param name="_res"></param>
	/// <param name="_pos"></param>
	/// <param name="_rot"></param>
	public static GameObject CreateBlock (string _name, Transform _base, string _res, Vector3 _pos, Vector3 _rot)
	{
		// The bundle name is looked up from the resource path, and the asset is loaded from that
		// bundle before being instantiated at the world pose.
		string bundleName = AssetBundleSettings.instance.GetBundleName(_res);

		var block = (GameObject)GameObject.Instantiate(ResourceAssetService.Load<GameObject>(_res, bundleName), _pos, Quaternion.Euler(_rot.x, _rot.y, _rot.z));

		if (!string.IsNullOrEmpty(_name))
		{
			block.name = _name;
		}

		block.transform.parent = _base;

		return block;
	}

	public static List<string> GetLobbyMapBundles (string[] mapDataList)
	{
		List<string> bundles = new List<string>();

		// Starts at index 1, so the first record, the track header read by CreateTrack, is never
		// checked. Bundle names are kept distinct and in first-seen order.
		for (int i = 1; i < mapDataList.Length; i++)
		{
			// 로비 블럭 검사
			if (IsLobbyBlock(mapDataList[i]))
			{
				string prefabName = DecodePrefabNameFromData(mapDataList[i]);
				string bundleName = AssetBundleSettings.instance.GetBundleName(prefabName);
				
				if (!string.IsNullOrEmpty(bundleName) && bundles.IndexOf(bundleName) == -1)
				{
					bundles.Add(bundleName);
				}
			}
		}

		return bundles;
	}

	public static List<string> GetStageMapBundles (string[] mapDataList)
	{
		List<string> bundles = new List<string>();
		
		string prefabName;
		string bundleName;

		// 뒷 배경(_B)
		bundleName = AssetBundleSettings.instance.GetBundleName(PrefabUtil.GetGameBg(mapDataList[0].Split(new char[] { '|' })[5]));
		if (!string.IsNullOrEmpty(bundleName) && bundles.IndexOf(bundleName) == -1)
		{
			bundles.Add(bundleName);
		}
		
		// 원경 배경(_B)
		bundleName = AssetBundleSettings.instance.GetBundleName(PrefabUtil.GetGameBg(mapDataList[1].Split(new char[] { '|' })[1]));
		if (!string.IsNullOrEmpty(bundleName) && bundles.IndexOf(bundleName) == -1)
		{
			bundles.Add(bundleName);
		}

		// Colliders and holders are skipped because they create no prefab. Every other record
		// contributes its bundle, including types that game rules may later decide not to build.
		for (int i=2; i < mapDataList.Length; i++)
		{
			// 충돌체(_H)
			if (IsCollider(mapDataList[i]))
			{
				continue;
			}

			// 무빙 홀더(_M)
			if (IsMovingHolder(mapDataList[i]))
			{
				continue;
			}

			prefabName = DecodePrefabNameFromData(mapDataList[i]);
			bundleName = AssetBundleSettings.instance.GetBundleName(prefabName);

			if (!string.IsNullOrEmpty(bundleName) && bundles.IndexOf(bundleName) == -1)
			{
				bundles.Add(bundleName);
			}
		}
		
		return bundles;
	}

	/// <summary>
	/// 로비 블럭인지 확인
	/// </summary>
	/// <param name="data"></param>
	public static bool IsLobbyBlock (string data)
	{
		// The lobby types are road, slope, ground, moving, decoration and map location.
		if (IsRoad(data))
		{
			return true;
		}
		else if (IsSlope(data))
		{
			return true;
		}
		else if (IsMap(data))
		{
			return true;
		}
		else if (IsMoving(data))
		{
			return true;
		}
		else if (IsDeco(data))
		{
			return true;
		}
		else if (IsMapLoc(data))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 충돌체(_H)인지 확인
	/// </summary>
	/// <param name="data"></param>
	public static bool IsCollider (string data)
	{
		// Record types are told apart only by prefix match against the Constants.STAGE_OBJ entry.
		// The Is* helpers below all follow this pattern.
		return (data.StartsWith(Constants.STAGE_OBJ["COLLIDER"]));
	}

	/// <summary>
	/// 무빙 홀더(_M)인지 확인
	/// </summary>
	/// <param name="data"></param>
	public static bool IsMovingHolder (string data)
	{
		return (data.StartsWith(Constants.STAGE_OBJ["MOVING_HOLDER"]));
	}

	/// <summary>
	/// 도로(R)인지 확인
	/// </summary>
	/// <param name="data"></param>
	public static bool IsRoad (string data)
	{
		return (data.StartsWith(Constants.STAGE_OBJ["ROAD"]));
	}
	
	/// <summary>
	/// 슬로프(T)인지 확인
	/// </summary>
	/// <param name="data"></param>
	public static bool IsSlope (string data)
	{
		return (data.StartsWith(Constants.STAGE_OBJ["SLOPE"]));
	}
	
	/// <summary>
	/// 그라운드(M)인지 확인
	/// </summary>
	/// <param name="data"></param>
	public static bool IsMap (string data)
	{
		return (data.StartsWith(Constants.STAGE_OBJ["MAP"]));
	}

	/// <summary>
	/// 무빙(_M)인지 확인
	/// </summary>
	/// <param name="data"></param>
	public static bool IsMoving (string data)
	{
		return (data.StartsWith(Constants.STAGE_OBJ["MOVING"]));
	}

	/// <summary>
	/// 데코(_D)인지 확인
	/// </summary>
	/// <param name="data"></param>
	public static bool IsDeco (string data)
	{
		return (data.StartsWith(Constants.STAGE_OBJ["DECO"]));
	}
	
	/// <summary>
	/// 코인(_I)인지 확인
	/// </summary>
	/// <param name="data"></param>
	public static bool IsCoin (string data)
	{
		return (data.StartsWith(Constants.STAGE_OBJ["COIN"]));
	}
	
	/// <summary>
	/// 점수(_I)인지 확인
	/// </summary>
	/// <param name="data"></param>
	public static bool IsScore (string data)
	{
		return (data.StartsWith(Constants.STAGE_OBJ["SCORE"]));
	}

	/// <summary>
	/// 별(_I)인지 확인
	/// </summary>
	/// <param name="data"></param>
	public static bool IsBattery (string data)
	{
		return (data.StartsWith(Constants.STAGE_OBJ["BATTERY"]));
	}
	
	/// <summary>
	/// 필드 아이템(_I)인지 확인
	/// </summary>
	/// <param name="data"></param>
	public static bool IsFieldItem (string data)
	{
		return (data.StartsWith(Constants.STAGE_OBJ["FIELD_ITEM"]));
	}

	/// <summary>
	/// 기믹(_G)인지 확인
	/// </summary>
	/// <param name="data"></param>
	public static bool IsGimmick (string data)
	{
		return (data.StartsWith(Constants.STAGE_OBJ["GIMMICK"]));
	}

	/// <summary>
	/// 방해꾼(O)인지 확인
	/// </summary>
	/// <param name="data"></param>
	public static bool IsObstacle (string data)
	{
		return (data.StartsWith(Constants.STAGE_OBJ["OBSTACLE"]));
	}
	
	/// <summary>
	/// 보스(B)인지 확인
	/// </summary>
	/// <param name="data"></param>
	public static bool IsBoss (string data)
	{
		return (data.StartsWith(Constants.STAGE_OBJ["BOSS"]));
	}
	
	/// <summary>
	/// NPC 표지판(_S)인지 확인
	/// </summary>
	/// <param name="data"></param>
	public static bool IsNpcSign (string data)
	{
		// NPC signs are identified by the "OBSTACLE_SIGN" entry, not by a key with "NPC" in its
		// name.
		return (data.StartsWith(Constants.STAGE_OBJ["OBSTACLE_SIGN"]));
	}
	
	/// <summary>
	/// 표지판(_S)인지 확인
	/// </summary>
	/// <param name="data"></param>
	public static bool IsSign (string data)
	{
		return (data.StartsWith(Constants.STAGE_OBJ["SIGN"]));
	}
	
	/// <summary>
	/// 섀도우(S)인지 확인
	/// </summary>
	/// <param name="data"></param>
	public static bool IsShadow (string data)
	{
		return (data.StartsWith(Constants.STAGE_OBJ["DYNAMIC_SHADOW"]));
	}
	
	/// <summary>
	/// 맵로케이션(W)인지 확인
	/// </summary>
	/// <param name="data"></param>
	public static bool IsMapLoc (string data)
	{
		return (data.StartsWith(Constants.STAGE_OBJ["MAP_LOC"]));
	}
	
	/// <summary>
	/// 컨테이너(V)인지 확인
	/// </summary>
	/// <param name="data"></param>
	public static bool IsContainer (string data)
	{
		// Containers are built by CreateContainer, and this check is the only test that identifies
		// them.
		return (data.StartsWith(Constants.STAGE_OBJ["CONTAINER"]));
	}
}
