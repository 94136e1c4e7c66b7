/// <summary>
/// Sets up the crazy map's stage holders on top of MapHolderManagerBase. SetHolder enables holders
/// up to the last unlocked stage and marks only that one as last. The overrides supply the holder
/// prefab name and the digit shown on each sign, and make a completed crazy run enable every stage
/// and skip the last-stage effect.
/// </summary>
public class CrazyMapHolderManager : MapHolderManagerBase<CrazyMapHolderManager>
{
    //クレイジーの看板管理
    public override void SetHolder(int _lastStageID)
    {
        // Example: if _lastStageID maps to index 2, holders 0 to 2 are enabled and only holder 2
        // is flagged as the last stage.
        int _lastStageIndex = GetHolderIndex(_lastStageID);

        for (int i = 0; i < holderInfoList.Count; i++)
        {
            //最後に解放したステージまでActive
            bool _enabled = (i <= _lastStageIndex);
            bool _isLastStage = (_lastStageIndex == i);//最後に解放したステージのみエフェクト再生可能

            SetHolderActive(holderInfoList[i].holder.gameObject, holderInfoList[i].mapBlockInfo, _enabled, _isLastStage);
        }
    }

    protected override bool IsLastStage(LobbyStageMapBlock _stageBlock)
    {
        return (G.LOBBY_CRA.stage.id == _stageBlock.StageID);
    }


    //看板のActive設定
    protected override void SetHolderActive(UnityEngine.GameObject _holder, LobbyStageMapBlock _stageBlock, bool _enabled, bool _isLastStage)
    {
        SetStageActive(_holder, _enabled);
        SetStageNumberActive(_holder, _stageBlock, _enabled);

        SetEffectActive(_holder, _stageBlock, _enabled, _isLastStage);
    }

    //クレイジーの背景
    protected override string GetHolderPrefabName()
    {
        return "P_SM_CrazyMapBaseModel";
    }

    //看板のステージ番号
    protected override string GetStageNumber(LobbyStageMapBlock _stageBlock)
    {
        // Only the last digit is shown, e.g. StageID 23 displays "3".
        return (_stageBlock.StageID % 10).ToString();
    }

    //チャプタークリア条件
    protected override bool IsEnabled(LobbyStageMapBlock _stageBlock)
    {
        if (DCrazyLobby.IsCrazyComplete)
        {
            return true;
        }

        return base.IsEnabled(_stageBlock);
    }

    //ホルダーエフェクトの設定
    protected override void SetHolderEffect(bool _isLastStage, UnityEngine.GameObject _lastStageEffect, UnityEngine.GameObject _newStageOpenEffect)
    {
        //初回クリアならば、直前のエフェクトは出ない
        if (DCrazyLobby.IsCrazyComplete)
        {
            return;
        }

        if (_isLastStage)
        {
            // The effects are stored only for the last stage, so SetLastStageEffectActive acts on
            // that holder's objects.
            lastStageEffect = _lastStageEffect;
            newStageOpenEffect = _newStageOpenEffect;

            SetLastStageEffectActive(true);
        }
    }

}
