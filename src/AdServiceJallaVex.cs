/*
 * Plays ads through the JallaVexControl singleton and turns its ad events into at most one
 * AdResultType callback per WatchAd call. Init subscribes OnAdEvent once, guarded by
 * registedEvents, and then asks the SDK to initialize. WatchAd shows a loading popup and fails at
 * once with Error if the SDK is not initialized. Otherwise it wraps the caller's callback so sound
 * is restored first, mutes sound, and starts a coroutine that hides the popup and shows the ad
 * after the frame ends. FAIL, CLOSE and FINISH events settle the stored callback through
 * ProcWatchAd_Final as Error, Cancel or Success.
 */
using UnityEngine;
using System;

public sealed class AdServiceJallaVex : AdServiceImpl
{
    bool registedEvents = false;
    AdService.AdRequestState state = AdService.AdRequestState.None;
    /// <summary>
    /// Holds the wrapped callback from ProcWatchAd until a closing ad event arrives; it is null
    /// while no ad is pending.
    /// </summary>
    Action<AdService.AdResultType> onCompleteWatchAd;

    public override bool available
    {
        get 
        {
            return 
                state != AdService.AdRequestState.NotAvailable && 
                state != AdService.AdRequestState.Playing;
        }
    }

    public override bool IsFailedRequest()
    {
        return false;
    }

    public override void Init()
    {
        OnEnable();

        SingletonSO<JallaVexControl>.instance.InitAdSDK();
    }

    void OnEnable()
    {
        // Keeps OnAdEvent from being added twice if Init runs again, which would deliver every
        // event twice.
        if (registedEvents)
            return;

        registedEvents = true;

        SingletonSO<JallaVexControl>.instance.onAd += OnAdEvent;
    }

    void OnDisable()
    {
        if (!registedEvents)
            return;

        registedEvents = false;

        SingletonSO<JallaVexControl>.instance.onAd -= OnAdEvent;
    }

    public override void Reset()
    {
        onCompleteWatchAd = null;
        
        state = AdService.AdRequestState.None;

        PopupControl.ToggleAdLoadingPopup(false);
    }

    public override void StartPrecaching()
    {
        
    }

    public override void RequestAd()
    {
        // No need to do anything
    }

    public override void WatchAd(Action<AdService.AdResultType> onComplete)
    {
        PopupControl.ToggleAdLoadingPopup(true);

        if (SingletonSO<JallaVexControl>.instance.isInitializedAdSDK == false)
        {
            PopupControl.ToggleAdLoadingPopup(false);
            
            // no ad
            onComplete(AdService.AdResultType.Error);
            return;
        }

        ProcWatchAd(onComplete);
    }

    void ProcWatchAd(Action<AdService.AdResultType> onComplete)
    {
        // The wrapper restores the background music and effects muted below before passing the
        // result on, so every completion path unmutes sound.
        onCompleteWatchAd = (AdService.AdResultType _result) =>
        {
            SingletonMB<SoundManager>.instance.RestoreMuteBgm();
            SingletonMB<SoundManager>.instance.RestoreMuteSfx();

            onComplete(_result);
        };

        SingletonMB<SoundManager>.instance.MuteBgm();
        SingletonMB<SoundManager>.instance.MuteSfx();

        new Task(ProcWatchAd_Coroutine());
    }

    System.Collections.IEnumerator ProcWatchAd_Coroutine()
    {
        // Resumes once the current frame has finished, then hides the loading popup and asks the
        // SDK to show an ad.
        yield return new WaitForEndOfFrame();

        PopupControl.ToggleAdLoadingPopup(false);

        SingletonSO<JallaVexControl>.instance.ShowAd(string.Empty);
    }

    void ProcWatchAd_Final(AdService.AdResultType result)
    {
        StartPrecaching();

        // Takes and clears the callback before invoking it, so a second closing event (say FINISH
        // then CLOSE) finds null and the caller is answered once; a callback that starts another
        // WatchAd is also not wiped afterwards.
        var c = onCompleteWatchAd;
        onCompleteWatchAd = null;

        if (null != c)
            c(result);
    }

    // ############################################################
    // Event Handler
    // ############################################################

    void OnAdEvent(
        LanroNor.AdState e, 
        string adType)
    {
        // FAIL, CLOSE and FINISH end the pending request; SHOW only resets state to None, and
        // CLICK, NO_PLAYABLE_AD and LOADED change nothing.
        switch (e)
        {
            case LanroNor.AdState.FAIL:
                ProcWatchAd_Final(AdService.AdResultType.Error);
                break;

            case LanroNor.AdState.SHOW:
                state = AdService.AdRequestState.None;
                break;

            case LanroNor.AdState.CLICK:
                break;

            case LanroNor.AdState.CLOSE:
                ProcWatchAd_Final(AdService.AdResultType.Cancel);
                break;

            case LanroNor.AdState.FINISH:
                ProcWatchAd_Final(AdService.AdResultType.Success);
                break;

            case LanroNor.AdState.NO_PLAYABLE_AD:
                break;
            
            case LanroNor.AdState.LOADED:
                break;
        }
    }
}
