/*
 * Sets up the support section of a settings screen: it shows the player uid and version, wires the
 * language button, and opens policy, community, FAQ, credit and coupon targets. Some targets open
 * in an in-app webview popup and others in the device browser. The privacy target chooses between
 * the two from config. The prologue button plays two full-screen movies in a row behind a cover
 * object, using coroutines that wait one second after each play call.
 */
using UnityEngine;

public class SupportSetting : MonoBehaviour
{
    [SerializeField] UILabel lblID;
    [SerializeField] UILabel lblVersion;
    [SerializeField] UILabel lblID_ios;
    [SerializeField] UILabel lblVersion_ios;
    [SerializeField] LanguageButton btnLanguage;

    [SerializeField] UIButton btnTermOfService;
    [SerializeField] UIButton btnPrivacyPolicy;
    [SerializeField] UIButton btnCommunity;
    [SerializeField] UIButton btnSupport;
    [SerializeField] UIButton btnCredit;
    [SerializeField] UIButton btnPrologue;
    [SerializeField] UIButton btnCoupon;

    [SerializeField] GameObject couponAndroid;
    [SerializeField] GameObject couponIOS;

    [SerializeField] GameObject sprPrologueCover;

    public void Init()
    {
        // The uid and version are written to both the plain labels and the _ios labels, whatever
        // the platform.
        lblID.text = G.ME.uid;
        lblID_ios.text = G.ME.uid;

        btnLanguage.Init();

        // These four buttons are optional and null-checked; support, credit and prologue are wired
        // unconditionally, so they must be assigned.
        if(btnTermOfService != null)
            EventDelegate.Set(btnTermOfService.onClick, OnClick_Tos);        // 이용약관
        if (btnPrivacyPolicy != null)
            EventDelegate.Set(btnPrivacyPolicy.onClick, OnClick_Privacy);    // 개인정보정책
        if (btnCommunity != null)
            EventDelegate.Set(btnCommunity.onClick, OnClick_Community);     // 커뮤니티
        if (btnCoupon != null)
            EventDelegate.Set(btnCoupon.onClick, OnClick_Coupon);         // 쿠폰
        
        EventDelegate.Set(btnSupport.onClick, OnClick_Support);          // 고객지원
        EventDelegate.Set(btnCredit.onClick, OnClick_Credit);            // 크레딧
        EventDelegate.Set(btnPrologue.onClick, OnClick_Prologue);

        lblVersion.text = CDSettings.versionString;
        lblVersion_ios.text = CDSettings.versionString;

        NGUITools.SetActive(sprPrologueCover, false);

        // The iOS coupon object is always hidden and the Android one always shown.
        NGUITools.SetActive(couponIOS, false);
        NGUITools.SetActive(couponAndroid, true);
    }

    void OnClick_Tos()
    {
        string url = GSStatus.impl.GetExternalUrl(GSStatus.ExternalUrlType.Tos);
        var panel = PopupControl.OpenPopup(TYPE_POPUP.webview) as PanelWebViewBase;
        panel.Init(url, false);
    }

    void OnClick_Privacy()
    {
        var urlInfo = CDSettings.config.policy;
        var url = urlInfo.GetUrl();
        // Example cases: an empty configured URL falls back to the GSStatus privacy URL in the
        // webview; openExternalBrowser opens the configured URL in the device browser; otherwise
        // it opens in the webview.
        if (string.IsNullOrEmpty(url))
        {
            url = GSStatus.impl.GetExternalUrl(GSStatus.ExternalUrlType.Privacy);
            var panel = PopupControl.OpenPopup(TYPE_POPUP.webview) as PanelWebViewBase;
            panel.Init(url, false);
        }
        else if (urlInfo.openExternalBrowser)
        {
            DeviceService.OpenUrl(url);
        }
        else
        {
            var panel = PopupControl.OpenPopup(TYPE_POPUP.webview) as PanelWebViewBase;
            panel.Init(url, false);
        }
    }

    void OnClick_Community()
    {
        string url = GSStatus.impl.GetExternalUrl(GSStatus.ExternalUrlType.Community);
        DeviceService.OpenUrl(url);
    }

    void OnClick_Support()
    {
        // The FAQ URL is built from the player's uid and name and opened outside the app.
        string url = GSStatus.impl.GetFaqUrl(G.ME.uid, G.ME.name);
        DeviceService.OpenUrl(url);
    }

    void OnClick_Credit()
    {
        PopupControl.OpenPopup(TYPE_POPUP.credit);
    }

    void OnClick_Prologue()
    {
        // The cover is shown before the first movie and is hidden only at the end of
        // WaitForEndMovie02.
        NGUITools.SetActive(sprPrologueCover, true);
        PlayPrologueMovie01();
    }

    void OnClick_Coupon()
    {
        PopupControl.OpenPopup(TYPE_POPUP.coupon);
    }

    void PlayPrologueMovie01()
    {
        Handheld.PlayFullScreenMovie(CDSettings.instance.introMovie.filename, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);

        // The coroutine waits one second and then plays the cut-scene movie, so the order is
        // intro, cut scene, then the cover is removed.
        StartCoroutine(WaitForEndMovie01());
    }

    System.Collections.IEnumerator WaitForEndMovie01()
    {
        yield return new WaitForSeconds(1f);

        PlayPrologueMovie02();
    }

    void PlayPrologueMovie02()
    {
        Handheld.PlayFullScreenMovie(CDSettings.instance.cutSceneMovie.filename, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
        StartCoroutine(WaitForEndMovie02());
    }

    System.Collections.IEnumerator WaitForEndMovie02()
    {
        yield return new WaitForSeconds(1f);

        NGUITools.SetActive(sprPrologueCover, false);
    }
}
