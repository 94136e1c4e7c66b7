/*
 * Sets up the game section of a settings screen: the volume and quality bars, the push and
 * night-push toggles, and an FPS toggle. Volume bars save directly. The quality bar only raises an
 * event, and its value is stored in a field and committed in OnDestroy. Each push toggle flips the
 * stored setting, mirrors it on the toggle and sends ChangeAlarmStatus while a mini loading popup
 * is shown. When G.IsKorea() is true, a successful request also opens an agreement popup for the
 * chosen push type.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameSetting : MonoBehaviour
{
    [SerializeField] BgmBar bgmBar;
    [SerializeField] SfxBar sfxBar;
    [SerializeField] QualityBar gameQualityBar;

    [SerializeField] UIToggle togglePush;
    [SerializeField] UIButton btnPush;

    [SerializeField] UIToggle togglePushNight;
    [SerializeField] UIButton btnPushNight;

    [SerializeField] UIToggle toggleFps;
    [SerializeField] UIButton btnFps;

    /// <summary>
    /// Holds the quality reported by CHANGE_GAME_QUALITY_BAR events; it stays 0 until such an event
    /// arrives.
    /// </summary>
    float gameQuality;

    void OnDestroy()
    {
        // When the held value differs from the stored one according to MathUtil.IsSame, it is
        // written to both UserStorage and G.gameQuality; otherwise nothing is written.
        if (!MathUtil.IsSame(UserStorage.Setting.gameQuality, gameQuality))
        {
            UserStorage.Setting.gameQuality = gameQuality;
            G.gameQuality = gameQuality;
        }
    }

    public void Init()
    {
        // AddListeners runs before the bars' Init, so any quality event raised while they
        // initialize already reaches OnChangeGameQualityBar.
        AddListeners();
        InitBgm();
        InitSfx();
        InitGameQuality();
        InitPush();
        InitPushNight();
        InitFPS();
    }

    void AddListeners()
    {
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_GAME_QUALITY_BAR, OnChangeGameQualityBar);
    }

    void InitBgm()
    {
        bgmBar.Init();
    }

    void InitSfx()
    {
        sfxBar.Init();
    }

    void InitGameQuality()
    {
        gameQualityBar.Init();
    }

    void InitPush()
    {
        // The push row is optional; without the toggle, the button is left unwired.
        if (togglePush == null)
        {
            return;
        }

        EventDelegate.Set(btnPush.onClick, OnClick_Push);
        togglePush.value = UserStorage.Setting.push;
    }

    void InitPushNight()
    {
        if (togglePushNight == null)
        {
            return;
        }

        var objPushNight = togglePushNight.transform.parent.gameObject;

        // Outside G.IsKorea(), the whole night-push row is hidden and its button is never wired.
        if (!G.IsKorea())
        {
            NGUITools.SetActive(objPushNight, false);
            return;
        }

        NGUITools.SetActive(objPushNight, true);
        EventDelegate.Set(btnPushNight.onClick, OnClick_PushNight);
        togglePushNight.value = UserStorage.Setting.pushNight;
    }

    void InitFPS()
    {
        if (toggleFps == null)
        {
            return;
        }

        //2017.11.13 fps 표시 필요없어
        var objFps = toggleFps.transform.parent.gameObject;
        // The FPS row is always hidden here, yet its button is still wired and its toggle loaded
        // from UserStorage.Setting.fps.
        NGUITools.SetActive(objFps, false);
        EventDelegate.Set(btnFps.onClick, OnClick_Fps);
        toggleFps.value = UserStorage.Setting.fps;
    }

    void OnClick_Push()
    {
        // The stored setting is flipped first and the toggle mirrors it; the server request
        // follows.
        UserStorage.Setting.push = !UserStorage.Setting.push;
        togglePush.value = UserStorage.Setting.push;

        //푸쉬 거부할 경우 심야 푸쉬도 강제로 거부되도록 한다.
        if (G.IsKorea() && !UserStorage.Setting.push)
        {
            UserStorage.Setting.pushNight = false;
            togglePushNight.value = UserStorage.Setting.pushNight;
        }

        // Example: turning push off under G.IsKorea() also clears pushNight, but only one request
        // is sent, with PushType.PushDeny.
        if (UserStorage.Setting.push)
        {
            ProcChangePush("push", UserStorage.Setting.pushStatus, PushType.Push);
        }
        else
        {
            ProcChangePush("push", UserStorage.Setting.pushStatus, PushType.PushDeny);
        }
    }

    void OnClick_PushNight()
    {
        // Same flow for the night-push flag, choosing PushNight or PushNightDeny.
        UserStorage.Setting.pushNight = !UserStorage.Setting.pushNight;
        togglePushNight.value = UserStorage.Setting.pushNight;

        if (UserStorage.Setting.pushNight)
        {
            ProcChangePush("push", UserStorage.Setting.pushStatus, PushType.PushNight);
        }
        else
        {
            ProcChangePush("push", UserStorage.Setting.pushStatus, PushType.PushNightDeny);
        }
    }

    void OnClick_Fps()
    {
        UserStorage.Setting.fps = !UserStorage.Setting.fps;
        toggleFps.value = UserStorage.Setting.fps;
    }

    void ProcChangePush(string _key, int _status, PushType _pushType)
    {
        // The mini loading popup opened here is closed by whichever completion or error callback
        // runs.
        PopupControl.ToggleMiniLoadingPopup(true);
        DRequestParam param = new DRequestParam();
        // The request carries only _key and _status; _pushType never goes into it.
        param.Add(_key, _status);

        // Under G.IsKorea(), _pushType only picks the completion handler, and each handler
        // forwards a fixed type to OnCompletePushKorea; otherwise completion just closes the
        // loader.
        if (G.IsKorea())
        {
            switch (_pushType)
            {
                case PushType.Push:
                    GSApi.impl.ChangeAlarmStatus(param, OnCompleteChangePushKorea, ProcChangePush_Error);
                    //Push
                    break;
                case PushType.PushDeny:
                    GSApi.impl.ChangeAlarmStatus(param, OnCompleteChangePushDenyKorea, ProcChangePush_Error);
                    //PushDeny
                    break;
                case PushType.PushNight:
                    GSApi.impl.ChangeAlarmStatus(param, OnCompleteChangePushNightKorea, ProcChangePush_Error);
                    //PushNight
                    break;
                case PushType.PushNightDeny:
                    GSApi.impl.ChangeAlarmStatus(param, OnCompleteChangePushNightDenyKorea, ProcChangePush_Error);
                    //PushNightDeny
                    break;
            }
        }
        else
        {
            GSApi.impl.ChangeAlarmStatus(param, ProcChangePush_Complete, ProcChangePush_Error);
        }


    }

    /// <summary>
    /// On error only the loader is closed; the setting and toggle keep the values the click gave
    /// them.
    /// </summary>
    void ProcChangePush_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
    }

    void ProcChangePush_Complete(Dictionary<string, object> _json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
    }

    /// <summary>
    /// The four wrappers ignore the response and pass a fixed PushType, because the callback
    /// signature carries no type.
    /// </summary>
    void OnCompleteChangePushKorea(Dictionary<string, object> _json)
    {
        OnCompletePushKorea(PushType.Push);
    }

    void OnCompleteChangePushDenyKorea(Dictionary<string, object> _json)
    {
        OnCompletePushKorea(PushType.PushDeny);
    }

    void OnCompleteChangePushNightKorea(Dictionary<string, object> _json)
    {
        OnCompletePushKorea(PushType.PushNight);
    }

    void OnCompleteChangePushNightDenyKorea(Dictionary<string, object> _json)
    {
        OnCompletePushKorea(PushType.PushNightDeny);
    }

    void OnCompletePushKorea(PushType _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        // Closes the loader and opens the agreementPush popup initialized with the push type that
        // succeeded.
        var panel = PopupControl.OpenPopup(TYPE_POPUP.agreementPush) as PanelAgreementPush;
        panel.Init(_type);
    }

    void OnChangeGameQualityBar(EUIEvent _e)
    {
        // Only records the value; OnDestroy decides whether to commit it.
        gameQuality = _e.quality;
    }
}
