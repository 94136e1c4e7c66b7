/*
 * Sets up the stage map's reaction objects and moves the character along the map's paths. Create
 * replaces any existing manager object. Init then turns the map's ItemStageMapBlock objects into a
 * position list ordered by path order, places the character on it and prepares the boss. Move
 * events from G.ED pass through GetTargetPathOrders, which lists the 1-based path orders between
 * curPathOrder and the target. The character reports each order it reaches, so curPathOrder tracks
 * it. The pumpkin act uses the same list to run from the current path to the last one, so
 * CreatePumpkin must run before PlaySolvonorStoneSendAct.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 스테이지맵.
/// </summary>
/// <remarks>
/// 유의사항 및 제한사항:
/// - MonoBehaviour 상속클래스를 동적으로 AddComponent 하면 GetComponent와 GetComponentInChildren관련 오류발생.
///   해결방법: GameObject를 생성후 AddComponent하지 말고 "new GameObject().AddComponent<>()"이런 식으로 사용한다.
/// </remarks>
public class ReactionObjOnStageMapMgr : MonoBehaviour
{
    /// <summary>
    /// Details of the latest move request, read when the character finishes moving; replaced on
    /// every move event.
    /// </summary>
    private TargetPathInfo targetPathInfo;
    /// <summary>
    /// World positions of all path blocks, where the index is the path order minus 1.
    /// </summary>
    private List<Vector3> allPathPosList;

    private BossOnStageMap boss;
    private CharacterOnStageMap solvonor;
    private PumpkinOnStageMap pumpkin;

    private readonly float FALL_DURATION = 0.35f;   // 호박 낙하 시간
    private readonly float FALL_HEIGHT = 2.0f;		// 호박 낙하 높이
    private readonly string PUMPKIN_PATH = "LobbyKit/Pumpkin";

    /// <summary>
    /// 1-based path order the character stands on. It is updated on each arrival, so an interrupted
    /// move leaves it at the last path reached.
    /// </summary>
    private int curPathOrder = 1;

    public static ReactionObjOnStageMapMgr Create(int _curPathOrder)
    {
        Transform stageMap = GameObject.Find("_Track").transform;
        return Create(stageMap, _curPathOrder);
    }

    public static ReactionObjOnStageMapMgr Create(Transform _parent, int _curPathOrder)
	{
		// Only one manager is kept by name. The old one is destroyed at once, so its OnDestroy
		// removes its listener before the new one registers.
		GameObject go = GameObject.Find("ReactionObjOnStageMapMgr");
        if (null != go)
        {
            DestroyImmediate(go);
        }

        // Awake runs inside AddComponent, so the event listener is registered before Init has
        // built the paths.
        ReactionObjOnStageMapMgr mgr = new GameObject().AddComponent<ReactionObjOnStageMapMgr>();
		mgr.name = "ReactionObjOnStageMapMgr";
		mgr.Init(_parent, _curPathOrder);
		return mgr;
	}

    public void ShowCharacter()
    {
        solvonor.Show();
    }

    public void HideCharacter()
    {
        solvonor.Hide();
    }

    /// <summary>
    /// 호박 생성.
    /// </summary>
    public void CreatePumpkin()
    {
        // The pumpkin is placed in the character's parent with the character's rotation and starts
        // from the character's current path order.
        pumpkin = ResourceAssetService.CreateGameObject(PUMPKIN_PATH).GetComponent<PumpkinOnStageMap>();
        // 호박 세팅
        pumpkin.transform.parent = solvonor.transform.parent;
        pumpkin.transform.rotation = solvonor.transform.rotation;
        pumpkin.Init(curPathOrder, allPathPosList);
    }

	/// <summary>
	/// 큐비와 호박 이벤트 시작
	/// </summary>
	public void PlaySolvonorStoneSendAct()
	{
		pumpkin.Fall(() => 
		{
			int pathCount = allPathPosList.Count;
			// The target is the last path order, so the pumpkin runs from curPathOrder to the end.
			// With 10 paths and curPathOrder 3 this gives orders 4 to 10.
			List<int> targetOrderList = GetTargetPathOrders(pathCount);
            List<Vector3> targetPosList = new List<Vector3>();
            foreach (int order in targetOrderList)
            {
                targetPosList.Add(GetPathPos(order));
            }

            // 0.05 s per step, so the 7 steps in the example above take 0.35 s.
            float duration = 0.05f * targetOrderList.Count;
			pumpkin.Move(targetOrderList, targetPosList, duration, () => 
			{
				// The stone is sent to the boss only after the pumpkin has reached the last path.
				pumpkin.SendSolvonorStoneToBoss(boss.transform);
			});
		});
	}

    /// <summary>
    /// 캐릭터 낙하.
    /// </summary>
    /// 낙하시키는 로직은 한곳에만 있음(CharacterOnStageMap). 이곳을 추상화시킴.
    public void FallCharacter(System.Action _onEnd)
    {
        Transform character = solvonor.GetCharacter();
        Vector3 srtPos = character.position;
        // The character starts FALL_HEIGHT (2) above where it stands and lands back on the same
        // spot after FALL_DURATION (0.35 s).
        Vector3 srcPos = new Vector3(srtPos.x, srtPos.y + FALL_HEIGHT, srtPos.z);
        Vector3 dstPos = srtPos;
        solvonor.Fall(srcPos, dstPos, FALL_DURATION, () =>
        {
            _onEnd();
        });
    }

	void Awake()
	{
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.MOVE_CHARACTER_ON_STAGE_MAP, OnMoveCharacterOnStageMap);
    }

    void OnDestroy()
    {
		if (null != G.ED)
		{
        	G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.MOVE_CHARACTER_ON_STAGE_MAP, OnMoveCharacterOnStageMap);
        }
    }

    private void Init(Transform _stageMap, int _curPathOrder)
    {
        // Path positions must exist before the character is created, because it is placed from
        // allPathPosList.
        curPathOrder = _curPathOrder;
        InitCharacterPaths(_stageMap);
        solvonor = CharacterOnStageMap.Create(_stageMap, _curPathOrder, allPathPosList);
        InitBoss(_stageMap);
    }

    private void InitBoss(Transform _stageMap)
    {
        var deco = _stageMap.Find("_Deco");
        boss = deco.GetComponentInChildren<BossOnStageMap>();
        boss.Init();
    }

    private void InitCharacterPaths(Transform _stageMap)
    {
        List<ItemStageMapBlock> paths = FindPaths(_stageMap);
        allPathPosList = new List<Vector3>();
        foreach(ItemStageMapBlock path in paths)
        {
            allPathPosList.Add(path.transform.position);
        }
    }

    private List<ItemStageMapBlock> FindPaths(Transform _stageMap)
    {
        List<ItemStageMapBlock> blocks = new List<ItemStageMapBlock>(_stageMap.GetComponentsInChildren<ItemStageMapBlock>());
        blocks.Sort(delegate(ItemStageMapBlock _a, ItemStageMapBlock _b) 
        {
			// When either block has pathOrder 0, the pair is ordered by stageNum. Otherwise it is
			// ordered by pathOrder, ascending, so a block's list index matches its path order
			// minus 1.
			if (_a.pathOrder == 0 || _b.pathOrder == 0 )
			{
				return _a.stageNum - _b.stageNum;
			}
			// pathOrder를 sort조건으로 사용하는 코드.
            return _a.pathOrder - _b.pathOrder;
        });
        return blocks;
    }

	class TargetPathInfo
	{
		public System.Action<int> onMoveEnd = (_stageID) => {};
		public int order;
		public int stageID;
		public bool usable;
	}

    private void OnMoveCharacterOnStageMap(EUIEvent _e)
    {
		// 모든 Extra Stage는 ID가 같으나 pathOrder가 다름.
		// 처음 Extra Stage에 pathOrder를 유효하게 설정해도 이후에오는 event에는 pathOrder값이 없음.
		// pathOrder을 참조하던 곳이 stageID을 참조하게 바꿈.
		
        //input (_pathOrder sorted all paths): 7,6,5,4
        //before setting: curPathOrder = 3

        //case "_case: curPathOrder < _pathOrder": 3 -> 4
        //after  setting: curPathOrder = 4
        //after  moving : curPathOrder = 4 -> 5 -> 6 -> 7

        //case "_case: _pathOrder < curPathOrder": 5 -> 2
        //after  setting: curPathOrder = 2
        //after  moving : curPathOrder = 5 -> 3 -> 2

		int targetPathOrder = _e.pathOrder;
		// A pathOrder of 0 means the event carries none, so the stage ID is used as the path
		// order.
		if (targetPathOrder == 0)
		{
			targetPathOrder = _e.stageID;
		}
					
		targetPathInfo = new TargetPathInfo();
		targetPathInfo.order = targetPathOrder;
		targetPathInfo.stageID = _e.stageID;
		targetPathInfo.usable = _e.usable;
		targetPathInfo.onMoveEnd = _e.onMoveEnd;
		
        List<int> targetPathOrders = GetTargetPathOrders(targetPathOrder);
        List<Vector3> targetPosList = new List<Vector3>();
        foreach (int order in targetPathOrders)
        {
            targetPosList.Add(GetPathPos(order));
        }

        // 0.12 s per path step, so 4 steps take 0.48 s.
        float duration = 0.12f * targetPathOrders.Count;
        solvonor.Move(targetPathOrders, targetPosList, _e.immediately, duration, OnArriveAtPath, OnCharacterMoveEnd);
    }

    private void OnArriveAtPath(int _pathOrder)
    {
        curPathOrder = _pathOrder;
    }

    private void OnCharacterMoveEnd()
    {
        // The callback runs only for a usable move to a stage with a positive ID. A stage ID of 0
        // ends the move without a callback.
        if (targetPathInfo.usable && 0 < targetPathInfo.stageID)
        {
            targetPathInfo.onMoveEnd(targetPathInfo.stageID);
        }
    }

    private List<int> GetTargetPathOrders(int _targetPathOrder)
    {
        int increment = 1; // 증가
        // Moves toward lower orders step by -1. An equal target steps by +1 but stops at once,
        // giving just curPathOrder.
        if (_targetPathOrder < curPathOrder)
        {
            increment = -1; // 감소
        }

        List<int> orders = new List<int>();
        // The loop always reaches the target, because it steps toward it by one, and the target
        // itself is included. For example, curPathOrder 3 and target 5 give 3,4,5.
        for (int order = curPathOrder; ; order += increment)
        {
            if (order == _targetPathOrder)
            {
                orders.Add(order);
                break;
            }

            orders.Add(order);
        }

        // 정방향 이동의 경우, 처음 위치는 무시
        if (curPathOrder < _targetPathOrder)
        {
            // Forward: 3,4,5 becomes 4,5, because the character already stands on 3.
            orders.Remove(curPathOrder);
        }

        // 역방향 이동의 경우, 캐릭터가 처음 위치에 있으면 처음 위치는 무시
        if (_targetPathOrder < curPathOrder && IsCharacterOnCurPath())
        {
            // Backward: 5,4,3,2 drops 5 only when the character already stands on 5. If it is
            // between paths, it first walks back to 5.
            orders.Remove(curPathOrder);
        }

        return orders;
    }

    // 캐릭터가 현재 위치에 있는지 계산.
    private bool IsCharacterOnCurPath()
    {
        // A distance under 0.01 counts as on the path. Otherwise the path point is taken into
        // solvonor's local space. A point behind it (local z < 0) means not on the path; anywhere
        // else counts as on it.
        Vector3 curPathPos = GetPathPos(curPathOrder);
        if (Vector3.Distance(solvonor.transform.position, curPathPos) < 0.01f)
        {
            return true;
        }

        Vector3 localPos = solvonor.transform.InverseTransformPoint(curPathPos);
        if (localPos.z < 0)
        {
            return false;
        }

        return true;
    }

    private Vector3 GetPathPos(int _order)
    {
        // Path orders are 1-based, so order 1 reads index 0.
        int index = _order - 1;
        return allPathPosList[index];
    }
}
