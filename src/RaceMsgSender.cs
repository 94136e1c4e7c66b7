/*
 * Shows one message from a list at a time and lets a shuffle button step to the next one, wrapping
 * around at the end. Awake logs every unassigned field, wires the send and shuffle buttons, and
 * then shows the message at index 0. Each message is shown or hidden through its label's parent
 * object rather than through the label itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaceMsgSender : MonoBehaviour
{
    [SerializeField]
    private UIButton btnSend;

    [SerializeField]
    private UIButton btnMsgShuffle;

    [SerializeField]
    private List<UILabel> msgList;

    /// <summary>
    /// Index of the visible message; it stays within 0 to msgList.Count - 1 because OnClick_Shuffle
    /// wraps it.
    /// </summary>
    private int curMsgIndex = 0;



    private void Awake()
    {
        CheckField();
        InitButtons();
        UpdateMsg();
    }

    private void CheckField()
    {
        if (null == btnSend)
        {
            Debug.LogError("btnSend is null");
        }

        if (null == btnMsgShuffle)
        {
            Debug.LogError("btnMsgShuffle is null");
        }

        if (null == msgList)
        {
            Debug.LogError("msgList is null");
        }

        // Reads msgList.Count, so this check relies on msgList being assigned.
        if (0 == msgList.Count)
        {
            Debug.LogError("0 == msgList.Count");
        }
    }

    private void InitButtons()
    {
        EventDelegate.Set(btnSend.onClick, OnClick_Send);
        EventDelegate.Set(btnMsgShuffle.onClick, OnClick_Shuffle);
    }

    private void UpdateMsg()
    {
        for (int i = 0; i < msgList.Count; ++i)
        {
            // Every parent is hidden before the current one is shown, so exactly one message is
            // visible.
            msgList[i].transform.parent.gameObject.SetActive(false);
        }

        msgList[curMsgIndex].transform.parent.gameObject.SetActive(true);
    }

    private void OnClick_Send()
    {
    }

    private void OnClick_Shuffle()
    {
        // With 3 messages the index runs 0, 1, 2, then wraps back to 0.
        ++curMsgIndex;
        if (msgList.Count <= curMsgIndex)
        {
            curMsgIndex = 0;
        }

        UpdateMsg();
    }
}
