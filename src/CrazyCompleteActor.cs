/*
 * Runs the sequence for a completed crazy chapter. After a delay the screen is blocked and the
 * character moves to the last block of the path. Then the block is lifted and the reward popup
 * opens. Closing the popup requests a new crazy map. When CREATE_CRAZY_MAP arrives while the
 * reward view is open, the crazy world panel opens for the lowest chapter still in Play state.
 * That panel's callback destroys the reward view and calls the callback given to Play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrazyCompleteActor : MonoBehaviour
{
    private CharacterOnCrazyMap character;

    /// <summary>
    /// Seconds between effect spawns.
    /// </summary>
    private readonly float EFFECT_DELAY = 0.3f;

    private PanelCrazyRewardView rewardView;
    private GameObject completeEffect;

    private System.Action onEnd = () => { };

    public void Play (CharacterOnCrazyMap _character, float _delay, System.Action _onEnd)
    {
        character = _character;
        onEnd = _onEnd;

        StartCoroutine(Play_Coroutine(_delay, _onEnd));
    }

    private void Awake()
    {
        completeEffect = ResourceAssetService.Load<GameObject>("LobbyKit/Effect/CFXM4_Sign_Result");
        completeEffect.CreatePool(4);

        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CREATE_CRAZY_MAP, OnCreateCrazyMap);
    }

    private void OnDestroy()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CREATE_CRAZY_MAP, OnCreateCrazyMap);
        }
    }

    private IEnumerator Play_Coroutine(float _delay, System.Action _onEnd)
    {
        yield return new WaitForSeconds(_delay);

        // This block screen is closed in the MoveToRewardStage callback once the character has
        // arrived.
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

        OnEnd_PlayCompleteEffectAct();
    }

    private IEnumerator PlayCompleteEffectAct()
    {
        List<ItemStageMapBlock> _pathList = LobbyCrazyMgr.GetPathList();
        List<Vector3> _stagePosList = new List<Vector3>();

        for (int i = 0; i < _pathList.Count; i++)
        {
            // Only blocks with a positive stageNum count as stages.
            if (0 < _pathList[i].stageNum)
            {
                _stagePosList.Add(_pathList[i].transform.position);
            }
        }

        for (int i = 0; i < _stagePosList.Count; i++)
        {
            PrefabUtil.CreateGfx(completeEffect, _stagePosList[i]).RecycleAfter(0.8f);

            yield return new WaitForSeconds(EFFECT_DELAY);
        }

        OnEnd_PlayCompleteEffectAct();
    }

    private int FindCrazyChapterIdToCreate()
    {
        int chapterId = FindFrontChapterInNoClear();

        // 0 means no chapter is in Play state, so the current chapter id is used instead.
        if (chapterId == 0)
        {
            chapterId = G.LOBBY_CRA.id;
        }

        return chapterId;
    }

    private int FindFrontChapterInNoClear()
    {
        List<int> _noClearChaterList = new List<int>();

        for (int i = 0; i < G.LOBBY_CRA.crazyList.Count; i++)
        {
            int chapterId = G.LOBBY_CRA.crazyList[i];

            if (G.LOBBY_CRA.GetState(chapterId) == CrazyChapterState.Play)
            {
                _noClearChaterList.Add(chapterId);
            }
        }

        if (_noClearChaterList.Count == 0)
        {
            return 0;
        }

        // An ascending sort puts the smallest id first. For example, Play chapters [7, 3, 5] give
        // 3.
        _noClearChaterList.Sort();

        return _noClearChaterList[0];
    }

    private void OnEnd_PlayCompleteEffectAct()
    {
        character.MoveToRewardStage(() =>
        {
            PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

            // Storing the view here is what later lets OnCreateCrazyMap act.
            rewardView = PopupControl.OpenPopup(TYPE_POPUP.crazyRewardView) as PanelCrazyRewardView;
            rewardView.onClickClose = OnClickClose_RewardView;
        });
    }

    private void OnClickClose_RewardView()
    {
        // completeInfo is cleared before the new map is requested.
        DCrazyLobby.completeInfo = null;
        G.DispatchEvent(EventCreator.RequestCreatingCrazyMap(G.LOBBY_CRA.id));
    }

    /// <summary>
    /// Fires on every CREATE_CRAZY_MAP. Does nothing unless a reward view is open.
    /// </summary>
    private void OnCreateCrazyMap(EUIEvent _e)
    {
        if (rewardView == null)
        {
            return;
        }

        // Drops the character reference. The next Play call supplies it again.
        character = null;
        int curCrazyChapterId = FindCrazyChapterIdToCreate();
        PanelCrazyWorld panel = PopupControl.OpenPopup(TYPE_POPUP.crazyWorld) as PanelCrazyWorld;
        // The reward view stays open under the world panel until the panel's callback runs.
        panel.Init(curCrazyChapterId, () =>
        {
            rewardView.DestroyWithoutTween();
            rewardView = null;
            onEnd();
        });
    }
}
