/*
 * Maps asset-bundle names to the scenes that need them, and derives bundle names from prefab names
 * or ids. The settings asset is loaded once from Resources through the instance property. If no
 * asset is found, an empty in-memory instance is created instead. GetBundles filters the
 * serialized entries by scene flag, then appends the player's car and pet bundles and, for
 * adventure stages, the chapter's three kit bundles. GetBundleName maps prefab names to kit
 * bundles through ordered regexes and remembers each answer in a bounded cache.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class AssetBundleSettings : ScriptableObject {
    private const string ASSET_PATH = "Unit5/Resources";
    private const string ASSET_NAME = "AssetBundleSettings";
    private const string ASSET_EXTENSION = ".asset";

    private static AssetBundleSettings __instance;
    public static AssetBundleSettings instance {
        get {
            if (__instance == null) {
                // Resources.Load searches every Resources folder by name; when nothing is found a
                // fresh instance is created, so callers always get a non-null object.
                __instance = Resources.Load(ASSET_NAME) as AssetBundleSettings;

                if (__instance == null) {
                    __instance = CreateInstance<AssetBundleSettings>();
                }
            }

            return __instance;
        }
    }

    [SerializeField]
    private List<BundleSetting> bundleSettings;

    public bool IsDownloadNeeded(string _abName) {
        // Find on a list of structs returns a default entry when nothing matches, and its download
        // is false, so unknown names yield false.
        BundleSetting? info = bundleSettings.Find(a => a.bundleName == _abName);
        return info?.download ?? false;
    }

    public List<string> GetBundles(TYPE_SCENE _type) {
        // Scene types without a case below keep this Lobby default.
        BundleScene scene = BundleScene.Lobby;
        switch (_type) {
            case TYPE_SCENE.Splash:
                scene = BundleScene.Splash;
                break;
            case TYPE_SCENE.Intro:
                scene = BundleScene.Intro;
                break;
            case TYPE_SCENE.Title:
                scene = BundleScene.Title;
                break;
            case TYPE_SCENE.Lobby:
                scene = BundleScene.Lobby;
                break;
            case TYPE_SCENE.Tutorial:
                scene = BundleScene.Tutorial;
                break;
            case TYPE_SCENE.GameAdventure:
                scene = BundleScene.GameAdventure;
                break;
            case TYPE_SCENE.GameRace:
                scene = BundleScene.GameRace;
                break;
            case TYPE_SCENE.GameCrazy:
                scene = BundleScene.GameCrazy;
                break;
        }

        // Has needs every bit of the chosen flag, so an entry with scenes Lobby|GameRace (8|64 =
        // 72) is picked for Lobby because 72 & 8 == 8.
        List<string> result = instance.bundleSettings.Where(_info => BundleSceneUtil.Has(_info.scenes, scene)).Select(_info => _info.bundleName).ToList();

        switch (_type) {
            case TYPE_SCENE.Tutorial:
            case TYPE_SCENE.Lobby:
            case TYPE_SCENE.GameAdventure:
            case TYPE_SCENE.GameRace:
            case TYPE_SCENE.GameCrazy:
                // The car and pet bundles follow the local player's current equipment and are
                // appended without checking whether the settings list already named them.
                if (G.ME != null) {
                    if (G.ME.car != null) {
                        result.Add(GetCarBundleName(G.ME.car.mid));
                    }

                    if (G.ME.pet != null) {
                        result.Add(GetPetBundleName(G.ME.pet.mid));
                    }
                }

                if (_type == TYPE_SCENE.GameAdventure && G.chapterId > 0) {
                    // A chapter whose bundle is 0 reuses its own id, so chapter 3 with bundle 0
                    // loads areakit/area3, worldkit/world3 and gamekit/game3.
                    int bundle = Singleton<TableStage>.instance.GetChapterInfo(G.chapterId).bundle;
                    if (bundle == 0) {
                        bundle = G.chapterId;
                    }

                    result.Add($"areakit/area{bundle}");
                    result.Add($"worldkit/world{bundle}");
                    result.Add($"gamekit/game{bundle}");
                }

                break;
        }

        return result;
    }

    /// <summary>
    /// Holds up to 150 prefab-to-bundle answers, including empty answers for prefabs that no regex
    /// matched.
    /// </summary>
    private LRUCache<string, string> bundleNameCache = new LRUCache<string, string>(150);
    private MatchCollection matched;

    /// <summary>
    /// The area, world and game patterns are tried in that order and the first match wins. Its
    /// first capture group is parsed as an integer, so a capture of 07 becomes area7. The value
    /// returned by Add is the result, so each branch caches and returns in one step.
    /// </summary>
    public string GetBundleName(string _prefab) {
        if (bundleNameCache.Has(_prefab)) {
            return bundleNameCache[_prefab];
        }

        matched = Constants.REGEX_AREA_KIT.Matches(_prefab);
        if (matched.Count > 0) {
            return bundleNameCache.Add(_prefab, $"areakit/area{int.Parse(matched[0].Groups[1].ToString())}");
        }

        matched = Constants.REGEX_WORLD_KIT.Matches(_prefab);
        if (matched.Count > 0) {
            return bundleNameCache.Add(_prefab, $"worldkit/world{int.Parse(matched[0].Groups[1].ToString())}");
        }

        matched = Constants.REGEX_GAME_KIT.Matches(_prefab);
        if (matched.Count > 0) {
            return bundleNameCache.Add(_prefab, $"gamekit/game{int.Parse(matched[0].Groups[1].ToString())}");
        }

        // Caching the empty answer keeps a prefab outside every kit from being scanned again on
        // later calls.
        return bundleNameCache.Add(_prefab, string.Empty);
    }

    /// <summary>
    /// Unlike GetBundleName, this lookup is not cached; car is checked before pet, and an unmatched
    /// name gives an empty string.
    /// </summary>
    public string GetUnitBundleName(string _prefab) {
        matched = Constants.REGEX_CAR_KIT.Matches(_prefab);
        if (matched.Count > 0) {
            return $"carkit/car{int.Parse(matched[0].Groups[1].ToString())}";
        }

        matched = Constants.REGEX_PET_KIT.Matches(_prefab);
        if (matched.Count > 0) {
            return $"petkit/pet{int.Parse(matched[0].Groups[1].ToString())}";
        }

        return string.Empty;
    }

    public string GetCarBundleName(int _mid) { return $"carkit/car{_mid}"; }

    public string GetPetBundleName(int _mid) { return $"petkit/pet{_mid}"; }

    [System.Serializable]
    public struct BundleSetting {
        public string bundleName;
        public bool download;
        public BundleScene scenes;
    }

    [System.Flags]
    public enum BundleScene {
        Splash = 1,
        Intro = 2,
        Title = 4,
        Lobby = 8,
        Tutorial = 16,
        GameAdventure = 32,
        GameRace = 64,
        GameCrazy = 128
    }

    public static class BundleSceneUtil {
        public static BundleScene Set(BundleScene _a, BundleScene _b) {
            return _a | _b;
        }

        public static BundleScene Unset(BundleScene _a, BundleScene _b) {
            return _a & ~_b;
        }

        /// <summary>
        /// True only when all bits of _b are set in _a, so passing a combined flag asks for every
        /// scene in it.
        /// </summary>
        public static bool Has(BundleScene _a, BundleScene _b) {
            return (_a & _b) == _b;
        }

        public static BundleScene Toogle(BundleScene _a, BundleScene _b) {
            return _a ^ _b;
        }
    }
}
