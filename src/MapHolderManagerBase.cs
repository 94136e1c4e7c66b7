/*
 * Generic base for map-specific singletons that place a holder prefab on each stage block and
 * switch its child objects on and off. Init builds the instance under the map. For each block it
 * creates a holder and asks the subclass whether the block is enabled and whether it is the last
 * stage. It then lets the subclass set the holder up and records a HolderInfo. SetGuide gets the
 * full list at the end. The static helpers read the single instance field, so Init must run first,
 * and a later Init replaces the instance.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The self-referencing constraint types the static instance as the concrete subclass, so calls
/// through it reach that subclass's overrides.
/// </summary>
public abstract class MapHolderManagerBase<T> : MonoBehaviour
where T : MapHolderManagerBase<T>
{
    public static T instance;

    protected GameObject lastStageEffect;
    protected GameObject newStageOpenEffect;

    protected List<HolderInfo> holderInfoList;

    public static T Init(Transform _map, List<LobbyStageMapBlock> _stageBlockList)
    {
        instance = new GameObject().AddComponent<T>();
        // Names the GameObject after the concrete subclass type.
        instance.name = typeof(T).ToString();
        instance.transform.parent = _map;
        instance.transform.localPosition = Vector3.zero;
        instance.holderInfoList = new List<HolderInfo>();

        for (int i = 0; i < _stageBlockList.Count; ++i)
        {
            Transform holder = instance.CreateHolder(_stageBlockList[i]);
            // The hooks run while the list still holds only the earlier holders.
            var isEnabled = instance.IsEnabled(_stageBlockList[i]);
            var isLastStage = instance.IsLastStage(_stageBlockList[i]);
            instance.SetHolderActive(holder.gameObject, _stageBlockList[i], isEnabled, isLastStage);

            instance.holderInfoList.Add(new HolderInfo(holder, _stageBlockList[i]));
        }

        // Runs after the loop, so SetGuide sees every holder in block order.
        instance.SetGuide(instance.holderInfoList);

        return instance;
    }

    public static List<Transform> GetHolderList()
    {
        List<Transform> result = new List<Transform>();

        for (int i = 0; i < instance.holderInfoList.Count; i++)
        {
            result.Add(instance.holderInfoList[i].holder);
        }
        return result;
    }


    public static void SetLastStageEffectActive(bool _enabled)
    {
        // Both effects stay null unless a subclass assigns them, and in that case these calls do
        // nothing.
        if (null != instance.lastStageEffect)
        {
            instance.lastStageEffect.SetActive(_enabled);
        }
    }


    public static void SetNewStageOpenEffectActive(bool _enabled)
    {
        if (null != instance.newStageOpenEffect)
        {
            instance.newStageOpenEffect.SetActive(_enabled);
        }
    }

    public virtual void SetHolder(int _lastStageID) { }

    protected virtual void SetHolderActive(GameObject _holder, LobbyStageMapBlock _stageBlock, bool _enabled, bool _isLastStage)
    {

    }

    protected virtual bool IsEnabled(LobbyStageMapBlock _stageBlock)
    {
        // By default a block counts as enabled when its Usable flag is set.
        return _stageBlock.Usable;
    }

    protected virtual void SetHolderStars(GameObject _holder, LobbyStageMapBlock _stageBlock)
    {

    }
    protected virtual void SetHolderEffect(bool _isLastStage, GameObject _lastStageEffect, GameObject _newStageOpenEffect)
    {

    }

    protected virtual void SetGuide(List<HolderInfo> _holderList)
    {

    }

    protected int GetHolderIndex(int _stageID)
    {
        // Returns -1 when no holder matches the stage ID.
        return holderInfoList.FindIndex(e => e.IsSame(_stageID));
    }

    protected void SetStageActive(GameObject _holder, bool _enabled)
    {
        // Both bases are turned off first so that exactly one ends active. Find needs children
        // with these exact names in the prefab.
        Transform onState = _holder.transform.Find("StageBase_On");
        onState.gameObject.SetActive(false);
        Transform offState = _holder.transform.Find("StageBase_Off");
        offState.gameObject.SetActive(false);

        if (_enabled)
        {
            onState.gameObject.SetActive(true);
        }
        else
        {
            offState.gameObject.SetActive(true);
        }
    }

    protected void SetStarActive(GameObject _holder, LobbyStageMapBlock _stageBlock, bool _enabled)
    {
        Transform star = _holder.transform.Find("StageMark");
        star.gameObject.SetActive(false);

        if (_enabled)
        {
            star.gameObject.SetActive(true);
            // Stars are filled in only when the mark is shown.
            SetHolderStars(_holder, _stageBlock);
        }
    }

    protected void SetGuideActive(GameObject _holder, bool _enabled)
    {
        Transform guide = _holder.transform.Find("Connector");
        guide.gameObject.SetActive(false);

        if (_enabled)
        {
            guide.gameObject.SetActive(true);
        }
    }

    protected void SetStageNumberActive(GameObject _holder, LobbyStageMapBlock _stageBlock, bool _enabled)
    {
        TextMesh stageNumberText = null;

        // Writes the stage number into the text under whichever base SetStageActive would show for
        // the same flag.
        if (_enabled)
        {
            stageNumberText = _holder.transform.Find("StageBase_On/3dText_StageNum").GetComponent<TextMesh>();
        }
        else
        {
            stageNumberText = _holder.transform.Find("StageBase_Off/3dText_StageNum_Off").GetComponent<TextMesh>();
        }

        stageNumberText.text = GetStageNumber(_stageBlock);
    }

    protected void SetEffectActive(GameObject _holder, LobbyStageMapBlock _stageBlock, bool _enabled, bool _isLastActive)
    {
        GameObject lastStage = _holder.transform.Find("StageBase_Last").gameObject;
        lastStage.SetActive(false);
        GameObject newStage = _holder.transform.Find("StageBase_NewOpen").gameObject;
        newStage.SetActive(false);

        // Both effects start off, and for enabled holders the subclass decides which one to turn
        // back on.
        if (_enabled)
        {
            SetHolderEffect(_isLastActive, lastStage, newStage);
        }
    }

    private Transform CreateHolder(LobbyStageMapBlock _stageBlock)
    {
        // The holder is parented under the manager but placed at the block's world position.
        GameObject holderObj = ResourceAssetService.CreateGameObject(this.transform, PrefabUtil.GetStagePrefabPath(GetHolderPrefabName()));
        holderObj.transform.position = _stageBlock.transform.position;
        return holderObj.transform;
    }

    protected abstract string GetHolderPrefabName();
    protected abstract string GetStageNumber(LobbyStageMapBlock _stageBlock);

    protected abstract bool IsLastStage(LobbyStageMapBlock _stageBlock);

    protected class HolderInfo
    {
        public Transform holder;
        public LobbyStageMapBlock mapBlockInfo;

        public HolderInfo(Transform _holder, LobbyStageMapBlock _mapBlockInfo)
        {
            holder = _holder;
            mapBlockInfo = _mapBlockInfo;
        }

        public bool IsSame(int _stageID)
        {
            // Matches on the block's StageID, not on list position.
            return mapBlockInfo.StageID == _stageID;
        }
    }
}
