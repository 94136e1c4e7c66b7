/*
 * Builds the chapter stage map with BuilderChapterMap and prepares its stage blocks once building
 * finishes. Build keeps one static instance and replaces its parent and completion callback on
 * each call. The builder then calls OnComplete_BuildStageMap, which places the map under the
 * parent. InitStageMapBlock attaches a LobbyStageMapBlock to each sign and switches colliders so
 * only stage blocks and decorations stay enabled. It then gives slope paths mesh colliders and
 * hands the blocks to the holder manager and the caller.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 스테이지맵 빌드.
/// </summary>
public class StageMapBuilder : MonoBehaviour
{
	/// <summary>
	/// Reused across Build calls. OnDestroy clears it, so the next Build creates a fresh one.
	/// </summary>
	private static StageMapBuilder instance = null;

	private Action<Transform, List<LobbyStageMapBlock>> onComplete  = (_stageMap, _stageBlockList) => {};

	private BuilderChapterMap builder;

	private Transform stageMap;

	private Transform parent;

	public static void Build(Transform _parent, DMap _map, Action<Transform, List<LobbyStageMapBlock>> _onComplete)
	{
		if (null == instance)
		{
			instance = new GameObject().AddComponent<StageMapBuilder>();
			instance.builder = instance.gameObject.AddComponent<BuilderChapterMap>();
			instance.name = "StageMapBuilder";

		}

		// Each Build overwrites the callback and parent used when the builder completes.
		instance.onComplete = _onComplete;
		instance.parent = _parent;
		instance.builder.Init(_map, instance.OnComplete_BuildStageMap, true);
	}

	private void OnDestroy()
	{
		instance = null;
	}

	private void OnComplete_BuildStageMap(Transform _stageMap)
	{
		stageMap = _stageMap;
		stageMap.name = "StageMap";
		stageMap.transform.parent = parent;
		stageMap.transform.localPosition = Vector3.zero;
		stageMap.transform.localScale = Vector3.one;

		InitStageMapBlock();
	}

	private void InitStageMapBlock()
	{
		Transform signParent = stageMap.Find("_Sign");

		List<ItemStageMapBlock> blockList = new List<ItemStageMapBlock>();
		for (int index = 0; index < signParent.childCount; ++index)
		{
			blockList.Add(signParent.GetChild(index).GetComponent<ItemStageMapBlock>());
		}

		// Sorted by stageNum ascending, so the list runs in stage order.
		blockList.Sort(delegate(ItemStageMapBlock _a, ItemStageMapBlock _b) 
		{
            if (_a.stageNum != _b.stageNum)
            {
                return _a.stageNum - _b.stageNum;
            }
            return 0;
		});

		List<LobbyStageMapBlock> stageBlockList = new List<LobbyStageMapBlock>();
		for (int index = 0; index < blockList.Count; ++index)
		{
			int stageID = blockList[index].stageNum;
			int pathOrder = blockList[index].pathOrder;
			// Stages up to and including the player's last unlocked stage ID count as unlocked.
			bool isUnlockStage = (stageID <= G.ME.lastUnlockStageID);
			bool reward = blockList[index].reward;

			LobbyStageMapBlock stageBlockObj = new GameObject().AddComponent<LobbyStageMapBlock>();
			stageBlockObj.transform.parent = blockList[index].transform;
			stageBlockObj.transform.localPosition = Vector3.zero;
			stageBlockObj.Init(stageID, pathOrder, isUnlockStage, reward);

			// Blocks whose StageID is 0 or less still get a LobbyStageMapBlock but are left out of
			// the list passed on.
			if (0 < stageBlockObj.StageID)
			{ 
				stageBlockList.Add(stageBlockObj);
			}
		}

		// Colliders are switched before the slope step, so the MeshColliders it adds stay enabled.
		DisableColliderExceptStageAndDeco();
		ApplyMeshColliderToSlopePath(stageMap.Find("_Road"), signParent);
        MapHolderManagerBase<StageMapHolderManager>.Init(stageMap, stageBlockList);
        onComplete(stageMap, stageBlockList);
    }

	private void DisableColliderExceptStageAndDeco()
	{
		Collider[] colliders = stageMap.GetComponentsInChildren<Collider>();
		foreach (Collider col in colliders)
		{
            // Sign blocks with a nonzero stageNum keep a box collider reset to 1.5 x 0.2 x 1.5,
            // centred 0.1 below the block, so it spans from the block's origin down 0.2. These
            // sign colliders are cast to BoxCollider and read through their ItemStageMapBlock.
            if ("stagemap_loc" == col.tag && col.GetComponent<ItemStageMapBlock>().stageNum != 0)
			{
				col.enabled = true;
				var boxCollider = col as BoxCollider;
				boxCollider.center = new Vector3(0.0f, -0.1f, 0.0f);
				boxCollider.size = new Vector3(1.5f, 0.2f, 1.5f);
            }
            else if ("deco" == col.tag)
            {
                col.enabled = true;
            }
			else
			{
				col.enabled = false;
			}
        }
	}
	
	// Slope의 경우 직선 사이의 거리가 멀기 때문에 Slope에 MeshCollider를 추가해야함.
    private void ApplyMeshColliderToSlopePath(Transform _roadParent, Transform _signParent)
    {
        List<GameObject> slopes = GetSlopes(_roadParent);
        List<GameObject> signs = GetSigns(_signParent);
        foreach (var slope in slopes)
        {
            // A sign matches a slope when x and z are exactly equal and the heights differ by less
            // than 2. The first match is used.
            GameObject path = signs.Find((e) =>
            {
                return (e.transform.position.x == slope.transform.position.x
                    && e.transform.position.z == slope.transform.position.z
                    && Mathf.Abs(e.transform.position.y - slope.transform.position.y) < 2.0f);
            });

			if (null == path)
			{
				Debug.LogError("There is no path which is same with slope");
				continue;
			}
			

            BoxCollider collider = path.GetComponent<BoxCollider>();
            // The sign's box collider is replaced by a copy of the slope's mesh. The copy is
            // placed 0.001 above the slope with the slope's rotation and is parented to the sign.
            Destroy(collider);
            MeshCollider meshCollider = slope.GetComponent<MeshCollider>();
            MeshCollider newMeshCollider = new GameObject().AddComponent<MeshCollider>();
            newMeshCollider.name = "MeshCollider";
            newMeshCollider.transform.parent = path.transform;
            newMeshCollider.transform.position = new Vector3(slope.transform.position.x,
                                                                slope.transform.position.y + 0.001f,
                                                                slope.transform.position.z);
            newMeshCollider.transform.rotation = meshCollider.transform.rotation;
            newMeshCollider.sharedMesh = meshCollider.sharedMesh;
        }
    }

    private List<GameObject> GetSlopes(Transform _roadParent)
    {
        return GetStageBlock("slope", _roadParent);
    }

    private List<GameObject> GetSigns(Transform _signParent)
    {
        return GetStageBlock("stagemap_loc", _signParent);
    }

    /// <summary>
    /// Looks only at direct children whose tag equals _tag exactly.
    /// </summary>
    private List<GameObject> GetStageBlock(string _tag, Transform _parent)
    {
        List<GameObject> blocks = new List<GameObject>();
        GameObject obj = null;
        for (int i = 0; i < _parent.childCount; ++i)
        {
            obj = _parent.GetChild(i).gameObject;
            if (obj.tag.Equals(_tag))
            {
                blocks.Add(obj);
            }
        }
        return blocks;
    }
}
