/*
 * Drives a step-by-step in-game tutorial popup from a sign's list of GameTutorialInfo, and Set
 * shows step 0. SetInfo turns on the focus, text and pointer entries that match a step and points
 * the camera at the arrow or the car. It also fires the step's start action and disables the close
 * button for the step's wait time. A later tap on close fires the step's end action and advances;
 * after the last step it asks InGameTutorialControl to close the popup. Animator events toggle the
 * hand and pointer effects, and Hide clears the arrow and unpauses the game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelTutorialInGameAction : BasePanel
{
	//---------------------------------------------------------------
    // 인스펙터
    //---------------------------------------------------------------
    [SerializeField]
    private UIButton 		btnClose;

    [SerializeField]
    private AudioSource     sfxTap;

    [SerializeField]
    private UIWidget		widFocus;
    [SerializeField]
    private UIWidget		widText;
    [SerializeField]
    private UIWidget		widPointer;

    [SerializeField]
    private GameTutorialFocusInfo[] focuses;
    [SerializeField]
    private GameTutorialTextInfo[] labels;
    [SerializeField]
    private GameTutorialPointerInfo[] pointers;

    //---------------------------------------------------------------
    private GameModeBase					ctlGame;
    private TutorialArrow					arrow;
    private List<GameTutorialInfo>			infos;
    /// <summary>
    /// Index of the current step in infos. Set resets it to 0 and OnClick_Close advances it.
    /// </summary>
    private int 							msgIdx = 0;
    /// <summary>
    /// Skip hint of the active text entry, revealed by BlockTouch once the wait ends. It is null
    /// when the step has no text.
    /// </summary>
    private UIWidget						currentSkip;
    private UIWidget						currentPointer;
    private GameTutorialFocusInfo           currentFocus;

    /// <summary>
    /// False from the start of each step until its wait time passes. OnClick_Close ignores taps
    /// while it is false.
    /// </summary>
    private bool skipable = false;

    //---------------------------------------------------------------
    override public void Hide()
	{
		arrow = null;
        // Hiding unpauses the game and drops the arrow reference.
        Game.isPaused = false;

        base.Hide();
    }

    //---------------------------------------------------------------
    override protected void InitPanel()
    {
        // 강제 오픈 오크 처리에 필요
        autoStartTween = false;

        base.InitPanel();

        // Runs the lazy-start sequence right away inside InitPanel.
        BeforeLazyStart();
        SetActiveChildren();

        LazyStart();
    }

    //---------------------------------------------------------------
    public void Init(GameModeBase _ctlGame)
    {
        ctlGame = _ctlGame;

        EventDelegate.Set(btnClose.onClick, OnClick_Close);
    }

    //---------------------------------------------------------------
    public void Set(SignTutorial2 _sign, TutorialArrow _arrow)
    {
        arrow = _arrow;
        if(arrow != null) {
            arrow.SetTransform(_sign.arrowPos, _sign.arrowRot);
        }

        // infos must hold at least one step, because step 0 is shown at once.
        infos = _sign.infos;
        msgIdx = 0;

        SetInfo(infos[msgIdx]);

        G.DispatchEvent<EUIEvent>(EventCreator.StartPopupOpeningTween(popupType));
    }

    //---------------------------------------------------------------
    private void SetInfo(GameTutorialInfo _info)
    {
        btnClose.isEnabled = false;

        if(_info.startAction != TYPE_GAME_TUTORIAL_ACTION.none) {
            G.ED.DispatchEvent<ETutorialEvent>( EventCreator.TutorialActionEvent(_info.startAction) );
        }

        if(arrow != null) {
            arrow.SetInfo(_info);
        }

        // 포커스
        if(_info.focusPos == TYPE_GAME_TUTORIAL_POS.none) {
            widFocus.gameObject.SetActive(false);
        } else {
            widFocus.gameObject.SetActive(true);

            // Entries whose pos matches are shown with their backdrop and become currentFocus. If
            // none matches, currentFocus keeps the previous step's entry.
            foreach(var iter in focuses) {
                if(_info.focusPos == iter.pos) {
                    currentFocus = iter;

                    iter.root.SetActive(true);
                    iter.widBackdrop.gameObject.SetActive(true);

                } else {
                    iter.root.SetActive(false);
                    iter.widBackdrop.gameObject.SetActive(false);
                }
            }

            // Puts the hand back in its ready pose for the new focus.
            HideFocusEffect();
        }


        // 말풍선
        currentSkip = null;
        if(_info.textPos == TYPE_GAME_TUTORIAL_POS.none) {
            NGUITools.SetActive(widText.gameObject, false);
        } else {
            NGUITools.SetActive(widText.gameObject, true);

            // The matching text entry gets the localized message, and its skip hint stays hidden
            // until BlockTouch reveals it.
            foreach(var iter in labels) {
                if(_info.textPos == iter.pos) {
                    NGUITools.SetActive(iter.widContainer.gameObject, true);
                    NGUITools.SetActive(iter.widSkip.gameObject, false);

                    iter.lblText.text = Localization2.Get(_info.message);
                    currentSkip = iter.widSkip;
                } else {
                    NGUITools.SetActive(iter.widContainer.gameObject, false);
                }
            }
        }

        currentPointer = null;
        if(_info.pointerPos == TYPE_GAME_TUTORIAL_POS.none) {
            NGUITools.SetActive(widPointer.gameObject, false);
        } else {
            NGUITools.SetActive(widPointer.gameObject, true);

            foreach(var iter in pointers) {
                if(_info.pointerPos == iter.pos) {
                    NGUITools.SetActive(iter.widContainer.gameObject, true);
                    currentPointer = iter.widPointer;
                } else {
                    NGUITools.SetActive(iter.widContainer.gameObject, false);
                }
            }
        }

        // The camera follows the arrow only when the step asks for it and an arrow exists;
        // otherwise it follows the car.
        if(_info.camTarget == TYPE_TUTORIAL_ARROW_CAMERA_TARGET.arrow && arrow != null) {
            ctlGame.SetCameraFollowTarget(arrow.transform);
        } else {
            ctlGame.SetCameraFollowTarget(ctlGame.ctlCar.compTransform);
        }

        // 스킵
        skipable = false;
        // Example: a waitTime of 1.5 keeps the close button disabled and the skip hint hidden for
        // 1.5 seconds.
        StartCoroutine(BlockTouch(_info.waitTime));
    }

    private IEnumerator BlockTouch(float _duration)
    {
        yield return new WaitForSeconds(_duration);

        if(currentSkip != null) {
            NGUITools.SetActive(currentSkip.gameObject, true);
        }

        btnClose.isEnabled = true;
        skipable = true;
    }

    // Animator Event
	public void ShowPointerEffect()
	{
        // Reads the current step, so it relies on Set having filled infos.
        var data = infos[msgIdx];

        bool b = (data.pointerPos != TYPE_GAME_TUTORIAL_POS.none);
        if(currentPointer != null) {
            NGUITools.SetActive(currentPointer.gameObject, b);
        }
    }

    // Animator Event
    public void ShowFocusEffect()
    {
        // ShowFocusEffect and ShowFocusEffect2 swap the ready hand for one of two tap poses and
        // play the tap sound. HideFocusEffect restores the ready pose.
        NGUITools.SetActive(currentFocus.widHandReady.gameObject, false);
        NGUITools.SetActive(currentFocus.widHandTab.gameObject, true);

        sfxTap.Play();
    }

    // Animator Event
    public void ShowFocusEffect2()
    {
        NGUITools.SetActive(currentFocus.widHandReady.gameObject, false);
        NGUITools.SetActive(currentFocus.widHandTab2.gameObject, true);

        sfxTap.Play();
    }

    // Animator Event
    public void HideFocusEffect()
    {
        NGUITools.SetActive(currentFocus.widHandReady.gameObject, true);
        NGUITools.SetActive(currentFocus.widHandTab.gameObject, false);
        NGUITools.SetActive(currentFocus.widHandTab2.gameObject, false);
    }

	//---------------------------------------------------------------
    //---------------------------------------------------------------
    
    public void OnClick_Close()
    {
        if(skipable == false){ return;}

        // The end action of the finished step fires before the index moves on.
        if(infos[msgIdx].endAction != TYPE_GAME_TUTORIAL_ACTION.none) {
            G.ED.DispatchEvent<ETutorialEvent>( EventCreator.TutorialActionEvent(infos[msgIdx].endAction) );
        }

        msgIdx ++;
        if(msgIdx < infos.Count) {
            SetInfo(infos[msgIdx]);

            // A click-tutorial event follows only when the new step has no start action or its
            // start action resets the jump.
            if(infos[msgIdx].startAction == TYPE_GAME_TUTORIAL_ACTION.none ||
                infos[msgIdx].startAction == TYPE_GAME_TUTORIAL_ACTION.resetJump)
            {
                G.ED.DispatchEvent<EUIEvent>( EventCreator.ClickTutorial() );
            }

        } else {
            // After the last step, the controller closes this popup.
            SingletonMB2<InGameTutorialControl>.instance.CloseActionPopup();
        }
    }
}
