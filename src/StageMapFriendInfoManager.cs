/*
 * Creates up to five friend icons for the current chapter, one per stage that a friend last
 * cleared. Init makes a manager under the stage map and indexes friends by finalClearedStageId.
 * For each chapter stage with a matching friend, it places an icon on that stage's block. The
 * icons are parented elsewhere, so the manager toggles and destroys them itself.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 스테이지맵 상의 친구 정보 표시 매니저
/// </summary>
/// 역할
/// - 스테이지맵 상의 친구 정보 표시 제어
/// 책임
/// - FRIEND_INFO_MAX_NUM에 정의된 값 이상으로 친구 정보 표시 방지
/// 
/// 요구사항
/// - PanelMapStage에서 Btn_sight_all를 누르면 화살표 아이콘이 UI하단 목록에서 맵 위치에 표시된다.

public class StageMapFriendInfoManager : MonoBehaviour
{
    // field: private

    private readonly int FRIEND_INFO_MAX_NUM = 5;

    /// <summary>
    /// Icons live under _itemParent, not under this object.
    /// </summary>
    private List<StageMapFriendInfo> friendInfoList = new List<StageMapFriendInfo>();

    public static StageMapFriendInfoManager Init(Transform _stageMap, List<LobbyStageMapBlock> _stageBlockList, Camera _targetCam, Transform _itemParent)
    {
        StageMapFriendInfoManager manager = new GameObject().AddComponent<StageMapFriendInfoManager>();
        manager.name = "StageMapFriendInfos";

        manager.transform.parent = _stageMap;
        manager.transform.localPosition = Vector3.zero;

        manager.CreateStageMapFriendInfos(_stageBlockList, _targetCam, _itemParent);
        return manager;
    }
    
    public void SetActive(bool _enabled)
    {
        for (int i = 0; i < friendInfoList.Count; ++i)
        {
            friendInfoList[i].gameObject.SetActive(_enabled);
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < friendInfoList.Count; ++i)
        {
            // Skips icons that have already been destroyed elsewhere.
            if (null == friendInfoList[i])
            {
                continue;
            }

            Destroy(friendInfoList[i].gameObject);
        }
    }

    private void CreateStageMapFriendInfos(List<LobbyStageMapBlock> _stageBlockList, Camera _targetCam, Transform _parent)
    {
        List<DUserFriend> friendInfos = GetFriendInfos();
        Dictionary<int, DUserFriend> friendInfoDict = new Dictionary<int, DUserFriend>();
        for (int i = 0; i < friendInfos.Count; ++i)
        {
            // One friend per stage: the first friend listed with a given cleared stage keeps it.
            if (friendInfoDict.ContainsKey(friendInfos[i].finalClearedStageId))
            {
                continue;
            }
            
            friendInfoDict.Add(friendInfos[i].finalClearedStageId, friendInfos[i]);
        }

        GameObject obj = ResourceAssetService.Load<GameObject>("LobbyKit/UI/StageMapFriendInfo");

        int firstStageID = GetFirstStageID(G.chapterId);
        int lastStageID = GetLastStageID(G.chapterId);
        int stageBlockIndex = 0;
        // Stages are visited from the lowest ID, so with more than five candidates the icons go to
        // the lowest stage IDs.
        for (int stageID = firstStageID; stageID <= lastStageID; ++stageID)
        {
            if (FRIEND_INFO_MAX_NUM == friendInfoList.Count)
            {
                break;
            }

            if (friendInfoDict.ContainsKey(stageID))
            {
                StageMapFriendInfo info = ResourceAssetService.Instantiate(obj).GetComponent<StageMapFriendInfo>();
                info.Init(_parent, friendInfoDict[stageID], _stageBlockList[stageBlockIndex].transform, _targetCam);
                friendInfoList.Add(info);
            }
            // Advances for every stage ID, so block i must belong to stage firstStageID + i.
            ++stageBlockIndex;
        }
    }
    
    private List<DUserFriend> GetFriendInfos()
    {
        List<DUserFriend> infos = G.FRIENDS.GetGameUsers();
        return infos;
    }

    private int GetFirstStageID(int _chapterID)
    {
        // Ten stages per chapter, so chapter 3 spans stages 21 to 30.
        return ((_chapterID - 1) * 10) + 1;
    }

    private int GetLastStageID(int _chapterID)
    {
        return ((_chapterID - 1) * 10) + 10;
    }
}
