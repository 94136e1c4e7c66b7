/*
 * Spin-wheel reward popup. After the open tween, it deals the G.SPIN rewards into the wheel slots
 * in random order and shows the free-spin button, the ad-spin button, or a countdown. A spin asks
 * the server for a result id, finds the slot holding that reward, and rotates the wheel so it
 * stops in that slot's 45° sector, then shows the reward popup. The countdown coroutine polls
 * G.SPIN every half second and, when it reaches zero, asks the server for the key status and
 * rebuilds the buttons.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 돌림판(보상) 팝업입니다.
/// </summary>
public class PanelRewardSpin : BasePanel
{
    /// <summary>
    /// Selects which countdown CheckSpinRemainTime tracks: the free time, the ad time, or the
    /// shorter of the two.
    /// </summary>
    private enum RemainType
    {
        free,
        ad,
        shortTime
    }

    [SerializeField] private Transform wheel = null;
    [SerializeField] private Transform wheelUI = null;
    [SerializeField] private GameObject vfxPaper = null;
    [SerializeField] private UIWidget widShining = null;
    [SerializeField] private UIButton btnClose = null;
    [SerializeField] private UIWidget btnSpin = null;
    [SerializeField] private UIButton btnSpinAd = null;
    [SerializeField] private UIWidget btnSpinGuide = null;

    [SerializeField] private GameObject remainTimeRoot = null;
    [SerializeField] private UILabel lblRemainTime = null;
    [SerializeField] private GameObject adWait = null;

    [SerializeField] private GameObject adCountRoot = null;
    [SerializeField] private UILabel lblAdCount = null;

    [SerializeField] private List<ItemSpinWheel> items = null;
    /// <summary>
    /// Number of full turns added before the final angle.
    /// </summary>
    [SerializeField] private int spinCount = 5; // 돌림판 스핀 횟수
    [SerializeField] private float spinDuration = 8.2f;
    [SerializeField] private DG.Tweening.Ease ease = DG.Tweening.Ease.OutElastic;

    [SerializeField] private SpinArrowHitSoundPlayer spinSoundPlayer = null;
    [SerializeField] private List<Transform> soundTriggerList = null;
    [SerializeField] private Transform firstSoundTrigger = null;

    /// <summary>
    /// rewardIds[i] is the G.SPIN.items index drawn in slot i; AnimSpin inverts this to find where
    /// a result lies.
    /// </summary>
    private List<int> rewardIds = null;
    private DReward spinReward = null;

    private Coroutine coroutineRemainChecker    = null;
    private Sequence tween                      = null;


    public override void Close()
    {
        DestroyWithTween();
    }

    protected override void InitPanel()
    {
        autoStartTween = false;

        // The sound triggers are registered before the panel starts, so they are ready before any
        // spin.
        spinSoundPlayer.Init(soundTriggerList, firstSoundTrigger);

        base.InitPanel();

        StartTweenDelay(() =>
        {
            EventDelegate.Set(btnSpinAd.onClick, OnClick_Ad);
            EventDelegate.Set(btnClose.onClick, OnClick_Close);

            SetSpinState();

            vfxPaper.SetActive(false);
            NGUITools.SetActive(widShining.gameObject, false);

            // Example with 3 rewards: [0,1,2] shuffled to [2,0,1] puts item 2 in slot 0, item 0 in
            // slot 1 and item 1 in slot 2.
            rewardIds = new List<int>();
            for(int i = 0; i < G.SPIN.items.Count; i++)
            {
                rewardIds.Add(i);
            }
            rewardIds.Shuffle();

            for(int i = 0; i < rewardIds.Count; i++)
            {
                int index = rewardIds[i];
                items[i].Init(G.SPIN.items[index]);
            }
        });
    }

    /// <summary>
    /// 돌림판 버튼 노출 상태 변경.
    /// </summary>
    private void SetSpinState()
    {
        // Every button and indicator is reset first, so only the branch chosen below is left
        // visible.
        NGUITools.SetActive(btnSpin.gameObject, false);
        NGUITools.SetActive(btnSpinAd.gameObject, false);
        NGUITools.SetActive(adWait, false);
        NGUITools.SetActive(btnSpinGuide.gameObject, false);

        adCountRoot.SetActive(false);
        HideSpinRemainTime();

        // Free spin: DSpin sets free while free charges remain.
        bool enabled = TYPE_MONEY.free == G.SPIN.moneyType
            && 0 < G.SPIN.info.count;
        if (enabled)
        {
            NGUITools.SetActive(btnSpin.gameObject, true);
            NGUITools.SetActive(btnSpinGuide.gameObject, true);
        }
        // 광고
        else if(CanSpinByAd())
        {
            // 아직 광고를 불러오지 못했을 경우, 광고 로딩 시간을 표시.
            if (AdService.impl.IsFailedRequest())
            {
                ShowSpinRemainTime(RemainType.free);
                NGUITools.SetActive(adWait.gameObject, true);
            }
            // 광고 로딩 성공.
            else
            {
                // The label shows the number of remaining ad tickets.
                adCountRoot.SetActive(true);
                lblAdCount.text = GetAdCount().ToString();

                NGUITools.SetActive(btnSpinGuide.gameObject, true);
                NGUITools.SetActive(btnSpinAd.gameObject, true);
            }
        }
        else
        {
            // 광고 이용 불가능 상태를 나타냄 (사용 가능 시간 표시).
            ShowSpinRemainTime(RemainType.free);

            NGUITools.SetActive(adWait.gameObject, true);
        }
    }

    /// <summary>
    /// 돌림판 사용 가능 시간(무료) 확인.
    /// </summary>
    /// <returns></returns>
    private float GetRemainToNextFree()
    {
        // 광고 시청이 필요한지 체크.
        if (TYPE_MONEY.ad != G.SPIN.moneyType
            || 0 >= G.SPIN.info.remainTime)
        {
            return 0f;
        }

        return G.SPIN.info.remainTime;
    }

    /// <summary>
    /// 돌림판 사용 가능 시간(광고) 확인.
    /// </summary>
    /// <returns></returns>
    private float GetRemainToNextAd()
    {
        if (TYPE_MONEY.ad != G.SPIN.moneyType
            || 0 >= G.SPIN.info.remainTimeAd)
        {
            return 0f;
        }

        return G.SPIN.info.remainTimeAd;
    }

    /// <summary>
    /// 돌림판 무료 남은 시간, 광고 남은 시간을 계산해서, 짧은 시간을 반환.
    /// </summary>
    /// <returns></returns>
    private float GetShortRemainBetweenFreeAndAd()
    {
        // Example: remainTime 120 and remainTimeAd 30 give 30; if either value is 0 or less, the
        // result is 0.
        int remain = Mathf.Min(
            G.SPIN.info.remainTime,
            G.SPIN.info.remainTimeAd);


        if (TYPE_MONEY.ad != G.SPIN.moneyType || 0 >= remain)
        {
            return 0f;
        }

        return remain;
    }

    /// <summary>
    /// 광고로 스핀 사용 가능 여부.
    /// </summary>
    /// <returns></returns>
    private bool CanSpinByAd()
    {
        return ((TYPE_MONEY.ad == G.SPIN.moneyType) && 0 < GetAdCount());
    }

    private int GetAdCount()
    {
        return G.AD_TICKET.GetCount(TYPE_REWARD.spin4H);
    }

    /// <summary>
    /// 돌림판 사용 가능 시간 노출 (광고 시청/무료 구입 가능 시간).
    /// </summary>
    private void ShowSpinRemainTime(RemainType _remainType)
    {
        NGUITools.SetActive(remainTimeRoot.gameObject, true);

        // Any running countdown is stopped first, so only one coroutine writes to the label.
        if (null != coroutineRemainChecker)
        {
            StopCoroutine(coroutineRemainChecker);
        }

        coroutineRemainChecker = StartCoroutine(CheckSpinRemainTime(_remainType));
    }

    /// <summary>
    /// 돌림판 사용 가능 시간 노출 종료 (광고 시청/무료 구입 불가 상태).
    /// </summary>
    private void HideSpinRemainTime()
    {
        NGUITools.SetActive(remainTimeRoot.gameObject, false);

        if (null != coroutineRemainChecker)
        {
            StopCoroutine(coroutineRemainChecker);
        }
    }

    /// <summary>
    /// 돌림판 스핀 시간 체크.
    /// </summary>
    private IEnumerator CheckSpinRemainTime(RemainType _remainType)
    {
        float remainTime = 0f;

        // G.SPIN is re-read on each tick rather than counted down locally, so the label shows
        // whatever that data holds.
        while (true)
        {
            if (RemainType.free == _remainType)
            {
                remainTime = GetRemainToNextFree();
            }
            // 광고 구입
            else if(RemainType.ad == _remainType)
            {
                remainTime = GetRemainToNextAd();
            }
            // 짧은 구입 가능시간
            else
            {
                remainTime = GetShortRemainBetweenFreeAndAd();
            }

            if (0f < remainTime)
            {
                lblRemainTime.text = TimeUtil.ConvertTime(remainTime);
            }
            else
            {
                lblRemainTime.text = "00:00:00";

                // When the countdown hits zero the server is queried once, and the loop ends.
                RequestRemainTimeEndNotice();
                break;
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// 구입 가능 시간이 끝났으니, Status(키 상태)에 체크 요청.
    /// </summary>
    private void RequestRemainTimeEndNotice()
    {
        PopupControl.OpenBlockPopup();

        GSApi.impl.GetKeyStatus(OnSuccess_RequestRemainTimeEndNotice, OnError_RequestRemainTimeEndNotice);
    }

    #region Events from GameServer.
    private void OnSuccess_RequestRemainTimeEndNotice(Dictionary<string, object> _json)
    {
        // On success the buttons are rebuilt from G.SPIN; on error the popup is closed.
        PopupControl.CloseBlockPopup();

        // 돌림판 상태 갱신.
        SetSpinState();
    }

    private void OnError_RequestRemainTimeEndNotice(TYPE_ERROR_MSG _type)
    {
        PopupControl.CloseBlockPopup();

        // 팝업 강제 종료.
        OnClick_Close();
    }
    #endregion Events from GameServer.

    // 돌림판 움직일 때, UI의 멤버 화살표가 흔들려서 보이는 경우가 있어, UI Transform 추가가 필요.
    private void LateUpdate()
    {
        // Copies the wheel's rotation every frame, after animation, so the UI layer turns with it.
        wheelUI.rotation = wheel.rotation;
    }

    public void OnClick_Close()
    {
        Close();
    }

    /// <summary>
    /// 돌림판 돌리기.
    /// </summary>
    public void OnClick_Spin()
    {
        // Nothing happens if no spin charge is left.
        if (0 < G.SPIN.info.count)
        {
            ProcSpin();
        }
    }

    private void ProcSpin()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        NGUITools.SetActive(btnSpin.gameObject, false);
        NGUITools.SetActive(btnSpinGuide.gameObject, false);
        // Close is hidden until the spin ends or fails, so the popup cannot be dismissed mid-spin.
        NGUITools.SetActive(btnClose.gameObject, false);

        GSApi.impl.ClaimSpinRewards(ProcSpin_Complete, ProcSpin_Error);
    }

    private void ProcSpin_Error(TYPE_ERROR_MSG _type)
    {
        NGUITools.SetActive(btnClose.gameObject, true);

        PopupControl.ToggleMiniLoadingPopup(false);

        DestroyWithTween();
    }

    private void ProcSpin_Complete(Dictionary<string, object> _json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);

        // A response without "rid" closes the popup without spinning.
        if(_json.Has("rid"))
        {
            AnalyticService.impl.TrackUse("SPIN", 1, string.Empty);

            if (_json.Has("reward"))
            {
                // 돌림판 보상은 1종류만 제공.
                List<DReward> list = new List<DReward>();
                foreach (object o in _json["reward"] as List<object>)
                {
                    list.Add(new DReward(o as Dictionary<string, object>));
                }

                // Only the first reward in the list is kept; if "reward" is missing, spinReward
                // stays as it was.
                spinReward = list[0];
            }

            int rid = int.Parse(_json["rid"].ToString());
            AnimSpin(rid);
        }
        else
        {
            OnClick_Close();
        }
    }

    private void AnimSpin(int _result)
    {
        PopupControl.OpenBlockPopup();
        // Slots run in reverse around the wheel. Example with 8 slots: if the result sits in slot
        // 1, index = 8 - (1 + 1) = 6, which is the 270°–315° sector.
        int index = rewardIds.Count - (rewardIds.IndexOf(_result) + 1);

        vfxPaper.SetActive(false);
        NGUITools.SetActive(widShining.gameObject, false);

        // The rotation is reset, so the target angle is absolute rather than added to the previous
        // spin.
        wheel.rotation = Quaternion.identity;

        float[] angles = new float[]
        {
            45f, 90f, 135f, 180f, 225f, 270f, 315f, 360f
        };

        float wAngle = 0f;
        if (0 < index)
        {
            // A random point inside the sector between angles[index-1] and angles[index]; index 0
            // uses 0° to 45°.
            wAngle = angles[index - 1] + (Random.value * (angles[index] - angles[index - 1]));
        }
        else
        {
            wAngle = Random.value * angles[index];
        }

        // Example: with spinCount 5 and a wAngle of 300, the target is 1800 + 300 + 45 = 2145°.
        // FastBeyond360 makes the tween take all those turns.
        float tAngle = (spinCount * 360f) + wAngle + 45f;

        // One loop, so the sequence plays once and then calls AnimSpin_End.
        tween = DOTween.Sequence().SetLoops(1, LoopType.Yoyo)
            .OnComplete(AnimSpin_End);

        tween.Insert(0f,
            wheel.DORotate(new Vector3(0f, 0f, tAngle), spinDuration, RotateMode.FastBeyond360)
            .SetEase(ease)
            );

        tween.Play();

        spinSoundPlayer.Play();
    }

    private void AnimSpin_End()
    {
        NGUITools.SetActive(btnClose.gameObject, true);

        vfxPaper.SetActive(true);
        NGUITools.SetActive(widShining.gameObject, true);

        // 광고로 돌림판 돌린 결과로 광고 관련 버튼 비활성화 될수 있어 갱신 코드.
        SetSpinState();

        PopupControl.CloseBlockPopup();

        PanelSpinRewardConfirm panel = PopupControl.OpenPopup(TYPE_POPUP.spinRewardConfirm) 
            as PanelSpinRewardConfirm;
        panel.Init(spinReward);
    }

    #region Events_Ad
    private void OnClick_Ad()
    {
        WatchAd();
    }

    private void WatchAd()
    {
        PopupControl.OpenBlockPopup();

        AnalyticService.impl.TrackWatch("SPIN", string.Empty);

        bool available = AdService.impl.available;

        if (!available)
        {
            AdService.impl.Reset();
        }

        AdService.impl.WatchAd(OnComplete_WatchAd);
    }

    private void OnComplete_WatchAd(AdService.AdResultType _result)
    {
        // 광고 성공.
        if (_result == AdService.AdResultType.Success)
        {
            RequestSpinFromAd();
        }
        // 광고 실패.
        else
        {
            PopupControl.CloseBlockPopup();

            // Results other than Success and Error close the block popup silently.
            if (AdService.AdResultType.Error == _result)
            {
                PopupControl.OpenPopup(TYPE_POPUP.adError);
            }
        }
    }

    /// <summary>
    /// 광고 시청 완료로 인한 돌림판 스핀 요청.
    /// </summary>
    private void RequestSpinFromAd()
    {
        DRequestParam param = new DRequestParam();
        // Unlike the event shop's report, this one sends scene 5 with no product code.
        param.Add("scene", 5);

        GSApi.impl.ReportWatchAd(param
            , OnSuccess_RequestSpinFromAd, OnError_RequestSpinFromAd);
    }

    private void OnSuccess_RequestSpinFromAd(Dictionary<string, object> _json)
    {
        PopupControl.CloseBlockPopup();

        AnalyticService.impl.TrackWatchComplete("SPIN", string.Empty);

        SetSpinState();

        // This goes through the same charge check as the free button, so a spin happens only if
        // G.SPIN.info.count is positive at this point.
        OnClick_Spin();
    }

    private void OnError_RequestSpinFromAd(TYPE_ERROR_MSG _type)
    {
        PopupControl.CloseBlockPopup();

        Close();
    }
    #endregion Events_Ad
}
