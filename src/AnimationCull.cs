/*
 * Callbacks from a VisibleCheckControl, registered through SetVisibleCallback, drive a nested
 * control that switches every WELVANIXAnimation under this object on or off as a group. Awake
 * builds that control, and it hooks each child animation's onPlayFirst so that the first play of
 * any child is reported once. Becoming visible always turns the animations on. Becoming invisible
 * turns them off only after that first play has happened. If the first play happens while the
 * object is invisible, the animations are turned off at once.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Pauses child WELVANIXAnimations while off screen, but only after one of them has played for the first
/// time.
/// </summary>
public class AnimationCull : MonoBehaviour
{
    private WELVANIXAnimationControl aniControl;
    /// <summary>
    /// Holds the last reported visibility. It starts false, so until a callback arrives the object
    /// counts as off screen.
    /// </summary>
    private bool visible;
    private bool aniFirst;

    public void SetVisibleCallback(VisibleCheckControl _visibleCheck)
    {
        _visibleCheck.AddListener(OnVisible, OnInvisible);
    }

    void Awake()
    {
        aniControl = new WELVANIXAnimationControl(gameObject, OnPlayAniFirst);
    }


    private void OnVisible()
    {
        visible = true;
        aniControl.TurnOn();
    }

    private void OnInvisible()
    {
        visible = false;
        // Before the first play the animations are left running, so that first play is not
        // blocked.
        if(aniFirst) aniControl.TurnOff();
    }

    private void OnPlayAniFirst()
    {
        aniFirst = true;
        if (visible) return;
        aniControl.TurnOff();
    }

    class WELVANIXAnimationControl
    {
        private List<WELVANIXAnimation> welvanixAniList = new List<WELVANIXAnimation>();
        /// <summary>
        /// Makes onPlayFirst fire only once, however many child animations report their first play.
        /// </summary>
        private bool playFirst;

        private Action onPlayFirst = () => { };
        
        public WELVANIXAnimationControl(GameObject _owner, Action _onPlayFirst)
        {
            onPlayFirst = _onPlayFirst;
                
            // Passing true includes children on inactive objects.
            WELVANIXAnimation[] welvanix = _owner.GetComponentsInChildren<WELVANIXAnimation>(true);

            if (!welvanix.IsNullOrEmpty())
            {
                for (int i = 0; i < welvanix.Length; i++)
                {
                    welvanix[i].onPlayFirst = OnPlayFirst;
                    welvanixAniList.Add(welvanix[i]);
                }

                welvanixAniList = new List<WELVANIXAnimation>(welvanix);
            }
        }

        public void TurnOn()
        {
            if (welvanixAniList == null) return;
            for (int i = 0; i < welvanixAniList.Count; i++)
            {
                welvanixAniList[i].TurnOn();
            }
        }
        public void TurnOff()
        {
            if (welvanixAniList == null) return;
            for (int i = 0; i < welvanixAniList.Count; i++)
            {
                welvanixAniList[i].TurnOff();
            }
        }

        private void OnPlayFirst()
        {
            if (!playFirst)
            {
                playFirst = true;
                onPlayFirst();
            }
        }
    }
}
