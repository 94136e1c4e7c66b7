/*
 * Shows info widgets over the top-rank podiums: Awake hides every widget, and Init hides every
 * pivot, then for each user enables a widget, binds it to that user, pivot and camera, and shows
 * the pivot.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaceTopRankInfoManager : MonoBehaviour
{
    [SerializeField]
    private List<Transform> pivotList;
    [SerializeField]
    private List<StageMapFriendInfo> userInfoList;

    public void Init(List<DUser> _userInfos, Camera _targetCam)
    {
        for (int i = 0; i < pivotList.Count; ++i)
            pivotList[i].gameObject.SetActive(false);

        if (_userInfos.IsNullOrEmpty())
            return;

        // Both lists are indexed by user position, so each needs at least as many entries as
        // users.
        for (int i = 0; i < _userInfos.Count; ++i)
        {
            NGUITools.SetActive(userInfoList[i].gameObject, true);
            userInfoList[i].Init(null, _userInfos[i], pivotList[i], _targetCam);
            pivotList[i].gameObject.SetActive(true);
        }
    }

    private void Awake()
    {
        for (int i = 0; i < userInfoList.Count; ++i)
            NGUITools.SetActive(userInfoList[i].gameObject, false);
    }
}
