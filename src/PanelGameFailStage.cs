/*
 * Shows the stage-fail result: the coin earned, an optional ad reward, a crying character and an
 * idle pet, music and a result act. Init queues all setup, including InitAct, through
 * StartTweenDelay, and the act through DoAfterTweenCompleted. isActEnd, set only by the act's end
 * callback, decides whether Close goes to the lobby or skips the act. When the caller passes
 * _retry, LazyStart opens the retry popup after a short delay. Leaving by close or by retry hides
 * the 3D models and the ad-reward object first.
 */
#region

using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

#endregion

public class PanelGameFailStage : BasePanel
{
    [UnityEngine.Space(10)][SerializeField] private UIButton btnClose;
    [SerializeField] private RetryButton btnRetry;
    [UnityEngine.Space(10)][SerializeField] private Character3DView solvonorView;
    [SerializeField] private Pet3DView petView;
    [UnityEngine.Space(10)][SerializeField] private GameResultBgmPlayer bgmPlayer;
    [UnityEngine.Space(10)][SerializeField] private ResultActBase resultAct;
    [SerializeField] private ResultRewardAdBase rewardAd;

    [SerializeField] private ResultCoin coin;
    
    /// <summary>
    /// This is written inside the delayed setup in Init and read in LazyStart.
    /// </summary>
    private bool gameRetry;

    private bool isActEnd = false;

    public override void Close()
    {
        // Unlike the clear panel, there is no close-button visibility check; only the finished act
        // matters.
        if (isActEnd)
        {
            HideModels();

            if (rewardAd != null)
                rewardAd.gameObject.SetActive(false);

            SceneChanger.ChangeIntoLobby(LobbySceneType.Stage);
        }
        else
        {
            resultAct.OnClick_Skip();
        }
    }

    public void Init(bool _retry, int coinAmount, Dictionary<string, object> json)
    {
        StartTweenDelay(() =>
        {
            gameRetry = _retry;
            InitButtons();
            coin.Init(coinAmount);

            if (rewardAd != null)
                rewardAd.Init(json);

            // solvonor
            solvonorView.CreateModel(G.ME.car.mid, false);
            solvonorView.SetAnimation("Cry");

            // pet
            petView.CreateModel(G.ME.pet.mid, false);
            petView.SetAnimation("Stop");

            // BGM
            bgmPlayer.Play();

            // 조명
            SingletonMB<LightControl>.instance.SetDefaultLightByTween();

            // Here InitAct runs inside the delayed setup, not in InitPanel, so isActEnd can only
            // become true after this callback has run.
            InitAct();
        });

        DoAfterTweenCompleted(() =>
        {
            resultAct.Play(()=> { });
        });
    }

    protected override void InitPanel()
    {
        autoStartTween = false;
        base.InitPanel();
    }

    public override void LazyStart()
    {
        base.LazyStart();
        if (gameRetry)
        {
            PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
            // The block screen covers the 0.2 second wait and is closed only after the retry popup
            // has opened.
            StartCoroutine(OpenPopup_Retry(0.2f));
        }
    }

    private IEnumerator OpenPopup_Retry(float delay)
    {
        yield return new WaitForSeconds(delay);
        PopupControl.OpenPopup(TYPE_POPUP.gameRetry);
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
    }

    private void InitButtons()
    {
        EventDelegate.Set(btnClose.onClick, OnClick_Close);
        // onBeforeRetry hides the models; onClick then raises G.isAdvRetry and hides the ad reward
        // before the scene change.
        btnRetry.onBeforeRetry = () => { HideModels(); };
        btnRetry.onClick = () =>
        {
            G.isAdvRetry = true;

            if (rewardAd != null)
                rewardAd.gameObject.SetActive(false);

            SceneChanger.ChangeIntoLobbyAndOpenReady(Game.gameMode);
        };
    }

    private void InitAct()
    {
        resultAct.Init();
        resultAct.onEndAllAct = () => { isActEnd = true; };
    }

    private void HideModels()
    {
        solvonorView.SetActive(false);
        petView.SetActive(false);
    }

    private void ShowModels()
    {
        solvonorView.SetActive(true);
        petView.SetActive(true);
    }

    //-------------------------------------------------------------------------------------
    // private : action handling
    //-------------------------------------------------------------------------------------

    private void OnClick_Close()
    {
        Close();
    }
}
