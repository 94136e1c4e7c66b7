/*
 * Keeps the mail button's badge in step with the gift count. While the button is enabled, a
 * coroutine polls once a second and changes the notice only when the count differs from the last
 * one shown. A click opens the message popup.
 */
using System.Collections;
using UnityEngine;

public class MessageButton : MonoBehaviour
{
    [SerializeField] private UIButton btn;
    [SerializeField] private GameObject newMsgNotice;
    [SerializeField] private UILabel lblNewMsgNum;
    /// <summary>
    /// -1 makes the first poll update the display for any non-negative count.
    /// </summary>
    private int curNewMsgNum = -1;
    private Coroutine newMsgChecker;

    public void Init()
    {
        // Stores the new loop's handle in place of any earlier one.
        this.newMsgChecker = StartCoroutine(this.CheckNewMessage());
    }

    private void Awake()
    {
        EventDelegate.Set(this.btn.onClick, this.OnClick_Mail);
    }

    private void OnEnable()
    {
        if (null != this.newMsgChecker)
        {
            // Stops the previous loop before starting another, so re-enabling doesn't add a second
            // poller.
            StopCoroutine(this.newMsgChecker);
        }

        this.newMsgChecker = StartCoroutine(this.CheckNewMessage());
    }

    private void OnDisable()
    {
        if (null != this.newMsgChecker)
        {
            StopCoroutine(this.newMsgChecker);
            this.newMsgChecker = null;
        }
    }

    private IEnumerator CheckNewMessage()
    {
        while (true)
        {
            SetNewMsgNum();
            yield return new WaitForSeconds(1f);
        }
    }

    private void SetNewMsgNum()
    {
        if (G.BADGE == null)
        {
            return;
        }

        // An unchanged count skips the UI update.
        if (this.curNewMsgNum == G.BADGE.gift)
        {
            return;
        }

        this.curNewMsgNum = G.BADGE.gift;

        // A count of zero or less hides the notice. A positive count shows it along with the
        // number.
        if (this.curNewMsgNum > 0)
        {
            this.newMsgNotice.SetActive(true);
            this.lblNewMsgNum.text = this.curNewMsgNum.ToString();
        }
        else
        {
            this.newMsgNotice.SetActive(false);
        }
    }

    private void OnClick_Mail()
    {
        PopupControl.OpenPopup(TYPE_POPUP.message);
    }
}
