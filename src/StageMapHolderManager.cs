/*
 * Fills in MapHolderManagerBase's overrides for the stage map: which block is the last unlocked
 * stage, which prefab to use, and the label, stars, missions, last-stage effect and connectors
 * between consecutive holders.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageMapHolderManager : MapHolderManagerBase<StageMapHolderManager>
{
    /// <summary>
    /// True for the block whose StageID equals G.ME.lastUnlockStageID.
    /// </summary>
    protected override bool IsLastStage(LobbyStageMapBlock _stageBlock)
    {
        return G.ME.lastUnlockStageID == _stageBlock.StageID;
    }

    protected override void SetHolderActive(GameObject _holder, LobbyStageMapBlock _stageBlock, bool _enabled, bool _isLastStage)
    {
        SetStageActive(_holder, _enabled);
        SetStarActive(_holder, _stageBlock, _enabled);
        SetStageNumberActive(_holder, _stageBlock, _enabled);
        SetEffectActive(_holder, _stageBlock, _enabled, _isLastStage);
        SetMissionActive(_holder, _stageBlock.StageID);
    }

    protected override string GetHolderPrefabName()
    {
        return "P_SM_StageMapBaseModel";
    }

    protected override string GetStageNumber(LobbyStageMapBlock _stageBlock)
    {
        return _stageBlock.StageID.ToString();
    }

    /// <summary>
    /// Hides all four star markers, then shows only the one whose index equals the star count; for
    /// example, 2 stars shows Star02. A negative count leaves all four hidden.
    /// </summary>
    protected override void SetHolderStars(GameObject _holder, LobbyStageMapBlock _stageBlock)
    {
        int stars = G.LOBBY_ADV.GetStageStar(_stageBlock.StageID);

        List<GameObject> starList = new List<GameObject>();
        starList.Add(_holder.transform.Find("StageMark/Star00").gameObject);
        starList.Add(_holder.transform.Find("StageMark/Star01").gameObject);
        starList.Add(_holder.transform.Find("StageMark/Star02").gameObject);
        starList.Add(_holder.transform.Find("StageMark/Star03").gameObject);

        for (int i = 0; i < starList.Count; i++)
        {
            starList[i].SetActive(false);
        }
        if (0 <= stars)
        {
            starList[stars].SetActive(true);
        }
    }

    /// <summary>
    /// Only the last stage stores its effects in the shared fields and turns them on; other
    /// holders' effects are left as they are.
    /// </summary>
    protected override void SetHolderEffect(bool _isLastStage, GameObject _lastStageEffect, GameObject _newStageOpenEffect)
    {
        if (_isLastStage)
        {
            lastStageEffect = _lastStageEffect;
            newStageOpenEffect = _newStageOpenEffect;

            SetLastStageEffectActive(true);
        }
    }

    /// <summary>
    /// A connector is hidden when its holder is last in the list or the next holder's connector is
    /// inactive. Otherwise, the holder is turned to face the next one so its child connector points
    /// that way.
    /// </summary>
    protected override void SetGuide(List<HolderInfo> _holderList)
    {
        for (int i = 0; i < _holderList.Count; i++)
        {
            Transform connector = _holderList[i].holder.Find("Connector");

            if (i == _holderList.Count - 1 || _holderList[i + 1].holder.Find("Connector").gameObject.activeSelf == false)
            {
                connector.gameObject.SetActive(false);
                continue;
            }

            // make forward direction
            Vector3 direction = Vector3.zero;
            Transform nextHolder = _holderList[i + 1].holder;
            direction = nextHolder.position - _holderList[i].holder.position;

            // egineer holder
            Quaternion holderQuat = _holderList[i].holder.rotation;

            Vector3 temp = _holderList[i].holder.position + direction;
            _holderList[i].holder.LookAt(temp);

            // egineer connector
            Vector3 connectorPos = connector.position;
            Quaternion connectorQuat = connector.rotation;
            // Restoring the holder rotation would swing the child connector back, so its world
            // pose, captured while facing the next holder, is reapplied; only the connector ends
            // up pointing along the path.
            _holderList[i].holder.rotation = holderQuat;
            connector.position = connectorPos;
            connector.rotation = connectorQuat;
        }
    }

    private void SetMissionActive(GameObject _holder, int _stageID)
    {
        Transform missionActive = _holder.transform.Find("StageMark/Mission00");
        Transform missionCleared = _holder.transform.Find("StageMark/Mission01");

        // Exactly one marker shows: Mission01 when the stage's mission is cleared, otherwise
        // Mission00.
        missionActive.gameObject.SetActive(!G.LOBBY_ADV.IsMissionCleared(_stageID));
        missionCleared.gameObject.SetActive(G.LOBBY_ADV.IsMissionCleared(_stageID));
    }
}
