/*
 * Shows a notice with a button only when the friend account is logged in and the caller reports no
 * own rank, and forwards button clicks to the callback given to Init.
 */
using UnityEngine;
using System;

public class EmptyMyRecordNotice : MonoBehaviour
{
    [SerializeField] private GameObject root;
    [SerializeField] private UIButton   btn;

    /// <summary>
    /// Starts as a no-op so the field holds a delegate before Init assigns one.
    /// </summary>
    private System.Action onClick = () => { };

    public void Init(bool _emptyMyRank, System.Action _onClick)
    {
        root.SetActive(false);

        if (SocialControl.isFriendLoggedIn && _emptyMyRank)
        {
            root.SetActive(true);

            this.onClick = _onClick;
            EventDelegate.Set(btn.onClick, OnClick_Btn);
        }
    }

    private void OnClick_Btn()
    {
        onClick();
    }
}
