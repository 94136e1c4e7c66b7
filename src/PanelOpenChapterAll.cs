/*
 * Asks the server to unlock all stages behind a mini loading popup. On success the panel closes
 * with a tween; on error only the loading popup is hidden and the panel stays open.
 */
using System.Collections.Generic;

using UnityEngine;

public class PanelOpenChapterAll : BasePanel
{
    private void ProcdOpen()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        GSApi.impl.UnlockAllStage(ProcdOpen_Complete, ProcdOpen_Error);
    }

    private void ProcdOpen_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
    }

    private void ProcdOpen_Complete(Dictionary<string, object> _json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);

        DestroyWithTween();
    }

    ///////////////////////////////////////////////////

    public void OnClick_Open()
    {
        ProcdOpen();
    }

    public void OnClick_Close()
    {
        DestroyWithTween();
    }
}
