/*
 * Loads a stage map and builds it in two calls. LoadMapData requests the map text; if the text is
 * null or empty it hides the loading popup and returns to the title scene. Otherwise it hands the
 * parsed entry list and the raw text back to the caller, which then passes both to Build. Build
 * creates the track root, background, colliders and moving holders, then builds static objects at
 * once and moving objects one frame later. Only after that does it create deferred signs, bosses,
 * shadows and the road path, and then it reports the road path. The lists of deferred signs,
 * bosses and items are instance fields shared by both CreateMapObjects calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class BuilderNormalTrack : MonoBehaviour
{
    public void LoadMapData(DMap map, Action<string[], string> onComplete)
    {
        onCompleteLoad = onComplete;
        MapDataLoader.LoadStageMap(map, OnLoadMapData);
    }

    private void OnLoadMapData(string data)
    {
        if (!string.IsNullOrEmpty(data))
        {
            LoadAssetBundle(data);
        }
        else
        {
            PopupControl.ToggleMiniLoadingPopup(false);
            SceneChanger.ChangeToTitle();
        }
    }

    private void LoadAssetBundle(string data)
    {
        string[] _mapDataList = BuilderUtil.ParseMapData(data);
        onCompleteLoad(_mapDataList, data);
    }

    /// <summary>
    /// The list needs at least two entries: entry 0 describes the track root and entry 1 the
    /// background. Colliders are read from entry 2 onward, while the holder pass below starts at
    /// entry 1.
    /// </summary>
    public void Build(string[] mapDataList, string data, Action<string> onComplete)
    {
        onCompleteBuild = onComplete;

        Dictionary<string, Transform> parents = new Dictionary<string, Transform>();

        Transform track = BuilderUtil.CreateTrack(mapDataList[0], true);
        BuilderUtil.CreateBg(mapDataList[1], track);

        string mapData;
        // create colliders
        for (int i = 2; i < mapDataList.Length; i++)
        {
            mapData = mapDataList[i];
            if (!BuilderUtil.IsCollider(mapData)) continue;

            BuilderUtil.CreateCollider(mapData, track);
        }


        // instantiate moving_holder datas first
        for (int i = 1; i < mapDataList.Length; i++)
        {
            mapData = mapDataList[i];
            if (!BuilderUtil.IsMovingHolder(mapData)) continue;

            // parents is passed to the moving/no-moving split below, so it already holds every
            // holder when that split runs.
            BuilderUtil.CreateMovingHolder(mapData, track, parents, true);
        }

        //separate shadow data
        List<string> nonStaticMapDataList = new List<string>();
        List<string> shadowDatas = new List<string>();
        BuilderUtil.SplitShadowData(mapDataList, ref nonStaticMapDataList, ref shadowDatas);

        //split between nomoving and moving
        List<string> nomovingMapDataList = new List<string>();
        List<string> movingMapDataList = new List<string>();
        BuilderUtil.SplitDataBetweenNoMovingAndMoving(nonStaticMapDataList, parents, ref nomovingMapDataList, ref movingMapDataList);


        //create no moving map objects
        CreateMapObjects(nomovingMapDataList, shadowDatas, track, parents);

        // create moving map objects
        StartCoroutine(ProcBuildNoStatic(movingMapDataList, shadowDatas, track, parents, () =>
        {
            //create delayed sign
            for (int i = 0; i < delayedDataList.Count; i++)
            {
                // Signs whose first creation attempt failed during either CreateMapObjects pass
                // are retried here, after every static and moving object exists.
                if (BuilderUtil.IsNpcSign(delayedDataList[i]))
                {
                    BuilderUtil.CreateDelayedNpcSign(delayedDataList[i], track, parents);
                }
                else if (BuilderUtil.IsSign(delayedDataList[i]))
                {
                    BuilderUtil.CreateDelayedSign(delayedDataList[i], track, parents);
                }
            }

            //create boss
            for (int i = 0; i < bossDataList.Count; i++)
            {
                // Boss entries were only collected during the passes; they are built here, after
                // all other objects.
                BuilderUtil.CreateBoss(bossDataList[i], track, parents);
            }

            // create shadow
            for (int i = 0; i < shadowDatas.Count; i++)
            {
                var shadow = MapObjShadow.Decode(shadowDatas[i]);

                // A shadow is built only when its decoded parent uid is set and names a Transform
                // already in parents; any other shadow is dropped without notice.
                if (shadow.parentUid == null) continue;
                if (!parents.ContainsKey(shadow.parentUid)) continue;

                BuilderUtil.CreateShadow(shadowDatas[i], track, parents);
            }


            // Coins, scores, batteries and field items gathered in both passes set up their
            // shadows now that the shadow objects exist. Unlike the sign and boss lists, this list
            // is emptied afterwards.
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] != null)
                    items[i].InitShadows();
            }
            items.Clear();

            // This needs a scene object named _GamePlayCore that carries a GameModeBase. The road
            // path is built only when the map text yields a non-empty path, and the callback
            // receives that path even if it is null or empty.
            GameModeBase gameMode = GameObject.Find("_GamePlayCore").GetComponent<GameModeBase>();

            // create road path
            string roadPath = BuilderUtil.GetRoadPath(data);
            if (!string.IsNullOrEmpty(roadPath))
            {
                BuilderUtil.CreateRoadPath(roadPath, track, gameMode);
            }

            onCompleteBuild(roadPath);
        }));
    }

    /// <summary>
    /// Each entry goes to the first matching kind in this order, so an entry that passes several
    /// checks is built as the earliest one, and unmatched entries are ignored. Decos are registered
    /// with DecoControl, and collectible items are kept in items for later shadow setup. Bosses and
    /// signs that failed to create are queued for the completion step in Build.
    /// </summary>
    void CreateMapObjects(List<string> mapDataList, List<string> shadowDatas, Transform track, Dictionary<string, Transform> parents)
    {
        Transform obj;
        string mapData;
        for (int i = 0; i < mapDataList.Count; i++)
        {
            mapData = mapDataList[i];
            if (BuilderUtil.IsRoad(mapData))
            {
                BuilderUtil.CreateRoad(mapData, track, parents, true);
            }
            else if (BuilderUtil.IsSlope(mapData))
            {
                BuilderUtil.CreateSlope(mapData, track, parents, true);
            }
            else if (BuilderUtil.IsMap(mapData))
            {
                BuilderUtil.CreateMap(mapData, track, parents);
            }
            else if (BuilderUtil.IsMoving(mapData))
            {
                BuilderUtil.CreateMoving(mapData, track, parents);
            }
            else if (BuilderUtil.IsDeco(mapData))
            {
                SingletonMB2<DecoControl>.instance.Add( BuilderUtil.CreateDeco(mapData, track, parents));
            }
            else if (BuilderUtil.IsCoin(mapData))
            {
                items.Add(BuilderUtil.CreateCoin(mapData, track, parents));
            }
            else if (BuilderUtil.IsScore(mapData))
            {
                items.Add(BuilderUtil.CreateScore(mapData, track, parents));
            }
            else if (BuilderUtil.IsBattery(mapData))
            {
                items.Add(BuilderUtil.CreateBattery(mapData, track, parents));
            }
            else if (BuilderUtil.IsFieldItem(mapData))
            {
                items.Add(BuilderUtil.CreateFieldItem(mapData, track, parents));
            }
            else if (BuilderUtil.IsGimmick(mapData))
            {
                BuilderUtil.CreateGimmick(mapData, track, parents);
            }
            else if (BuilderUtil.IsObstacle(mapData))
            {
                BuilderUtil.CreateObstacle(mapData, track, parents);
            }
            else if (BuilderUtil.IsBoss(mapData))
            {
                bossDataList.Add(mapData);
            }
            else if (BuilderUtil.IsNpcSign(mapData))
            {
                // An NPC sign that cannot be created yet (a null result) is queued for the retry
                // that runs after all objects exist.
                if (BuilderUtil.CreateNpcSign(mapData, track, parents) == null)
                {
                    delayedDataList.Add(mapData);
                }
            }
            else if (BuilderUtil.IsSign(mapData))
            {
                if (!BuilderUtil.CreateSign(mapData, track, parents, out obj))
                {
                    delayedDataList.Add(mapData);
                }

                // startPos follows the last sign whose out transform is non-null, whether or not
                // its creation reported success.
                if (obj != null)
                {
                    startPos = obj.position;
                }
            }
        }
    }

    IEnumerator ProcBuildNoStatic(List<string> mapDataList, List<string> shadowDatas, Transform track, Dictionary<string, Transform> parents, Action onComplete)
    {
        // Yielding once defers the moving objects to the next frame, because the static pass
        // already ran in the same frame as Build.
        yield return null;
        CreateMapObjects(mapDataList, shadowDatas, track, parents);

        onComplete();
    }

    List<string> delayedDataList = new List<string>();
    List<string> bossDataList = new List<string>();
    List<ItemBase> items = new List<ItemBase>();
    private Action<string[], string> onCompleteLoad;
    private Action<string> onCompleteBuild;

    /// <summary>
    /// The field is not serialized, so it keeps its zero default until a sign has been created.
    /// </summary>
    [NonSerialized]
    public Vector3 startPos;
}
