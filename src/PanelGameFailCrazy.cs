/*
 * Shows the result of a failed crazy stage from the server reply. When the opening tween starts,
 * Init refreshes the lobby stage data, then sets up buttons, progress, coins, a single lucky
 * reward and the crying character and pet. After the tween it plays the result animation, whose
 * end may open the continue popup. Close skips the animation first and only hides the models and
 * returns to the crazy lobby once it has ended.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelGameFailCrazy : BasePanel
{
    [SerializeField]
    private AudioSource sfxOpen;
    [SerializeField]
    private Character3DView solvonorView;
    [SerializeField]
    private Pet3DView petView;
    [SerializeField]
    private ResultCoin coin;
    [SerializeField]
    private UIButton btnClose;
    [SerializeField]
    private RetryButton btnRetry;
    [SerializeField]
    private ProgressState_Crazy progressState;
    [SerializeField]
    private GameResultBgmPlayer bgmPlayer;
    [SerializeField]
    private ResultRewardLucky rewardLucky;
    [SerializeField]
    private ResultActBase resultAct;
    
    /// <summary>
    /// True once every result act has ended; read by Close.
    /// </summary>
    bool isActEnd = false;

    public override void Close()
    {
        if (isActEnd)
        {
            HideModels();
            rewardLucky.gameObject.SetActive(false);
            SceneChanger.ChangeIntoLobby(LobbySceneType.Crazy);
        }
        else
        {
            resultAct.OnClick_Skip();
        }
    }

    public void Init(Dictionary<string, object> _json)
    {
        StartTweenDelay(() =>
        {
            // The lobby stage data is refreshed first, so the progress state set below reads the
            // server's value.
            G.LOBBY_CRA.UpdateByJson(_json["stage"] as Dictionary<string, object>);

            int coin = 0;
            if(_json.Has("coin"))
            {
                coin = int.Parse(_json["coin"].ToString());
            }

            InitButtons();
            InitProgressState();
            InitCoinReward(coin);
            InitReward(_json);

            solvonorView.CreateModel(G.ME.car.mid, false);
            solvonorView.SetAnimation("Cry");
            petView.CreateModel(G.ME.pet.mid, false);
            petView.SetAnimation("Stop");
            sfxOpen.Play();
            bgmPlayer.Play();

            SingletonMB<LightControl>.instance.SetDefaultLightByTween();
        });

        DoAfterTweenCompleted(() =>
        {
            DoAfterTweenCompleted(() =>
            {
                resultAct.Play(() =>
                {

                });

                // The end callback offers the continue popup only when at least one stage has been
                // cleared, i.e. stageToClear above 0.
                resultAct.onEndAllAct = () =>
                {
                    if(G.LOBBY_CRA.stageToClear > 0)
                    {
                        PopupControl.OpenPopup(TYPE_POPUP.crazyContinue);
                    }

                    isActEnd = true;
                };
            });
        });

        TG.SetTutorialFlag_Game(TG.TUTO_FLOW.guideCrazyPlayed);
    }

    protected override void InitPanel()
    {
        autoStartTween = false;

        base.InitPanel();
        InitAct();
    }

    private void InitAct()
    {
        resultAct.Init();
    }

    private void InitButtons()
    {
        EventDelegate.Set(btnClose.onClick, OnClick_Close);
        // Models are hidden before a retry, and the lucky reward before the scene change.
        btnRetry.onBeforeRetry = HideModels;
        btnRetry.onClick = () =>
        {
            rewardLucky.gameObject.SetActive(false);
            SceneChanger.ChangeIntoLobbyAndOpenReady(Game.gameMode);
        };
    }

    private void InitProgressState()
    {
        // prev equals the current value, so progress is shown without a change between the two.
        int prev = G.LOBBY_CRA.stageToClear;
        progressState.Init(G.LOBBY_CRA.stageToClear, prev);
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

    private void InitCoinReward(int _coin)
    {
        coin.Init(_coin);
    }

    private void InitReward(Dictionary<string, object> _json)
    {
        List<DReward> rewards = new List<DReward>();

        foreach (object _result in _json["rewardGame"] as List<object>)
            rewards.Add(new DReward(_result as Dictionary<string, object>));

        // Only the first reward is shown; with none, the lucky reward gets null.
        DReward reward = null;
        if(!rewards.IsNullOrEmpty())
        {
            reward = rewards[0];
        }
        rewardLucky.Init(reward);
    }

    private void OnClick_Close()
    {
        Close();
    }

    /// <summary>
    /// The 3D models are hidden while a share popup is open and shown again when it or the setting
    /// popup closes.
    /// </summary>
    void OnBeforeSharePopupOpen()
    {
        HideModels();
    }

    void OnCloseSharePopup()
    {
        ShowModels();
    }
    void onCloseSettingPopup()
    {
        ShowModels();
    }
}
