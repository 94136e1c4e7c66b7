/*
 * Hosts a native web view below a UI top bar. Init records the URL and wires the buttons after the
 * tween delay, LazyStart creates the web view once the opening tween is done, and LazyDestroy
 * tears it down a frame later before the base cleanup. Static isOpened and instance expose the
 * open panel and are cleared when it goes away. waitClosing guards against a second close, whether
 * it comes from the buttons or from messages sent by the page.
 */
using System;
using System.Collections;
using UnityEngine;

public class PanelWebViewBase : BasePanel
{
    //////////////////////////////////////////////////
    // static section

    public static bool  isOpened
    {
        get;
        protected set;
    }

    public static PanelWebViewBase  instance
    {
        get;
        protected set;
    }

    //////////////////////////////////////////////////

    [SerializeField]
    private UIWidget sprTopBar;
    [SerializeField]
    private UIButton btnClose;
    [SerializeField]
    private UIButton btnBack;
    [SerializeField]
    private UIWidget sprIcon;

    protected string            url;
    protected WebViewObject     webview;

    /// <summary>
    /// Once this is true, Close returns immediately; the page's ON_BACK message sets it without
    /// closing, so later Close calls are ignored.
    /// </summary>
    protected bool              waitClosing;

    //////////////////////////////////////////////////

    public override void Close()
    {
        if(waitClosing) return;

        waitClosing = true;

        DestroyWithoutTween();
    }

    //////////////////////////////////////////////////

    protected override void InitPanel()
    {
        autoStartTween  = false;
        isOpened        = true;
        instance        = this;

        base.InitPanel();
    }

    //////////////////////////////////////////////////

    public virtual void Init(string _url, bool _useBackButton = false)
    {
        // The back button and the icon are mutually exclusive: one is shown exactly when the other
        // is hidden.
        btnBack.gameObject.SetActive(_useBackButton);
        sprIcon.gameObject.SetActive(!_useBackButton);

        StartTweenDelay(() =>
        {
            url = _url;

            EventDelegate.Set(btnClose.onClick, OnClick_Close);

            if(_useBackButton)
            {
                EventDelegate.Set(btnBack.onClick, OnClick_Back);
            }
        });
    }

    //////////////////////////////////////////////////

    public override void LazyStart()
    {
        base.LazyStart();

        DoAfterTweenCompleted(() =>
        {
            // Relies on url having been set by Init's delayed callback before the tween completes.
            CreateWebView(url);
        });
    }

    public override void LazyDestroy()
    {
        if(webview == null)
        {
            base.LazyDestroy();
        }
        else
        {
            // The web view lives on its own root GameObject, so it is hidden and destroyed
            // explicitly here, where isOpened and instance are also cleared.
            StartCoroutine(LazyDestroy_());
        }
    }

    IEnumerator LazyDestroy_()
    {
        yield return new WaitForEndOfFrame();

        webview.SetVisibility(false);

        Destroy(webview.gameObject);
        webview = null;

        isOpened = false;
        instance = null;

        base.LazyDestroy();
    }

    //////////////////////////////////////////////////

    void OnDestroy()
    {
        // When no web view was created, LazyDestroy skips LazyDestroy_, and isOpened and instance
        // are cleared here.
        if(isOpened)
        {
            isOpened = false;
            instance = null;
        }
    }

    //////////////////////////////////////////////////

    protected void CreateWebView(string _url)
    {
        webview = new GameObject("WebViewObject").AddComponent<WebViewObject>();

        webview.Init(
            // cb: Action<string>,
            (String _message) =>
            {
                // ON_BACK only marks closing; CLOSE_WEBVIEW also starts the closing tween.
                if(_message == "ON_BACK")
                {
                    waitClosing = true;
                }
                else if(_message == "CLOSE_WEBVIEW")
                {
                    waitClosing = true;
                    DestroyWithTween();
                }
            },

            // ld: bool = false,
            false,

            // ua: string = string.Empty,
            string.Empty,

            // started: Action<string>	= null,
            (String _message) =>
            {
            },

            // hooked: Action<string>	= null,
            (String _message) =>
            {
            },

            // transparent: bool			= false
            true
        );


        // Takes the top bar's upper corner in screen pixels, where y counts up from the bottom,
        // and turns it into a distance from the screen top: Screen.height 1920 and max.y 1800 give
        // 120, which is passed as the second margin.
        Bounds      bounds      = NGUIMath.CalculateAbsoluteWidgetBounds(sprTopBar.transform);
        Vector3     max         = sprTopBar.anchorCamera.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.max.y));
        int         bottom      = Mathf.RoundToInt(Screen.height - max.y);

        webview.SetMargins(0, bottom, 0, 0);

        webview.SetVisibility(true);

        // Any URL starting with http loads remotely; anything else is treated as a streaming asset
        // name.
        if (_url.StartsWith("http"))
        {
            webview.LoadURL(_url);
        }
        else
        {
            // streaming asset 은 jpg, html 둘다 가능하게
            string[]    extMaps = {
                ".jpg",
                ".html",
            };

            foreach(var ext in extMaps)
            {
                var srcName = _url.Replace(".html", ext);

                // filecheck
                byte[]  checker = StreamingAssetService.impl.ReadBytes(srcName, false);

                // make path
                var     path    = PersistentAssetService.impl.GetRealPath(srcName);

                if (ext == ".html")
                {
                    webview.LoadURL("file://" + path.Replace(" ", "%20"));
                    break;
                }
            }
        }
    }

    //////////////////////////////////////////////////

    public void OnClick_Back()
    {
        // Goes back in page history while that is possible, and closes the panel once there is
        // nothing to go back to.
        if (webview.CanGoBack())
        {
            webview.GoBack();
        }
        else
        {
            Close();
        }
    }

    public void OnClick_Close()
    {
        Close();
    }
}
