/*
 * Shows a waiting screen. Each time the app returns from a pause, it counts down and then opens a
 * purchase error popup whose single OK button sends the player to the title scene.
 */
using System.Collections;

using UnityEngine;

public class CommonLoadingStorePanel : BasePanel
{
    protected override void InitPanel()
    {
        autoStartTween = false;

        base.InitPanel();

        // before LazyStart
        BeforeLazyStart();

        SetActiveChildren();

        // lazy start
        LazyStart();
    }

    void OnApplicationPause(bool _paused)
    {
        if (_paused)
        {
            // The coroutine is started by name so that it can be stopped by name. Pausing cancels
            // the count, and resuming starts a fresh one.
            StopCoroutine("DoWaitStoreEvent");
        }
        else
        {
            StartCoroutine("DoWaitStoreEvent");
        }
    }

    IEnumerator DoWaitStoreEvent()
    {
        int timeCount = 25;
        // Counts timeCount from 25 down to 0, which is 26 one-second waits.
        while (timeCount >= 0)
        {
            timeCount--;
            yield return new WaitForSeconds(1f);
        }

        PopupControl.OpenErrorPopup()
            .SetType(TYPE_ERROR_MSG.purchase)
            .SetConfirmCallback(OnConfirm_Restart, true)
            .Init();
    }

    void OnConfirm_Restart(bool _yn)
    {
        SceneChanger.ChangeToTitle();
    }
}
