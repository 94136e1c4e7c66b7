/*
 * Shows one tutorial message at the position named by the sign. Once the opening tween delay ends
 * and the sign's wait time has passed, the panel destroys itself with a tween. Init picks the text
 * entry and records waitTime, which WaitForMsg reads when it starts, so Init must run before the
 * tween delay ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelTutorialInGameMessage : BasePanel
{
	//---------------------------------------------------------------
    // 인스펙터
    //---------------------------------------------------------------
    [SerializeField]
    private UIWidget		widText;
    [SerializeField]
    private GameTutorialTextInfo[] labels;

    //---------------------------------------------------------------
	private float				waitTime;

    //---------------------------------------------------------------
    override protected void InitPanel()
    {
        // 강제 오픈 오크 처리에 필요
        autoStartTween = false;

        base.InitPanel();

        StartTweenDelay(()=> {
            StartCoroutine(WaitForMsg());
        });
    }

    //---------------------------------------------------------------
    public void Init(SignTutorialMessage _sign)
	{
		waitTime = _sign.waitTime;

        // message
        if(_sign.textPos == TYPE_GAME_TUTORIAL_POS.none) {
            NGUITools.SetActive(widText.gameObject, false);
        } else {
            NGUITools.SetActive(widText.gameObject, true);

            // Only entries whose pos matches stay visible and get the localized message.
            foreach(var iter in labels) {
                if(_sign.textPos == iter.pos) {
                    NGUITools.SetActive(iter.widContainer.gameObject, true);
                    iter.lblText.text = Localization2.Get(_sign.message);

                } else {
                    NGUITools.SetActive(iter.widContainer.gameObject, false);
                }
            }
        }
    }

    //---------------------------------------------------------------
    private IEnumerator WaitForMsg()
    {
        yield return new WaitForSeconds(waitTime);

        DestroyWithTween();
    }
}
