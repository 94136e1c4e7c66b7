/*
 * Shows a notice with a button when the friend account is logged in and the caller reports an
 * empty list, and forwards clicks to the callback given to Init.
 */
using System;
using UnityEngine;

public class EmptyRaceMsgNotice : MonoBehaviour
{
    [SerializeField] private GameObject root;
    [SerializeField] private UIButton   btn;

    private System.Action onClick = () => { };

    public void Init(bool _empty, System.Action _onClick)
    {
        // Hiding first means a later Init with a false condition clears a notice shown by an
        // earlier call.
        root.SetActive(false);

        if (SocialControl.isFriendLoggedIn && _empty)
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
