/*
 * Shows a modal error or confirm popup. Its text, buttons and click result come from setters that
 * are chained on a freshly opened panel. Awake hides every button and the block widget, and
 * SetOkCallback or SetConfirmCallback then reveal the buttons they need. Init raises the block,
 * and Start lowers it again, either at once or after a delay scaled by the retry count. A click
 * either acts by error type (quit, open the store URL, change scene) or runs the stored callback,
 * unregisters the panel from PopupControl and destroys it.
 */
using System.Collections;

using UnityEngine;

using System;
using System.Collections.Generic;

public class CommonErrorPanel : BasePanel
{
    public UILabel lblMessage;
    public UIButton btnOk;
    public UIButton btnYes;
    public UIButton btnNo;
    /// <summary>
    /// Raised by Init and lowered by Start or by the delay coroutine, so it covers the buttons only
    /// during that window.
    /// </summary>
    public UIWidget widBlock; // 확정 할 수 없는 에러 블럭

    [NonSerialized]
    public string linkUrl;

    TYPE_ERROR_MSG currErrorType;

    private Action<TYPE_ERROR_MSG> okCallback;
    private Action<bool> confirmCallback;
    /// <summary>
    /// The block lasts retryCount × 1.1 seconds, and zero means Start hides it at once.
    /// </summary>
    private int retryCount;

    /// <summary>
    /// Becomes true only in SetConfirmCallback and is never cleared, so from then on OK behaves as
    /// Yes.
    /// </summary>
    public bool isConfirmPopup { get; private set; }

    void Awake()
    {
        NGUITools.SetActive(btnOk.gameObject, false);
        NGUITools.SetActive(btnYes.gameObject, false);
        NGUITools.SetActive(btnNo.gameObject, false);
        NGUITools.SetActive(widBlock.gameObject, false);
    }

    public void Init(int _retryCount = 0)
    {
        NGUITools.SetActive(widBlock.gameObject, true);
        retryCount = _retryCount;
    }

    void Start()
    {
        // Start sees the value Init stored when Init is called in the same frame the panel was
        // created. For example, retryCount 3 keeps the block up for 3.3 seconds.
        if (retryCount > 0)
        {
            StartCoroutine(ProcDelay_Internal(retryCount * 1.1f));
        }
        else
        {
            NGUITools.SetActive(widBlock.gameObject, false);
        }
    }

    IEnumerator ProcDelay_Internal(float _dealy)
    {
        yield return new WaitForSeconds(_dealy);

        NGUITools.SetActive(widBlock.gameObject, false);
    }

    public CommonErrorPanel SetType(TYPE_ERROR_MSG _t)
    {
        // The type is stored for OnClick_OK and also picks the localization key. server and
        // reqTimeout share one key, and abusing shares its key with any type not listed.
        currErrorType = _t;

        switch (currErrorType)
        {
            case TYPE_ERROR_MSG.offline:
                lblMessage.text = Localization.Get("@UI_DYN_ERROR_DESC_2");
                break;
            case TYPE_ERROR_MSG.maintenance:
                lblMessage.text = Localization.Get("@UI_DYN_ERROR_DESC_1");
                break;
            case TYPE_ERROR_MSG.unauthorized: // 인증실패
                lblMessage.text = Localization.Get("@AD_0254");
                break;
            case TYPE_ERROR_MSG.badRequest: // 파라미터실패는  루트로 이동
                lblMessage.text = Localization.Get("@AD_0255");
                break;
            case TYPE_ERROR_MSG.server: // 서버에러
                lblMessage.text = Localization.Get("@UI_DYN_ERROR_DESC_3");
                break;
            case TYPE_ERROR_MSG.restart: // 로그인실패 runtime.restart
                lblMessage.text = Localization.Get("@AD_0256");
                break;
            case TYPE_ERROR_MSG.store: // 스토어 최신버젼배포
                lblMessage.text = Localization.Get("@AD_0253");
                break;
            case TYPE_ERROR_MSG.abusing:
                lblMessage.text = Localization.Get("@AD_0257");
                break;
            case TYPE_ERROR_MSG.purchase:
                lblMessage.text = Localization.Get("@AD_0312");
                break;
            case TYPE_ERROR_MSG.reqTimeout:
                lblMessage.text = Localization.Get("@UI_DYN_ERROR_DESC_3");
                break;
            default:
                lblMessage.text = Localization.Get("@AD_0257");
                break;
        }

        return this;
    }

    public CommonErrorPanel SetMessage(string _msg)
    {
        lblMessage.text = _msg;
        return this;
    }

    public CommonErrorPanel SetOkCallback(Action<TYPE_ERROR_MSG> _callback)
    {
        okCallback = _callback;
        NGUITools.SetActive(btnOk.gameObject, true);
        return this;
    }

    public CommonErrorPanel SetConfirmCallback(Action<bool> _callback, bool _useOk = false)
    {
        confirmCallback = _callback;
        if (_useOk)
        {
            NGUITools.SetActive(btnOk.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(btnYes.gameObject, true);
            NGUITools.SetActive(btnNo.gameObject, true);
        }

        isConfirmPopup = true;
        return this;
    }

    public void OnClick_OK()
    {
        // A confirm popup opened with _useOk true shows only OK, and OK reports true through the
        // Yes path.
        if (isConfirmPopup)
        {
            OnClick_Yes();
            return;
        }

        // maintenance, store, unauthorized, restart and badRequest leave the panel open and never
        // call okCallback. Only the remaining types close it.
        switch (currErrorType)
        {
            case TYPE_ERROR_MSG.maintenance:
                Application.Quit();
                break;
            case TYPE_ERROR_MSG.store:
                DeviceService.OpenUrl(Constants.APP_URL);
                break;
            case TYPE_ERROR_MSG.unauthorized: // 인증실패
            case TYPE_ERROR_MSG.restart: // 로그인실패 runtime.restart
                SceneChanger.ChangeToSplash();
                break;
            case TYPE_ERROR_MSG.badRequest: // 파라미터실패는  루트로 이동
                SceneChanger.ChangeToTitle();
                break;
            default:
                // okCallback is cleared whether or not it was set, so a second click cannot run it
                // again.
                if (okCallback != null) okCallback(currErrorType); okCallback = null;
                PopupControl.CloseErrorPopup(this);
                DestroyWithoutTween();
                break;
        }
    }

    public void OnClick_Yes()
    {
        // Yes and No differ only in the bool they pass. Each one clears the callback, unregisters
        // the panel from PopupControl and destroys it without a tween.
        if (confirmCallback != null) confirmCallback(true); confirmCallback = null;
        PopupControl.CloseErrorPopup(this);
        DestroyWithoutTween();
    }

    public void OnClick_No()
    {
        if (confirmCallback != null) confirmCallback(false); confirmCallback = null;
        PopupControl.CloseErrorPopup(this);
        DestroyWithoutTween();
    }
}
