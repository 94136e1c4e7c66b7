/*
 * Lobby object button that also runs its click when the gatcha button click event fires, with the
 * same block, animation and delay as a direct press.
 */
using UnityEngine;

public class GatchaObjButton : ObjectButton {

    protected override void AddEventLisenters()
    {
        base.AddEventLisenters();
        // Added alongside the base popup-tween listener and removed in the matching override.
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_GATCHA_BTN, OnClickGatchaBtn);
    }

    protected override void RemoveEventLisenters()
    {
        base.RemoveEventLisenters();
        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_GATCHA_BTN, OnClickGatchaBtn);
    }

    void OnClickGatchaBtn(EUIEvent _e)
    {
        OnClick();
    }
}
