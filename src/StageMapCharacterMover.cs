/*
 * Walks a character along a list of path positions using an iTween value tween. Init snaps the
 * character to its path and faces it toward the next one. Move either snaps to the end or tweens a
 * distance from 0 to the total flat path length. GetMoveParam precomputes cumulative distances and
 * per-waypoint directions. OnUpdateMove uses them each frame to snap onto each reached waypoint,
 * report its order and step onward. SetDirection turns the character 180 degrees after LookAt, so
 * movement uses -forward throughout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 스테이지맵 캐릭터 무브.
/// </summary>
/// <remarks>
/// 스테이지맵 캐릭터 무브.
/// </remarks>
public class StageMapCharacterMover : MonoBehaviour
{
    private class MoveParam
    {
        public List<int> targetPathOrderList;
        public List<Vector3> targetPathPosList;
        public List<Vector3> targetPathDirList = new List<Vector3>();
        public List<float> targetPathDistanceList = new List<float>();

        public Action<int> onArriveAtPath;
        public Action onMoveEnd;
    }

    private const string TWEEN_MOVE = "Tween_Character_Move";

    /// <summary>
    /// Index into the moveParam lists of the next waypoint not yet reached.
    /// </summary>
    private int targetPathIndex;

    private int curPathOrder;
    /// <summary>
    /// Tween value at the previous update, so each frame moves only by the difference.
    /// </summary>
    private float oldMoveDistance;

    private Transform character;
    private MoveParam moveParam;

    public void Init(Transform _character, int _curPathOrder, List<Vector3> _allPathPosList)
    {
        character = _character;
        curPathOrder = _curPathOrder;
        // Path orders are 1-based, so order 1 is index 0.
        character.position = _allPathPosList[curPathOrder - 1];

        Vector3 targetPathPos = Vector3.zero;
        // The next path is at index curPathOrder. On the last path, the facing point is
        // extrapolated one step past the end: an end at (4,0,0) after (3,0,0) gives (5,0,0). That
        // case needs at least two paths.
        if (curPathOrder < _allPathPosList.Count)
        {
            targetPathPos = _allPathPosList[curPathOrder];
        }
        else
        {
            Vector3 endPathPos = _allPathPosList[_allPathPosList.Count - 1];
            Vector3 endBeforePathPos = _allPathPosList[_allPathPosList.Count - 1 - 1];
            targetPathPos = endPathPos + (endPathPos - endBeforePathPos);
        }
        SetDirectionByPathPos(targetPathPos);
    }

    public void ChangeCharacter(Transform _character)
    {
        character = _character;
    }

    /// <summary>
    /// 캐릭터의 지정된 위치로 이동
    /// </summary>
    public void Move(List<int> _targetPathOrderList, List<Vector3> _targetPathPosList, bool _immediately, float _duration, Action<int> _onArriveAtPath, Action _onMoveEnd)
    {
        StopMoving();

        Vector3 targetPathPos = _targetPathPosList[_targetPathPosList.Count - 1];
        // 목표 위치와 캐릭터 위치가 동일할 경우
        if (Vector3.Distance(character.transform.position, targetPathPos) < 0.01f)
        {
            character.transform.position = targetPathPos;
            StartCoroutine(DoAfterDelay(0.2f, () => { _onMoveEnd(); })
            );
            return;
        }

        // 목표 위치가 캐릭터 위치와 다를 경우
        targetPathIndex = 0;
        moveParam = GetMoveParam(_targetPathOrderList, _targetPathPosList, _onArriveAtPath, _onMoveEnd);

        // Immediate moves jump to the last waypoint and report only that arrival, not the ones in
        // between.
        if (_immediately)
        {
            targetPathIndex = moveParam.targetPathOrderList.Count - 1;
            Vector3 targetPos = moveParam.targetPathPosList[targetPathIndex];
            character.transform.position = targetPos;
            SetDirection(moveParam.targetPathDirList[targetPathIndex]);
            OnArriveAtPath(targetPathIndex);
            moveParam.onMoveEnd();
            return;
        }
        
        oldMoveDistance = 0;
        // The tween value runs from 0 to the total cumulative distance, and OnUpdateMove maps it
        // back to waypoints.
        float moveDistance = moveParam.targetPathDistanceList[moveParam.targetPathDistanceList.Count - 1];
        // Faces the first waypoint before the tween starts.
        SetDirectionByPathPos(moveParam.targetPathPosList[0]);
        iTween.ValueTo
        (
            this.gameObject,
            iTween.Hash
            (
                "name", TWEEN_MOVE,
                "from", 0,
                "to", moveDistance,
                "time", _duration,
                "easetype", iTween.EaseType.linear,
                "onupdate", "OnUpdateMove",
                "onupdatetarget", this.gameObject,
                "oncomplete", "OnCompleteMove",
                "oncompletetarget", this.gameObject
            )
        );
    }

    private void SetDirectionByPathPos(Vector3 _targetPathPos)
    {
        Vector3 dir = (_targetPathPos - character.transform.position);
        dir.y = 0;
        SetDirection(dir);
    }

    private void SetDirection(Vector3 _dir)
    {
        Vector3 lookAtPos = character.transform.position + _dir;
        character.transform.LookAt(lookAtPos);
        // After the flip, transform.forward points away from _dir, which is why movement and the
        // single-step case use -forward.
        character.transform.Rotate(Vector3.up, 180);
    }

    private MoveParam GetMoveParam(List<int> _targetPathOrderList, List<Vector3> _targetPathPosList, Action<int> _onArriveAtPath, Action _onMoveEnd)
    {
        MoveParam param = new MoveParam();
        param.targetPathOrderList = _targetPathOrderList;
        param.targetPathPosList = _targetPathPosList;
        param.onArriveAtPath = _onArriveAtPath;
        param.onMoveEnd = _onMoveEnd;

        // Distances ignore height, so slopes add nothing. For example, a start at (0,0,0) with
        // targets (1,0,0) and (1,3,2) gives cumulative distances 1 and 3.
        Vector3 srcPos = character.transform.position;
        srcPos.y = 0.0f;
        float moveDistance = 0.0f;
        for (int index = 0; index < _targetPathPosList.Count; ++index)
        {
            Vector3 dstPos = _targetPathPosList[index];
            dstPos.y = 0.0f;
            moveDistance += Vector3.Distance(srcPos, dstPos);
            param.targetPathDistanceList.Add(moveDistance);

            Vector3 dir = Vector3.zero;
            // Each waypoint's direction points to the next waypoint; the last one reuses the
            // previous direction.
            if (index == _targetPathPosList.Count - 1)
            {
                if (_targetPathPosList.Count == 1) // 한 칸 이동의 경우, 캐릭터 전방으로 dir을 설정
                {
                    // Passing -forward to SetDirection keeps the current facing after its 180
                    // degree turn.
                    dir = -character.transform.forward;
                }
                else // 그렇지 않을 경우, 이전 칸의 dir을 설정
                {
                    dir = param.targetPathDirList[param.targetPathDirList.Count - 1];
                }
            }
            else
            {
                Vector3 srcPathPos = param.targetPathPosList[index];
                Vector3 dstPathPos = param.targetPathPosList[index + 1];
                dir = dstPathPos - srcPathPos;
                dir.y = 0;
            }
            param.targetPathDirList.Add(dir);
            srcPos = dstPos;
        }

        return param;
    }

    private void StopMoving()
    {
        targetPathIndex = 0;
        iTween.StopByName(TWEEN_MOVE);
    }

    private void OnUpdateMove(float _curMoveDistance)
    {
        // 이동 중, targetPathDistanceList의 마지막에 도달했을 경우 무시
        if (moveParam.targetPathDistanceList.Count - 1 < targetPathIndex)
        {
            return;
        }

        // The next waypoint has been reached or passed. With distances [1,3] and value 1.2, the
        // search stops at 3 and picks index 0. The character snaps to waypoint 0, faces its
        // direction and then moves the remaining 0.2. If one frame passes several waypoints, only
        // the last one passed is reported.
        if (moveParam.targetPathDistanceList[targetPathIndex] <= _curMoveDistance)
        {
            int index = 0;
            for (int i = 0; i < moveParam.targetPathDistanceList.Count; ++i)
            {
                // An exact match picks that waypoint; otherwise the waypoint before the first
                // larger distance is picked.
                if (moveParam.targetPathDistanceList[i] == _curMoveDistance)
                {
                    index = i;
                    break;
                }
                else if (_curMoveDistance < moveParam.targetPathDistanceList[i])
                {
                    index = i - 1;
                    break;
                }
            }

            Vector3 pos = moveParam.targetPathPosList[index];
            character.transform.position = pos;

            Vector3 dir = moveParam.targetPathDirList[index];
            SetDirection(dir);
            oldMoveDistance = moveParam.targetPathDistanceList[index];
            OnArriveAtPath(index);
            targetPathIndex = index + 1;

            // Stops after the last waypoint so the character does not move past the end.
            if (moveParam.targetPathOrderList.Count <= targetPathIndex)
            {
                return;
            }
        }

        float moveValue = _curMoveDistance - oldMoveDistance;
        // -1f : slope에서 앞이 위로 올라갔을때 뒷쪽이 아래로 내려가는 현상 방지
        Vector3 addPos = -1f * character.transform.forward * moveValue;
        character.transform.position += addPos;

        RaycastHit hit;
        // Casts 2 units down from 1 unit above the character and sets its height to the ground
        // hit. With no hit, the height is left as is.
        if (Physics.Raycast(character.transform.position + Vector3.up, Vector3.down, out hit, 2f))
        {
            character.transform.position = new Vector3(character.transform.position.x,
                                                          hit.point.y,
                                                          character.transform.position.z);
        }

        oldMoveDistance = _curMoveDistance;
    }

    private void OnCompleteMove()
    {
        targetPathIndex = 0;
        oldMoveDistance = 0f;
        // Resets progress and reports the end of the move to the caller.
        moveParam.onMoveEnd();
    }

    private void OnArriveAtPath(int _arrivedPathIndex)
    {
        // Converts a list index to its path order before reporting it.
        curPathOrder = moveParam.targetPathOrderList[_arrivedPathIndex];
        moveParam.onArriveAtPath(curPathOrder);
    }

    IEnumerator DoAfterDelay(float _delay, Action _do)
    {
        yield return new WaitForSeconds(_delay);
        _do();
    }
}
