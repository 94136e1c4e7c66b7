/*
 * Shows a notice after agreement for the chosen push option, with the server date filled in, then
 * closes itself after a delay. Init must be called after opening: it picks which message and date
 * label to show from pushType, plays a sound when the tween starts, and starts the timed close
 * once the tween ends. Closing dispatches the agreement-complete event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 동의 후 추가 기능 통지.
/// </summary>
public class PanelAgreementOK : BasePanel
{
    [SerializeField] private List<GameObject> msgAOSList = null;
    [SerializeField] private List<GameObject> msgIOSList = null;
    [SerializeField] private List<UILabel> dateList = null;
    [SerializeField] private AudioSource sfxOpen = null;
    [SerializeField] private float closeDelay = 3f;

    private PushType pushType   = PushType.None;


    /// <summary>
    /// Both the timed close and any manual close dispatch the completion event.
    /// </summary>
    public override void Close()
    {
        DestroyWithTween();
        G.DispatchEvent(EventCreator.CompleteAgreement());
    }

    public void Init(PushType _type)
    {
        // pushType is used as a list index by InitMsg and InitDate, so it must be set first.
        pushType = _type;

        InitMsg();
        InitDate();

        StartTweenDelay(() =>
        {
            sfxOpen.Play();
        });

        DoAfterTweenCompleted(() =>
        {
            StartCoroutine(CloseDelay());
        });
    }

    protected override void InitPanel()
    {
        autoStartTween = false;

        base.InitPanel();
    }

    private void InitMsg()
    {
        for(int i = 0; i < msgAOSList.Count; i++)
        {
            msgAOSList[i].SetActive(false);
        }

        for(int i = 0; i < msgIOSList.Count; i++)
        {
            msgIOSList[i].SetActive(false);
        }

        // Only the AOS list is turned on; every iOS message stays hidden.
        msgAOSList[(int)pushType].SetActive(true);
    }

    private void InitDate()
    {
        for(int i = 0; i < dateList.Count; i++)
        {
            dateList[i].gameObject.SetActive(false);
        }

        dateList[(int)pushType].gameObject.SetActive(true);

        // 푸쉬허용, 비허용 언어정보에 날짜 설정.
        DateTime date = TimeUtil.ConvertTimeStampToDateTime(G.SERVER_TIME.now);
        // The label's own text serves as the format string, with {0} the year, {1} the month and
        // {2} the day; formatting twice would find no placeholders left.
        dateList[(int)pushType].text =
            string.Format(dateList[(int)pushType].text, date.Year, date.Month, date.Day);
    }

    private IEnumerator CloseDelay()
    {
        // closeDelay counts from the end of the open tween, not from Init.
        yield return new WaitForSeconds(closeDelay);

        Close();
    }
}
