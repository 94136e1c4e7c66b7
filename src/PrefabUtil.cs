/*
 * Builds resource paths and sprite names from ids, enum values and prefab names, and spawns effect
 * and sound prefabs. Every CreateGfx overload funnels into the four-argument one.
 * Quality-dependent names pass through SetQuality, which swaps a _Q1_ or _Q2_ tag based on the
 * stored game quality setting. GetStagePrefabPath maps a bare prefab name to a folder path by
 * regex or prefix and remembers each answer in prefabNameCache. IsGroundPrefab and
 * GetStagePrefabPath both write the shared matched field.
 */
using System.Text.RegularExpressions;

using UnityEngine;

public class PrefabUtil
{
	/// <summary>
	/// Holds the match set from the most recent regex test; each use overwrites it before reading
	/// Count.
	/// </summary>
	private static MatchCollection matched;

	/// <summary>
	/// The shorter overloads fill in no parent, Vector3.zero and Quaternion.identity as needed.
	/// </summary>
	public static AutoRecycleAfterSecond CreateGfx(GameObject _gfx)
	{
		return CreateGfx(_gfx, null, Vector3.zero, Quaternion.identity);
	}

	public static AutoRecycleAfterSecond CreateGfx(GameObject _gfx, Vector3 _pos)
	{
		return CreateGfx(_gfx, null, _pos, Quaternion.identity);
	}

	public static AutoRecycleAfterSecond CreateGfx(GameObject _gfx, Vector3 _pos, Quaternion _rot)
	{
		return CreateGfx(_gfx, null, _pos, _rot);
	}

	public static AutoRecycleAfterSecond CreateGfx(GameObject _gfx, Transform _parent)
	{
		return CreateGfx(_gfx, _parent, Vector3.zero, Quaternion.identity);
	}

	public static AutoRecycleAfterSecond CreateGfx(GameObject _gfx, Transform _parent, Vector3 _pos)
	{
		return CreateGfx(_gfx, _parent, _pos, Quaternion.identity);
	}

	public static AutoRecycleAfterSecond CreateGfx(GameObject _gfx, Transform _parent, Vector3 _pos, Quaternion _rot)
	{
		// A null parent, which under Unity's == also covers a destroyed one, selects the
		// parentless Spawn overload.
		GameObject gameObject = (!(null == _parent)) ? _gfx.Spawn(_parent, _pos, _rot) : _gfx.Spawn(_pos, _rot);
		// Returns null when the spawned object has no AutoRecycleAfterSecond component.
		return gameObject.GetComponent<AutoRecycleAfterSecond>();
	}

	public static AudioSource CreateSfx(GameObject _sfxPrefab)
	{
		if (null == _sfxPrefab)
		{
			return null;
		}
		// Spawned under the SoundManager instance's transform. When the prefab lacks an
		// AudioSource the error is logged and null is returned, while the spawned object remains.
		AudioSource component = _sfxPrefab.Spawn(SoundManager.instance.transform).GetComponent<AudioSource>();
		if (null == component)
		{
			Debug.LogError(string.Format("There is no [AudioSource] in {0}", _sfxPrefab));
		}
		return component;
	}

	public static string SetQuality(string _name)
	{
		// At very-low quality _Q1_ becomes _Q2_, e.g. PWS_Q1_Rain turns into PWS_Q2_Rain; at any
		// other setting _Q2_ becomes _Q1_. Every occurrence is replaced, and a name without the
		// searched tag comes back unchanged.
		string text = (UserStorage.QUALITY_VERY_LOW == UserStorage.Setting.gameQuality) ? "_Q1_" : "_Q2_";
		string text2 = (UserStorage.QUALITY_VERY_LOW == UserStorage.Setting.gameQuality) ? "_Q2_" : "_Q1_";
		if (_name.IndexOf(text) == -1)
		{
			return _name;
		}
		return _name.Replace(text, text2);
	}

	public static bool IsGroundPrefab(string _name)
	{
		// True when the ground regex finds at least one match anywhere in the name.
		PrefabUtil.matched = Constants.REGEX_GROUND_PREFAB.Matches(_name);
		return PrefabUtil.matched.Count > 0;
	}

	public static string GetCarImg(int _id)
	{
		// The 0000 format pads to four digits, so 7 gives car0007 and 12345 gives car12345; the
		// other image helpers below follow the same pattern.
		return string.Format("car{0:0000}", _id);
	}

	public static string GetPetImg(int _id)
	{
		return string.Format("pet{0:0000}", _id);
	}

	public static string GetCollectionCarImg(int _group)
	{
		// Collection tabs are keyed by group rather than by item id.
		return string.Format("tab_car{0:0000}", _group);
	}

	public static string GetCollectionPetImg(int _group)
	{
		return string.Format("tab_pet{0:0000}", _group);
	}

	public static string GetCarDefaultProfileImg(int _id)
	{
		return string.Format("prof_car{0:0000}", _id);
	}

	public static string GetAdventureWorldImg(int _id)
	{
		// No padding here, so id 3 gives tag_chapter_3.
		return string.Format("tag_chapter_{0}", _id);
	}

	public static string GetCrazyWorldImg(int _id)
	{
		return string.Format("tag_crazy_{0}", _id);
	}

	public static string GetAdventureWorldIcon(int _id)
	{
		return string.Format("PL_Adventure_Icon_{0}", _id);
	}

	public static string GetCrazyWorldIcon(int _id)
	{
		return string.Format("PL_Crazy_Icon_{0}", _id);
	}

	public static string GetCarModel(int _id, TYPE_CP_MODEL _type)
	{
		// Model names pad the id to three digits, e.g. id 12 with lobby gives PU_UL_Car012; a type
		// outside the four cases yields an empty string.
		switch (_type)
		{
		case TYPE_CP_MODEL.lobby:
			return string.Format("PU_UL_Car{0:000}", _id);
		case TYPE_CP_MODEL.panel:
			return string.Format("PU_UP_Car{0:000}", _id);
		case TYPE_CP_MODEL.actor:
			return string.Format("PU_GA_Car{0:000}", _id);
		case TYPE_CP_MODEL.ghost:
			return string.Format("PU_GG_Car{0:000}", _id);
		default:
			return string.Empty;
		}
	}

	public static string GetPetModel(int _id, TYPE_CP_MODEL _type)
	{
		switch (_type)
		{
		case TYPE_CP_MODEL.lobby:
			return string.Format("PU_UL_Pet{0:000}", _id);
		case TYPE_CP_MODEL.panel:
			return string.Format("PU_UP_Pet{0:000}", _id);
		case TYPE_CP_MODEL.actor:
			return string.Format("PU_GA_Pet{0:000}", _id);
		case TYPE_CP_MODEL.ghost:
			return string.Format("PU_GG_Pet{0:000}", _id);
		default:
			return string.Empty;
		}
	}

	public static string GetScoreLevelIcon(int _level)
	{
		return string.Format("Images/ImgFruit/Fruit_{0:000}", _level);
	}

	public static string GetMissionIcon(int _icon)
	{
		return string.Format("Images/ImgMissionIcon/mission_{0:0000}", _icon);
	}

	public static string GetStartCounter(bool _isStart)
	{
		// Picks CounterStart when _isStart is true and CounterResume otherwise.
		return "Game/" + ((!_isStart) ? "CounterResume" : "CounterStart");
	}

	public static string GetDoor(int _type)
	{
		return string.Format("GameKit/Cubidoors/P_Cubidoor{0:000}", _type);
	}

	public static string GetTutorialArrow(TYPE_TUTORIAL_ARROW _type)
	{
		// A type without a case leaves the empty string as the result.
		string result = string.Empty;
		switch (_type)
		{
		case TYPE_TUTORIAL_ARROW.turnCCW:
			result = "GameKit/Tutorial/P_TArrow_TurnCCW";
			break;
		case TYPE_TUTORIAL_ARROW.turnCW:
			result = "GameKit/Tutorial/P_TArrow_TurnCW";
			break;
		case TYPE_TUTORIAL_ARROW.jump1:
			result = "GameKit/Tutorial/P_TArrow_Jump1";
			break;
		case TYPE_TUTORIAL_ARROW.jump2:
			result = "GameKit/Tutorial/P_TArrow_Jump2";
			break;
		case TYPE_TUTORIAL_ARROW.jump3:
			result = "GameKit/Tutorial/P_TArrow_Jump3";
			break;
		case TYPE_TUTORIAL_ARROW.attack:
			result = "GameKit/Tutorial/P_TArrow_Attack";
			break;
		case TYPE_TUTORIAL_ARROW.teleport:
			result = "GameKit/Tutorial/P_TArrow_Teleport";
			break;
		case TYPE_TUTORIAL_ARROW.pause:
			result = "GameKit/Tutorial/P_TArrow_Pause";
			break;
		case TYPE_TUTORIAL_ARROW.fever:
			result = "GameKit/Tutorial/P_TArrow_Fever";
			break;
		case TYPE_TUTORIAL_ARROW.crash:
			result = "GameKit/Tutorial/P_TArrow_Crash";
			break;
		case TYPE_TUTORIAL_ARROW.press:
			result = "GameKit/Tutorial/P_TArrow_Press";
			break;
		}
		return result;
	}

	public static string GetCarVfx(TYPE_CAR_VFX _type)
	{
		switch (_type)
		{
		case TYPE_CAR_VFX.smoke:
			return "GameKit/Effect/P_VFX_Car_Smoke";
		case TYPE_CAR_VFX.momentaryShield:
			return "GameKit/Effect/P_VFX_Car_MomentaryShield";
		case TYPE_CAR_VFX.stun:
			return "GameKit/Effect/P_VFX_Car_Stun";
		default:
			return string.Empty;
		}
	}

	public static string GetBullet(int _id)
	{
		// Two-digit padding, so id 5 gives P_Bullet05.
		return string.Format("GameKit/Bullets/P_Bullet{0:00}", _id);
	}

	public static string GetMissile(int _id)
	{
		return string.Format("GameKit/Bullets/P_Missile{0:00}", _id);
	}

	public static string GetFieldItem(TYPE_ITEM _type)
	{
		// Types without a case return an empty string.
		string result = string.Empty;
		switch (_type)
		{
		case TYPE_ITEM.fever:
			result = "GameKit/Items/PI_ItemFever";
			break;
		case TYPE_ITEM.shield:
			result = "GameKit/Items/PI_ItemShield";
			break;
		case TYPE_ITEM.score2x:
			result = "GameKit/Items/PI_ItemScore2X";
			break;
		case TYPE_ITEM.magnet:
			result = "GameKit/Items/PI_ItemMagnet";
			break;
		case TYPE_ITEM.giant:
			result = "GameKit/Items/PI_ItemGiant";
			break;
		case TYPE_ITEM.randomBooster:
			result = "GameKit/Items/PI_ItemBoosterBox";
			break;
		case TYPE_ITEM.randomEnergy:
			result = "GameKit/Items/PI_ItemRandomBox";
			break;
		case TYPE_ITEM.score:
			result = "GameKit/Items/PI_Score";
			break;
		case TYPE_ITEM.scoreBig:
			// NGUITools.RandomRange includes both ends, so this yields Big01 or Big02 and can
			// differ between calls for the same type.
			result = string.Format("GameKit/Items/PI_Score_Big{0:00}", NGUITools.RandomRange(1, 2));
			break;
		case TYPE_ITEM.battery:
			result = "GameKit/Items/PI_Battery";
			break;
		case TYPE_ITEM.batteryBig:
			result = "GameKit/Items/PI_Battery_Big";
			break;
		case TYPE_ITEM.coin:
			result = "GameKit/Items/PI_Coin";
			break;
		case TYPE_ITEM.coinBig:
			result = "GameKit/Items/PI_Coin_Big";
			break;
		}
		return result;
	}

	public static string GetScoreItem(int _idx)
	{
		// Index 0 maps to PIFS_Default and any other index to a three-digit fruit name, e.g. 4
		// gives P_Fruit004.
		return "GameKit/ItemsScoreModels/" + ((_idx != 0) ? string.Format("P_Fruit{0:000}", _idx) : "PIFS_Default");
	}

	public static string GetItemShadow(int _idx)
	{
		// The index is appended unpadded, e.g. 2 gives PF_Shadow06_50_2.
		return string.Format("GameKit/Shadows/PF_Shadow06_50_{0}", _idx);
	}

	public static string GetItemShadowBig(int _idx)
	{
		return "GameKit/Shadows/PF_Shadow06_80_1";
	}

	public static string GetGameBg(string _name)
	{
		// The quality tag is swapped before the lookup, so the cache key is the swapped name.
		return PrefabUtil.GetStagePrefabPath(PrefabUtil.SetQuality(_name));
	}

	public static string GetWeatherEffect(TYPE_WEATHER _type)
	{
		// Every listed path carries _Q1_, so at very-low quality SetQuality returns the _Q2_
		// variant; an unlisted type stays empty through SetQuality.
		string text = string.Empty;
		switch (_type)
		{
		case TYPE_WEATHER.night:
			text = "GameKit/Weather/PWS_Q1_Night";
			break;
		case TYPE_WEATHER.sunset:
			text = "GameKit/Weather/PWS_Q1_Sunset";
			break;
		case TYPE_WEATHER.rain:
			text = "GameKit/Weather/PWS_Q1_Rain";
			break;
		case TYPE_WEATHER.snow:
			text = "GameKit/Weather/PWS_Q1_Snow";
			break;
		case TYPE_WEATHER.sand:
			text = "GameKit/Weather/PWS_Q1_Sand";
			break;
		case TYPE_WEATHER.fog:
			text = "GameKit/Weather/PWS_Q1_Fog";
			break;
		}
		return PrefabUtil.SetQuality(text);
	}

	public static string GetStagePrefabPath(string _name)
	{
		// Cache hits, including earlier empty results, return without any regex or prefix test.
		if (PrefabUtil.prefabNameCache.Has(_name))
		{
			return PrefabUtil.prefabNameCache[_name];
		}
		// Names matching any of the three kit regexes are stored and returned unchanged as their
		// own path.
		PrefabUtil.matched = Constants.REGEX_AREA_KIT.Matches(_name);
		if (PrefabUtil.matched.Count > 0)
		{
			return PrefabUtil.prefabNameCache.Add(_name, _name);
		}
		PrefabUtil.matched = Constants.REGEX_WORLD_KIT.Matches(_name);
		if (PrefabUtil.matched.Count > 0)
		{
			return PrefabUtil.prefabNameCache.Add(_name, _name);
		}
		PrefabUtil.matched = Constants.REGEX_GAME_KIT.Matches(_name);
		if (PrefabUtil.matched.Count > 0)
		{
			return PrefabUtil.prefabNameCache.Add(_name, _name);
		}
		// Otherwise the first matching prefix picks the folder. Order matters where one prefix
		// extends another: P_Road_Moving_ is tested before P_Road_, so P_Road_Moving_01 resolves
		// to WorldKit/RoadMoving/P_Road_Moving_01.
		string text = string.Empty;
		if (_name.StartsWith("PI_Coin"))
		{
			text = "GameKit/Items/" + _name;
		}
		else if (_name.StartsWith("PI_Score"))
		{
			text = "GameKit/Items/" + _name;
		}
		else if (_name.StartsWith("PI_Battery"))
		{
			text = "GameKit/Items/" + _name;
		}
		else if (_name.StartsWith("PI_Item"))
		{
			text = "GameKit/Items/" + _name;
		}
		else if (_name.StartsWith("PG_CoinSet"))
		{
			text = "GameKit/ItemsCoinSets/" + _name;
		}
		else if (_name.StartsWith("PG_ScItemSet"))
		{
			text = "GameKit/ItemsScoreSets/" + _name;
		}
		else if (_name.StartsWith("G_NpcSign"))
		{
			text = "GameKit/Gizmos/" + _name;
		}
		else if (_name.StartsWith("PO_"))
		{
			text = "GameKit/Obstacle/" + _name;
		}
		else if (_name.StartsWith("GM_"))
		{
			text = "GameKit/GimmickEffect/" + _name;
		}
		else if (_name.StartsWith("GR_"))
		{
			text = "GameKit/GimmickRoad/" + _name;
		}
		else if (_name.StartsWith("P_Sign_"))
		{
			text = "GameKit/Signs/" + _name;
		}
		else if (_name.StartsWith("PF_Shadow"))
		{
			text = "GameKit/Shadows/" + _name;
		}
		else if (_name.StartsWith("P_BlockA"))
		{
			text = "WorldKit/BlockA/" + _name;
		}
		else if (_name.StartsWith("P_BlockB"))
		{
			text = "WorldKit/BlockB/" + _name;
		}
		else if (_name.StartsWith("P_BlockC"))
		{
			text = "WorldKit/BlockC/" + _name;
		}
		else if (_name.StartsWith("P_BlockD"))
		{
			text = "WorldKit/BlockD/" + _name;
		}
		else if (_name.StartsWith("P_BlockE"))
		{
			text = "WorldKit/BlockE/" + _name;
		}
		else if (_name.StartsWith("P_BlockF"))
		{
			text = "WorldKit/BlockF/" + _name;
		}
		else if (_name.StartsWith("P_SolidA"))
		{
			text = "WorldKit/SolidA/" + _name;
		}
		else if (_name.StartsWith("P_Road_Moving_"))
		{
			text = "WorldKit/RoadMoving/" + _name;
		}
		else if (_name.StartsWith("P_Road_"))
		{
			text = "WorldKit/Road/" + _name;
		}
		else if (_name.StartsWith("P_SM_"))
		{
			text = "AreaKit/StageMapSets/" + _name;
		}
		else if (_name.StartsWith("PF_NTree"))
		{
			text = "AreaKit/Trees/" + _name;
		}
		else if (_name.StartsWith("P_a00"))
		{
			text = "AreaKit/Common/" + _name;
		}
		// A name with no matching prefix is cached with an empty path, so later calls return empty
		// straight from the cache; the method returns whatever Add yields.
		return PrefabUtil.prefabNameCache.Add(_name, text);
	}

	/// <summary>
	/// Maps input prefab names to resolved paths; it is built with 150 as its constructor argument
	/// and shared by every GetStagePrefabPath call.
	/// </summary>
	private static LRUCache<string, string> prefabNameCache = new LRUCache<string, string>(150);
}
