using UnityEngine;

/// <summary>
/// Shows the "new" badge for completed solvonor collections.
/// </summary>
public class InvenSolvonorObjButton : NoticeObjectButton {

    protected override SolvonorEventType GetNoticeEventType()
    {
        return SolvonorEventType.CHANGE_NEW_COMPLETED_COLLECTION_NUM_SOLVONOR;
    }
}
