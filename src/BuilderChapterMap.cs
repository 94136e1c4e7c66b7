/*
 * Builds a lobby chapter map under a shared track root, spreading the work over several frames.
 * Init stores the shadow flag and the completion callback, then requests the map text. The loader
 * callback either parses the text and starts ProcBuild or, on null or empty text, hides the mini
 * loading popup and returns to the title scene. ProcBuild makes one pass for moving holders and a
 * second pass for roads, slopes, maps, movings, decos and map locations, passing one
 * key-to-Transform dictionary to every create call. When both passes are done it hands the track
 * root to the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class BuilderChapterMap : MonoBehaviour
{
    /// <summary>
    /// This sets the frame budget: the coroutine yields whenever the running count of created
    /// objects reaches 29 modulo 30, that is at counts 29, 59, 89 and so on, so thirty objects are
    /// built between yields.
    /// </summary>
    private const int createCountPerUpdate = 30;


    public void Init(DMap map, Action<Transform> onComplete, bool shadow)
    {
        this.shadow = shadow;
        onCompleteBuild = onComplete;
        MapDataLoader.LoadLobbyMap(map, OnLoadMapData);
    }

    private void OnLoadMapData(string data)
    {
        if (!string.IsNullOrEmpty(data))
        {
            Build(data);
        }
        else
        {
            PopupControl.ToggleMiniLoadingPopup(false);
            SceneChanger.ChangeToTitle();
        }
    }


    void Build(string data)
    {
        string[] mapDataList = BuilderUtil.ParseMapData(data);
        StartCoroutine(ProcBuild(mapDataList));
    }

    IEnumerator ProcBuild(string[] mapDataList)
    {
        Dictionary<string, Transform> transformRevKeys = new Dictionary<string, Transform>();
        Transform track = BuilderUtil.GetBaseTransform("_Track");
        int count = 0;

        string mapData;

        // Both passes start at index 1, so entry 0 of the parsed list is never built here. Holders
        // get their own pass, so they already exist when the second pass runs.
        for (int i = 1; i < mapDataList.Length; i++)
        {
            mapData = mapDataList[i];
            if (!BuilderUtil.IsMovingHolder(mapData)) continue;

            BuilderUtil.CreateMovingHolder(mapData, track, transformRevKeys, false);
            count++;
        }
        if (count % createCountPerUpdate == 29)
            yield return null;

        for (int i = 1; i < mapDataList.Length; i++)
        {
            mapData = mapDataList[i];
            // Entries that match none of these kinds are skipped and do not raise the count. Only
            // roads and slopes receive the shadow flag.
            if (BuilderUtil.IsRoad(mapData))
            {
                BuilderUtil.CreateRoad(mapData, track, transformRevKeys,shadow);
                count++;
                if (count % createCountPerUpdate == 29)
                    yield return null;
            }
            else if (BuilderUtil.IsSlope(mapData))
            {
                BuilderUtil.CreateSlope(mapData, track, transformRevKeys,shadow);
                count++;
                if (count % createCountPerUpdate == 29)
                    yield return null;
            }
            else if (BuilderUtil.IsMap(mapData))
            {
                BuilderUtil.CreateMap(mapData, track, transformRevKeys);
                count++;
                if (count % createCountPerUpdate == 29)
                    yield return null;
            }
            else if (BuilderUtil.IsMoving(mapData))
            {
                BuilderUtil.CreateMoving(mapData, track, transformRevKeys);
                count++;
                if (count % createCountPerUpdate == 29)
                    yield return null;
            }
            else if (BuilderUtil.IsDeco(mapData))
            {
                BuilderUtil.CreateDeco(mapData, track, transformRevKeys);
                count++;
                if (count % createCountPerUpdate == 29)
                    yield return null;
            }
            else if (BuilderUtil.IsMapLoc(mapData))
            {
                BuilderUtil.CreateMapLoc(mapData, track, transformRevKeys);
                count++;
                if (count % createCountPerUpdate == 29)
                    yield return null;
            }
        }

        // This resumes after the current frame has rendered, so the callback runs only once the
        // last batch has been through a rendered frame.
        yield return new WaitForEndOfFrame();

        onCompleteBuild(track);
    }


    private bool shadow;
    private Action<Transform> onCompleteBuild;
}
