/*
 * Shows the result of a cleared crazy stage. InitPanel prepares the character, pet, progress bar
 * and result animation; Init, given the server reply, sets up buttons, coins and rewards when the
 * opening tween starts, and plays the result animation after the tween ends. Close first skips the
 * animation and returns to the crazy lobby only once every act has ended.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelGameClearCrazy : BasePanel
{
    [SerializeField]
    private UIButton btnClose;
    [SerializeField]
    private UIButton btnNextStage;
    [SerializeField]
    private UIButton btnClear;
    [SerializeField]
    private ProgressState_Crazy state;
    [SerializeField]
    private ResultActBase resultAct;
    [SerializeField]
    private ResultCoin resultCoin;
    [SerializeField]
    private MyCharacter3DView solvonorView;
    [SerializeField]
    private MyPet3DView petView;
    [SerializeField]
    private ResultRewardBase gameReward;
    [SerializeField]
    private GameResultBgmPlayer bgmPlayer;


    /// <summary>
    /// Set by the result animation's end callback; decides whether Close skips or leaves.
    /// </summary>
    bool isActEnd = false;

    public override void Close()
    {
        if (isActEnd)
        {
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
            // With stages left, e.g. stageToClear 1 and stageLimit 3 (1+1 < 3), the close and next
            // buttons show; on the last stage, e.g. 2 of 3, only the clear button shows and
            // completion info is stored for the lobby.
            if (G.LOBBY_CRA.stageToClear + 1 < G.LOBBY_CRA.stageLimit)
            {
                btnClear.gameObject.SetActive(false);

                btnClose.gameObject.SetActive(true);
                EventDelegate.Set(btnClose.onClick, OnClick_Close);
                btnNextStage.gameObject.SetActive(true);
                EventDelegate.Set(btnNextStage.onClick, OnClick_NextStage);
            }
            else
            {
                btnClose.gameObject.SetActive(false);
                btnNextStage.gameObject.SetActive(false);
                btnClear.gameObject.SetActive(true);
                EventDelegate.Set(btnClear.onClick, OnClick_Close);
                DCrazyLobby.completeInfo = new DCrazyCompleteInfo(G.LOBBY_CRA.id, G.LOBBY_CRA.stage.id, G.LOBBY_CRA.reward);
            }

            InitCoin(_json);
            InitGameReward(_json);
            bgmPlayer.Play();
            SingletonMB<LightControl>.instance.SetDefaultLightByTween();
        });

        DoAfterTweenCompleted(() =>
        {
            resultAct.Play(() =>
            {

            });
        });

        TG.SetTutorialFlag_Game(TG.TUTO_FLOW.guideCrazyPlayed);
    }

    protected override void InitPanel()
    {
        // Turned off before base setup, so the tween starts only when Init calls StartTweenDelay.
        autoStartTween = false;

        base.InitPanel();
        InitMySolvonor();
        InitMyPet();
        InitProgressState();
        InitAct();
    }

    private void InitProgressState()
    {
        state.Init(G.LOBBY_CRA.stageToClear);
    }

    private void OnClick_NextStage()
    {
        SceneChanger.ChangeIntoLobbyAndOpenReady(Game.gameMode);
    }    

    private void OnClick_Close()
    {
        Close();
    }

    private void InitMySolvonor()
    {
        solvonorView.Init();
        solvonorView.SetAnimation("Clear");
    }

    private void InitMyPet()
    {
        petView.Init();
    }

    private void InitCoin(Dictionary<string, object> _json)
    {
        int coin = 0;
        // A missing coin entry shows 0; the value is parsed from its text form.
        if (_json.Has("coin"))
        {
            coin = int.Parse(_json["coin"].ToString());
        }
        resultCoin.Init(coin);
    }

    private void InitGameReward(Dictionary<string, object> _json)
    {
        List<DReward> rewards = new List<DReward>();

        // rewardGame has to be present and a list; each entry becomes one DReward.
        foreach (object _result in _json["rewardGame"] as List<object>)
            rewards.Add(new DReward(_result as Dictionary<string, object>));

        gameReward.Init(rewards);
    }

    private void InitAct()
    {
        resultAct.Init();
        resultAct.onEndAllAct = () =>
        {
            isActEnd = true;
        };
    }
}
