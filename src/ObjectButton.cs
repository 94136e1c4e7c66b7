/*
 * Links a 3D lobby object to a 2D UI button: Init stores the camera, callback and button, then
 * each Update while active projects the object's position to the screen and moves the 2D button
 * there. A click blocks the screen, dispatches a click event, plays the click animation when a
 * LobbyBtnAnimation is present, and runs the callback after a delay, unblocking first. The click
 * animation returns to idle when a popup finishes its opening tween.
 */
using UnityEngine;
using System;

public class ObjectButton : MonoBehaviour {

    /// <summary>
    /// World-space drop applied before projection, so the 2D button sits 0.65 units below the
    /// object's origin.
    /// </summary>
    readonly float Y_PADDING = -0.65f;

    Vector2 btn2dOffset = Vector2.zero;
    bool isActive;
    bool gotoIdle;

    UIButton btn2D;
    Camera objCam;
    Collider col;

    /// <summary>
    /// Starts far from any real screen point so the first Update positions the button.
    /// </summary>
    Vector3 curTargetPosOnScreen = new Vector3(float.MaxValue, float.MaxValue, 0);
    Action onClick = () => { };

    LobbyBtnAnimation btnAni;

    public virtual void Init(UIButton _btn2D, Camera _objCam, Action _onClick)
    {
        Init(_btn2D, Vector2.zero, _objCam, _onClick);
    }

    public virtual void Init(UIButton _btn2D, Vector2 _offset, Camera _objCam, Action _onClick)
    {
        objCam = _objCam;
        onClick = _onClick;

        col = gameObject.GetComponent<Collider>();

        InitButton2D(_btn2D, _offset);

        btnAni = gameObject.GetComponent<LobbyBtnAnimation>();

        // Subclasses extend the listener set through this virtual; OnDestroy removes them only
        // while the dispatcher still exists.
        AddEventLisenters();
    }

    public void SetActive(bool _enabled)
    {
        isActive = _enabled;

        if (null == btn2D)
            return;

        btn2D.gameObject.SetActive(isActive);

        // Resetting to Normal clears a Pressed state left over from before the button was hidden.
        if(_enabled)
            btn2D.SetState(UIButtonColor.State.Normal, true);
    }

    public void OnPress(bool _isDown)
    {
        if (null == btn2D)
            return;

        if (_isDown)
            btn2D.SetState(UIButtonColor.State.Pressed, true);
        else
            btn2D.SetState(UIButtonColor.State.Normal, true);
    }

    public void OnClick()
    {
        // The block stays up until DoClick closes it, so input is held for the whole 0.5 s or 0.2
        // s delay.
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

		G.DispatchEvent(EventCreator.ClickObjectButton());
        if (btnAni != null)
        {
            // Tells the next popup opening tween to return the animation to idle.
            gotoIdle = true;
            btnAni.PlayClick();
            // Invoke finds the method by name, so renaming DoClick breaks the click without a
            // compile error.
            Invoke("DoClick", 0.5f);
        }
        else
        {
            Invoke("DoClick", 0.2f);
        }
    }

    protected virtual void AddEventLisenters()
    {
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.END_POPUP_OPENING_TWEEN, OnEndPopupOpeningTween);
    }

    protected virtual void RemoveEventLisenters()
    {
        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.END_POPUP_OPENING_TWEEN, OnEndPopupOpeningTween);
    }

    void OnDestroy()
    {
        if (G.ED != null)
            RemoveEventLisenters();
    }

    void Update()
    {
        if (!isActive)
            return;

        SetPos_Button2D();
    }

    void DoClick()
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
        onClick();
    }

    void InitButton2D(UIButton _btn2D, Vector2 _offset)
    {
        btn2D = _btn2D;
        btn2dOffset = _offset;
    }

    void SetPos_Button2D()
    {
        if (null == btn2D)
            return;
        
        var addedPosLocObject = new Vector3(transform.position.x, transform.position.y + Y_PADDING, transform.position.z);

        var targetPosOnScreen = objCam.WorldToScreenPoint(addedPosLocObject);
        // Depth is zeroed so the comparison below reacts only to movement on the screen plane.
        targetPosOnScreen.z = 0;

        // Skipping unchanged positions avoids rewriting the transform every frame while the object
        // stands still.
        if (curTargetPosOnScreen == targetPosOnScreen)
            return;

        curTargetPosOnScreen = targetPosOnScreen;
        btn2D.transform.position = UICamera.mainCamera.ScreenToWorldPoint(curTargetPosOnScreen);
        // The offset is added in local space after the world placement, e.g. offset (0, 20) lifts
        // the button 20 local units above the projected point.
        btn2D.transform.localPosition = new Vector2(btn2D.transform.localPosition.x + btn2dOffset.x,
                                                    btn2D.transform.localPosition.y + btn2dOffset.y);
    }

    float GetObjectMaxY()
    {
        var addedPosLocObjectY = 0f;

        if (null != col)
        {
            addedPosLocObjectY = col.bounds.max.y;
            return addedPosLocObjectY;
        }


        var objRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
        addedPosLocObjectY = objRenderers[0].bounds.max.y;

        for (int i = 0; i < objRenderers.Length; ++i)
        {
            var temp = objRenderers[i].bounds.max.y;
            if (addedPosLocObjectY < temp)
                addedPosLocObjectY = temp;
        }

        return addedPosLocObjectY;
    }

    void OnEndPopupOpeningTween(EUIEvent _e)
    {
        // Only a click made with an animation present sets gotoIdle, so btnAni is non-null below.
        if (false == gotoIdle)
        {
            return;
        }

        gotoIdle = false;
        btnAni.PlayIdle();
    }
}
