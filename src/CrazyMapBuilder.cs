/*
 * Builds the crazy map through a BuilderChapterMap held on a lazily created singleton, then
 * prepares its stage signs. Build stores the parent and callback and starts the builder. When the
 * builder hands back the finished map, OnComplete_BuildCrazyMap attaches it under the parent, and
 * InitStageBlock creates a LobbyStageMapBlock under each sign, passes the real stages to
 * CrazyMapHolderManager and only then invokes the stored callback. CreateRotationCenter groups
 * each sign with the road under it beneath a "RotationCenter" object, the layout CrazyMapRotator
 * reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CrazyMapBuilder : MonoBehaviour {
    private Action<Transform> onComplete = (Transform Transform) => { };
    private static CrazyMapBuilder instance = null;
    private BuilderChapterMap builder;
    private Transform crazyMap;
    private Transform parent;

    public static void Build(Transform _parent, DMap _map, Action<Transform> _onComplete) {

        if(null == instance) {
            // The singleton is reused; a later Build only replaces onComplete and parent, so a
            // build still running finishes with the newer values.
            instance = new GameObject().AddComponent<CrazyMapBuilder>();
            instance.builder = instance.gameObject.AddComponent<BuilderChapterMap>();
            instance.name = "CrazyMapBuilder";
        }

        //終了時の処理を格納
        instance.onComplete = _onComplete;
        instance.parent = _parent;
        instance.builder.Init(_map, instance.OnComplete_BuildCrazyMap, false);
    }

    private void OnDestroy() {
        // Clearing the static reference lets the next Build create a fresh builder after this
        // object is destroyed.
        instance = null;
    }

    private void OnComplete_BuildCrazyMap(Transform _crazyMap) {

        crazyMap = _crazyMap;
        crazyMap.name = "CrazyMap";

        crazyMap.transform.parent = parent;
        // Zero local position and unit scale place the map exactly at the parent's origin and
        // scale, whatever transform it was built with.
        crazyMap.transform.localPosition = Vector3.zero;
        crazyMap.transform.localScale = Vector3.one;

        InitStageBlock();
    }

    void InitStageBlock()
    {
        Transform _sign = crazyMap.Find("_Sign");

        List<ItemStageMapBlock> _signList = new List<ItemStageMapBlock>();

        for (int i = 0; i < _sign.childCount; i++)
        {
            // Only direct children of "_Sign" are read here, unlike GetSignList, which searches
            // all descendants.
            _signList.Add(_sign.GetChild(i).GetComponent<ItemStageMapBlock>());
        }

        //昇順に並ぶ
        _signList.Sort((ItemStageMapBlock _a, ItemStageMapBlock _b) =>
        {
            if (_a.stageNum != _b.stageNum)
            {
                // Subtracting stage numbers gives ascending stage order; equal numbers compare as
                // 0.
                return _a.stageNum - _b.stageNum;
            }
            return 0;
        });

        //ステージ管理クラス
        List<LobbyStageMapBlock> _stageList = new List<LobbyStageMapBlock>();

        for (int i = 0; i < _signList.Count; i++)
        {
            int _stageNum = _signList[i].stageNum;
            int _pathOrder = _signList[i].pathOrder;

            // A stage counts as cleared when its number is at or below the current stage id, e.g.
            // with id 3, stages 1 to 3 are cleared and stage 4 is not.
            bool _cleared = (_stageNum <= G.LOBBY_CRA.stage.id);

            //ステージ管理オブジェクト作成
            LobbyStageMapBlock _stageBlock = new GameObject().AddComponent<LobbyStageMapBlock>();

            _stageBlock.transform.parent = _signList[i].transform;
            _stageBlock.transform.localPosition = Vector3.zero;

            _stageBlock.Init(_stageNum, _pathOrder, _cleared);

            //ダミーのステージは入れない
            if (0 < _stageBlock.StageID)
            {
                _stageList.Add(_stageBlock);
            }

        }

        // The holder manager receives only stages with a positive StageID, in ascending stage
        // order.
        CrazyMapHolderManager.Init(crazyMap, _stageList);

        onComplete(crazyMap);
    }

    void CreateRotationCenter()
    {
        Transform _rotationCenter = new GameObject().transform;

        _rotationCenter.name = "RotationCenter";
        _rotationCenter.parent = crazyMap;

        List<Transform> _signList = GetSignList();

        //座標は初期はランドマークと同じ
        _rotationCenter.position = _signList[_signList.Count - 1].position;

        List<Transform> _roadList = GetRoadList();

        //看板、道を格納したオブジェクトを作成
        for (int i = 0; i < _signList.Count - 1; i++)
        {
            Transform _sign_Road = new GameObject().transform;

            // Groups are named "1", "2", ... in path order; the loop stops before the last sign,
            // which stays outside the groups and only sets the center's start position.
            _sign_Road.name = (i+1).ToString();

            _sign_Road.parent = _rotationCenter;

            //看板を格納
            _signList[i].parent = _sign_Road;

            //道を格納
            Transform _road = GetRoadAboutSign(_roadList, _signList[i]);
            // The sign is parented before its road, so child 0 of each group is the sign, which
            // CrazyMapRotator.InitSignList relies on.
            _road.parent = _sign_Road;
        }

    }

    //看板と同じ座標にある道のTransformを返す。
    Transform GetRoadAboutSign(List<Transform> _roadList, Transform _sign)
    {
        Transform _road = null;

        Vector2 _signPos = new Vector2(_sign.position.x, _sign.position.z);

        for (int i = 0; i < _roadList.Count; i++)
        {
            Vector2 _roadPos = new Vector2(_roadList[i].position.x, _roadList[i].position.z);

            // The Vector2 arguments widen to Vector3 with z = 0, so only world x and z are
            // compared; a gap under 0.01 counts as the same spot.
            if(Vector3.Distance(_roadPos, _signPos) < 0.01f)
            {
                _road = _roadList[i];
                break;
            }
        }

        // Null is returned when no road lines up with the sign.
        return _road;
    }

    List<Transform> GetRoadList()
    {
        List<Transform> _road = new List<Transform>();

        Transform roadParent = crazyMap.Find("_Road");

        for (int i = 0; i < roadParent.childCount; i++)
        {
            _road.Add(roadParent.GetChild(i));
        }

        return _road;
    }

    //看板リストを取得する
    List<Transform> GetSignList()
    {
        // GetComponentsInChildren also finds nested signs and one on "_Sign" itself, and this list
        // is ordered by pathOrder rather than stageNum.
        List<ItemStageMapBlock> _sign = new List<ItemStageMapBlock>(crazyMap.Find("_Sign").GetComponentsInChildren<ItemStageMapBlock>());

        _sign.Sort((ItemStageMapBlock _a, ItemStageMapBlock _b) =>
        {
            return _a.pathOrder - _b.pathOrder;
        });

        List<Transform> _signTransform = new List<Transform>();

        for (int i = 0; i < _sign.Count; i++)
        {
            //ダミーの時は入れない
            if (_sign[i].stageNum == 0)
            {
                continue;
            }

            _signTransform.Add(_sign[i].transform);
        }
        return _signTransform;
    }
}
