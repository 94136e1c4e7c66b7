/*
 * Places the player's car model on the crazy map and moves it along the map's ordered list of
 * blocks. Init must run first: it registers the car-change listener and adds the CharacterFall
 * component, which receives the model when the model is built. Create loads the block list and
 * builds the model at one stage's block; SetCurPos stores that block's index in curPathIndex. The
 * two Move methods list the blocks between that index and a target. A coroutine then jumps through
 * them one at a time, dispatches an end event and calls the callback stored in onEnd.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterOnCrazyMap : MonoBehaviour
{
    private GameObject character;
    private JumpActor jumpActor;
    private CharacterFall fall;

    private Camera cam;

    /// <summary>
    /// Set by SetCurPos from the stage's block index, or -1 when no block has that stage number.
    /// GetPaths uses it as the starting block.
    /// </summary>
    private int curPathIndex = -1;
    private List<ItemStageMapBlock> pathList;
    /// <summary>
    /// Replaced on each Move call. The empty default lets Jump call it without a null check.
    /// </summary>
    private System.Action onEnd = () => { };

    public void Init()
    {
        AddListeners();

        fall = gameObject.AddComponent<CharacterFall>();
    }

    public void Create(Transform _crazyMap, int _stageIdForPos, Camera _cam)
    {
        // With stageLimit 0 nothing is set up, so cam, pathList and character stay unassigned.
        if (G.LOBBY_CRA.stageLimit == 0)
        {
            return;
        }

        cam = _cam;
        pathList = LobbyCrazyMgr.GetPathList();

        CreateCharacter(_crazyMap, _stageIdForPos);
    }

    public void SetPosToPrevStage()
    {
        // Puts the model on the block of the stage before the current one, so that MoveToCurStage
        // then jumps it forward onto the current stage.
        SetCurPos(G.LOBBY_CRA.stage.id - 1);
    }

    public void MoveToCurStage(System.Action _onEnd)
    {
        onEnd = _onEnd;

        List<Transform> pathsToStage = GetPathsToStage(G.LOBBY_CRA.stage.id);
        StartCoroutine(Jump(pathsToStage));
    }

    public void MoveToRewardStage(System.Action _onEnd)
    {
        onEnd = _onEnd;

        // The target is the last entry of the block list, so the walk runs from the current index
        // to the end of the list.
        List<Transform> paths = GetPaths(pathList.Count - 1);
        StartCoroutine(Jump(paths));
    }

    public void Show()
    {
        character.SetActive(true);
    }

    public void Hide()
    {
        character.SetActive(false);
    }

    public void MoveOutOfScreen()
    {
        // Moves the model far above the scene instead of deactivating it, so the object stays
        // active.
        character.transform.position = new Vector3(0f, 10000f, 0f);
    }

    public Vector3 GetCharacterPos()
    {
        return character.transform.position;
    }

    public GameObject GetCharacter()
    {
        return character;
    }

    public void Fall(Vector3 _from, Vector3 _to, float _duration, System.Action _onEnd)
    {
        fall.Fall(_from, _to, _duration, _onEnd);
    }

    private void SetCurPos(int _stageID)
    {
        // When FindIndex finds no match it returns -1, and the model keeps its position and
        // facing.
        curPathIndex = GetPathIndex(_stageID);

        if (curPathIndex == -1)
        {
            return;
        }

        character.transform.position = pathList[curPathIndex].transform.position;

        // Turns the model toward the following block so it faces along the path. On the last block
        // its rotation is left as it was.
        int nextPathIndex = curPathIndex + 1;

        if (nextPathIndex < pathList.Count)
        {
            SetDirection(pathList[nextPathIndex].transform.position);
        }
    }

    /// <summary>
    /// Jumps run one after another. Each one waits frame by frame until the JumpActor callback sets
    /// the flag. The flag is cleared before the next jump so that the next wait doesn't end at
    /// once.
    /// </summary>
    private IEnumerator Jump(List<Transform> _pathList)
    {
        bool _arriveOnPath = false;

        for (int i = 0; i < _pathList.Count; i++)
        {
            SetDirection(_pathList[i].position);

            jumpActor.Jump(_pathList[i], 1.0f, 0.5f, () =>
            {
                _arriveOnPath = true;
            });

            while (true)
            {
                if (_arriveOnPath)
                {
                    _arriveOnPath = false;
                    break;
                }

                yield return null;
            }
        }

        // The event is dispatched only after the last jump has landed, and it comes before the
        // caller's callback.
        G.DispatchEvent(EventCreator.MoveEndCharacterOnCrazyMap());
        onEnd();
    }

    private void OnDestroy()
    {
        RemoveListeners();
    }

    private void CreateCharacter(Transform parent, int stageIdForPos)
    {
        CreateCharacter_OnLoad(true, parent, stageIdForPos);
    }

    private void CreateCharacter_OnLoad(bool success, Transform parent, int stageIdForPos)
    {
        if (!success)
        {
            return;
        }

        // On a rebuild this removes the previous model before its replacement is created.
        Destroy(character);
        character = ResourceAssetService.CreateGameObject(null, PrefabUtil.GetCarModel(G.ME.car.mid, TYPE_CP_MODEL.panel), AssetBundleSettings.instance.GetCarBundleName(G.ME.car.mid));
        character.transform.parent = parent;
        character.transform.localRotation = Quaternion.identity;
        character.transform.localScale = SceneLobby.CHARACTER_SCALE;
        character.SetLayer(5);

        // fall is added in Init, so Init must have run before this line.
        fall.SetCharacter(character);

        // Positioning happens before JumpActor and the click button are added, so the model
        // appears at its block straight away.
        SetCurPos(stageIdForPos);
        jumpActor = character.AddComponent<JumpActor>();

        ObjectButton solvonorButton = character.AddComponent<ObjectButton>();
        solvonorButton.Init(null, cam, OnClick_Character);

        SendCharacterCreationEvent();
    }

    private void SendCharacterCreationEvent()
    {
        G.DispatchEvent(EventCreator.CreateLobbySolvonor(LobbySceneType.Crazy, character));
    }

    private void AddListeners()
    {
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_SOLVONOR_ON_UI, OnChangeMyCharacterOnUI);
    }

    private void RemoveListeners()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_MY_SOLVONOR_ON_UI, OnChangeMyCharacterOnUI);
        }
    }

    private int GetPathIndex(int _stageID)
    {
        return pathList.FindIndex(e => e.stageNum == _stageID);
    }

    private List<Transform> GetPathsToStage(int _stageID)
    {
        int pathIndex = GetPathIndex(_stageID);
        return GetPaths(pathIndex);
    }

    private List<Transform> GetPaths(int _targetPathIndex)
    {
        // The local copy shadows the field, and the loop reads only this copy.
        int curPathIndex = this.curPathIndex;
        // Gives +1 or -1, and the target must differ from the current index because the divisor is
        // their gap. For example, current 2 and target 5 give direction 1 and start 3, so the loop
        // adds 3, 4, 5 and stops at 6. Current 5 and target 2 add 4, 3, 2.
        int direction = (_targetPathIndex - curPathIndex) / Mathf.Abs(_targetPathIndex - curPathIndex);
        int start = curPathIndex + direction;
        List<Transform> result = new List<Transform>();

        for (int i = start; i != _targetPathIndex + direction; i += direction)
        {
            result.Add(pathList[i].transform);
        }

        return result;
    }

    private void SetDirection(Vector3 _targetPos)
    {
        Vector3 direction = _targetPos - character.transform.position;

        if (Vector3.zero == direction)
        {
            return;
        }

        // Flattening the offset makes the model turn only around the vertical axis, with no tilt
        // toward higher or lower blocks.
        direction.y = 0f;

        Vector3 lookPoint = character.transform.position + direction;
        character.transform.LookAt(lookPoint);
        // The extra half turn after LookAt leaves the model's back axis pointing at the target, so
        // its modelled front faces the direction of travel.
        character.transform.Rotate(Vector3.up, 180f);
    }

    private void OnChangeMyCharacterOnUI(EUIEvent _e)
    {
        if (null == character)
        {
            return;
        }

        // Rebuilds under the same parent at the current stage, which loads the newly chosen car
        // model.
        CreateCharacter(character.transform.parent, G.LOBBY_CRA.stage.id);
    }

    private void OnClick_Character()
    {
        G.DispatchEvent(EventCreator.ClickCharacterOnCrazyMap());
    }
}
