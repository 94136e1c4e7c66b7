/*
 * Lobby object button whose new-badge tracks the completed pet collection count.
 */
using UnityEngine;

public class InvenPetObjButton : NoticeObjectButton
{

    protected override SolvonorEventType GetNoticeEventType()
    {
        return SolvonorEventType.CHANGE_NEW_COMPLETED_COLLECTION_NUM_PET;
    }
}
