/*
 * Builds the stage-clear result screen from the server's result dictionary and passes the rewards,
 * missions and stars to child result widgets. InitPanel prepares the character, the pet and the
 * result act. Init first updates the adventure stage model from json["stage"], then fills the
 * ranking, buttons, rewards, missions, coin, stars and ad reward, and queues the result act. The
 * isActEnd flag, set only by the act's end callback, decides whether Close goes to the lobby or
 * skips the act. Button visibility depends on whether stage 1 or the final stage was just cleared,
 * using a global flag that InitButtons clears after reading it.
 */
#region

using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

#endregion

/// <summary>
/// 게임 결과 패널의 역할은 업적, 보상 팝업을 띄우는 역할만 하고
/// 실질적인 싱글턴 모델 미션 적립, 보상 적립 처리는 게임 결과 모델에서 한다
/// </summary>
public class PanelGameClearAdv : BasePanel
{
    [UnityEngine.Space(10)][SerializeField] private UIButton btnClose;
    [SerializeField] private ShareButton btnShare;
    [SerializeField] private RetryButton btnRetry;
    [SerializeField] private UIButton btnNextStage;
    [UnityEngine.Space(10)][SerializeField] private GameObject facebookInfo;
    [SerializeField] private GameObject facebookLogin;
    [SerializeField] private UIButton btnFacebook;
    [SerializeField] private GameObject invite;
    [SerializeField] private UIButton btnInvitation;
    [UnityEngine.Space(10)][SerializeField] private MyCharacter3DView solvonorView;
    [SerializeField] private MyPet3DView petView;
    [UnityEngine.Space(10)][SerializeField] private GameResultBgmPlayer bgmPlayer;
    [UnityEngine.Space(10)][SerializeField] private ResultActBase resultAct;

    // ◆ 점수 랭킹은 경쟁에서만 사용됨 ◆ 
    [SerializeField] private AdvStageRank advStageRank;
    [SerializeField] private ResultScoreBase resultScore;
    // ===========================

    [SerializeField] private ResultCoin coin;
    [SerializeField] private ResultMission mission;
    [SerializeField] private ResultRewardBase gameReward;
    [SerializeField] private ResultStar star;
    [SerializeField] private ResultStarGauge starGauge;
    [SerializeField] private ResultRewardAdBase rewardAd;
    [UnityEngine.Space(10)][SerializeField] private PanelCrazyOpen panelCrazyOpen;

    /// <summary>
    /// Only the resultAct.onEndAllAct callback assigned in InitAct sets this to true; until then
    /// Close skips the act instead of leaving.
    /// </summary>
    private bool isActEnd = false;

    public override void Close()
    {
        // Leaving needs a finished act and a visible close button. When InitLobbyButton hid the
        // button (first clear of stage 1, or first clear of the final stage), Close only passes a
        // skip to the act.
        if (isActEnd && btnClose.gameObject.activeSelf)
        {
            SceneChanger.ChangeIntoLobby(LobbySceneType.Stage);
        }
        else
        {
            resultAct.OnClick_Skip();
        }
    }

    //-------------------------------------------------------------------------------------
    // public
    //-------------------------------------------------------------------------------------

    public void Init(Dictionary<string, object> json)
    {
        // The setup that reads server data is handed to StartTweenDelay and the result act to
        // DoAfterTweenCompleted below; InitPanel has turned autoStartTween off for this panel.
        base.StartTweenDelay(() =>
        {
            // This runs first because the button, reward and star code below reads
            // G.LOBBY_ADV.stage, such as its id and chapterNo.
            G.LOBBY_ADV.stage.UpdateByJson(json["stage"] as Dictionary<string, object>);

            // 점수 랭킹
            if (advStageRank != null)
            {
                // A missing rank key gives null instead of an exception, and a value of another
                // type also becomes null through the as cast, so advStageRank.Init must accept
                // nulls.
                var rankAll = json.Has("rankAll") ? json["rankAll"] as List<object> : null;
                var rankMe = json.Has("rankMe") ? json["rankMe"] as Dictionary<string, object> : null;
                advStageRank.Init(rankAll, rankMe);
            }

            // 버튼
            InitButtons();
            // The button setup reads the stage that was just updated and the global clear flags,
            // and clears the final-stage flag at its end.
            InitGameReward(json);       // 게임 보상
            InitMission(json);          // 업적 
            InitCrazyOpenPanel(json);   // 매드 오픈
            resultScore.Init();         // 결과 점수
            // The coin display takes its amount from Game.result, not from the json.
            coin.Init(Game.result.coin);
            if (star != null)   // 스타 결과가 필요하지 않으면, star 프리팹 없음!
            {
                star.Init();
                if (starGauge != null)
                    starGauge.Init();
            }

            if (rewardAd != null)
                rewardAd.Init(json);

            // BGM
            bgmPlayer.Play();

            // 조명
            SingletonMB<LightControl>.instance.SetDefaultLightByTween();
        });

        DoAfterTweenCompleted(() =>
        {
            // The end of the act is tracked by onEndAllAct from InitAct, so the callback given
            // here is empty.
            resultAct.Play(()=> { });
        });
    }

    //-------------------------------------------------------------------------------------
    // protected
    //-------------------------------------------------------------------------------------

    protected override void InitPanel()
    {
        // This is set before base.InitPanel runs; the fail and loading panels do the same.
        autoStartTween = false;

        InitFacebookInfo();
        InitMySolvonor();
        InitMyPet();
        // InitAct registers the end callback that turns isActEnd on.
        InitAct();

        base.InitPanel();
    }

    //-------------------------------------------------------------------------------------
    // private : action handling
    //-------------------------------------------------------------------------------------
    private bool IsStage1CleardFirst()
    {
        // Needs both the global new-stage-open flag and stage id 1; any other stage id gives false
        // whatever the flag says.
        return G.isNewAdvStageOpen && 1 == G.LOBBY_ADV.stage.id;
    }

    private bool IsFinalStageCleared()
    {
        // The final stage is worked out from chapterLimit, whereas InitGameReward compares against
        // the final stage of the stage's own chapterNo.
        var finalID = SolvonorUtil.GetFinalStageID(G.LOBBY_ADV.chapterLimit);
        return finalID == G.LOBBY_ADV.stage.id;
    }

    private void InitButtons()
    {
        InitLobbyButton();
        InitRetryButton();
        InitNextStageButton();
        InitShareButton();
        // The flag is read by the three button initialisers above and then cleared here, so the
        // order of these calls matters.
        G.isFinalStageCleardFirst = false;
    }

    private void InitLobbyButton()
    {
        // 스테이지 1을 클리어 시에는 로비 버튼을 숨긴다
        // 최종 스테이지를 클리어할 시 로비 버튼은 최초 클리어만 숨기고, 이후에는 활성화시킨다
        if (IsStage1CleardFirst() || (IsFinalStageCleared() &&G.isFinalStageCleardFirst))
        {
            // With the button hidden, no click handler is set and Close cannot reach the lobby.
            NGUITools.SetActive(btnClose.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(btnClose.gameObject, true);
            // EventDelegate.Set replaces any handlers already on the button.
            EventDelegate.Set(btnClose.onClick, this.Close);
        }
    }

    private void InitRetryButton()
    {
        // Cases: first clear of the final stage hides retry; a repeat clear of the final stage
        // shows it in the next-stage slot; a first clear of stage 1 or a newly opened chapter
        // hides it; any other stage shows it.
        if (IsFinalStageCleared())
        {
            // 최종 스테이지 클리어시 리트라이 버튼을 숨긴다
            var isActive = false;
            if (G.isFinalStageCleardFirst)
            {
                SetRetryBtnActive(isActive);
            }
            else
            {
                isActive = true;
                SetRetryBtnActive(isActive);
                // On a repeat clear of the final stage InitNextStageButton hides the next-stage
                // button, so retry takes its place.
                btnRetry.transform.localPosition = btnNextStage.transform.localPosition;
            }
        }
        else if (IsStage1CleardFirst() || G.isNewAdvChapterOpen)
        {
            // 첫 스테이지 시 리트라이 버튼을 숨긴다
            var isActive = false;
            SetRetryBtnActive(isActive);
        }
        else
        {
            // 그 외 스테이지 시 리트라이 버튼을 활성화시킨다
            var isActive = true;
            SetRetryBtnActive(isActive);
        }
    }

    private void SetRetryBtnActive(bool isEnabled)
    {
        NGUITools.SetActive(btnRetry.gameObject, isEnabled);
        // The click handler is only assigned when the button is shown; a hidden button keeps
        // whatever onClick it had.
        if (false == isEnabled) return;
        // This matches OnClick_NextStage except for which global flag it raises before the same
        // scene change.
        btnRetry.onClick = () =>
        {
            G.isAdvRetry = true;
            SceneChanger.ChangeIntoLobbyAndOpenReady(Game.gameMode);
        };
    }

    private void InitNextStageButton()
    {
        // The reverse of the retry rule: on the final stage the next button is shown only on the
        // first clear, and there it opens the update-soon popup instead of a stage.
        if (IsFinalStageCleared())
        {
            // 최종 스테이지 클리어시 다음 스테이지 버튼을 최초 클리어만 활성화 시키고, 이후에는 숨긴다
            if (G.isFinalStageCleardFirst)
            {
                SetNextStageBtnActive(isEnabled: true, isFinalStageClearFirst: true);
            }
            else
            {
                SetNextStageBtnActive(isEnabled:false);
            }
        }
        else // 그 외 스테이지 시 다음 스테이지 버튼을 활성화 시킨다
        {
            SetNextStageBtnActive(isEnabled: true);
        }
    }

    /// <summary>
    /// isFinalStageClearFirst only picks the click handler and has no effect when the button is
    /// hidden.
    /// </summary>
    private void SetNextStageBtnActive(bool isEnabled, bool isFinalStageClearFirst = false)
    {
        NGUITools.SetActive(btnNextStage.gameObject, isEnabled);
        if (false == isEnabled) return;


        // 최초 깬 최종 스테이지 이고, 이후스테이지(모험 챕터 추가, 절대 미션 스테이지)가 아직 제작되지 않은 스테이지이면
        if (isFinalStageClearFirst)
        {
            EventDelegate.Set(btnNextStage.onClick, this.OnClick_OpenUpdateSoonPanel);
        }
        // 최초 깨는 최종 스테이지는 아니면서, 클리어만 했다면, 다음 스테이지를 실행시킨다
        else
        {
            EventDelegate.Set(btnNextStage.onClick, this.OnClick_NextStage);
        }
    }

    private void InitShareButton()
    {
        // The share button may be absent from the prefab; when present it is always hidden.
        if(btnShare == null)    return;
        NGUITools.SetActive(btnShare.gameObject, false);
    }

    private void InitGameReward(Dictionary<string, object> json)
    {
        // Holds the rewardLobby entries first; the list is then rebuilt from rewardGame below.
        var gameRewardList = new List<DReward>();

        if (json.Has("rewardLobby"))
        {
            var rewardLobby = json["rewardLobby"] as List<object>;
            foreach (object o in rewardLobby)
                gameRewardList.Add(new DReward(o as Dictionary<string, object>));
        }

        // 스테이지의 최종 스테이지를 클리어하면 
        DReward finalReward = null;

        // Only the first rewardLobby entry is used. When the stage id equals the final stage id of
        // its own chapterNo, it becomes finalReward for the reward slot; otherwise it goes to
        // G.advClearReward. With an empty list neither is touched, so G.advClearReward keeps any
        // earlier value.
        if (0 < gameRewardList.Count)
        {
            if (G.LOBBY_ADV.stage.id == SolvonorUtil.GetFinalStageID(G.LOBBY_ADV.stage.chapterNo))
            {
                finalReward = gameRewardList[0];
            }
            else
            {
                G.advClearReward = gameRewardList[0];
            }
        }

        if (gameReward != null)
        {
            // The lobby entries are no longer needed except finalReward, so a fresh list collects
            // the rewardGame entries.
            gameRewardList = new List<DReward>();

            if (json.Has("rewardGame"))
            {
                var rewardGame = json["rewardGame"] as List<object>;
                foreach (object o in rewardGame)
                    gameRewardList.Add(new DReward(o as Dictionary<string, object>));
            }

            if (null != finalReward)
            {
                // A final reward needs the two-argument Init of the ResultRewardAdv subtype, so in
                // this case gameReward must be that type.
                var slot = gameReward as ResultRewardAdv;
                slot.Init(gameRewardList, finalReward);
            }
            else
            {
                gameReward.Init(gameRewardList);
            }
        }
    }

    private void InitMission(Dictionary<string, object> json)
    {
        // The mission widget is optional; without it rewardMission is ignored.
        if (mission == null)    return;

        var missionList = new List<DReward>();

        if (json.Has("rewardMission"))
        {
            var rewardMission = json["rewardMission"] as List<object>;
            // A missing key still passes an empty list to mission.Init.
            foreach (object o in rewardMission) missionList.Add(new DReward(o as Dictionary<string, object>));
        }

        mission.Init(missionList);
    }

    private void InitCrazyOpenPanel(Dictionary<string, object> json)
    {
        // This returns early when the Crazy navigation is not locked, so the open panel is only
        // considered while it is still locked.
        if (!TG.IsLocked(LOCK_NAV.Crazy))
        {
            return;
        }

        if (panelCrazyOpen == null)
            return;

        // json["crazy"] must be present. Its string form is parsed: 0 means no panel, and any
        // other number is passed on, e.g. "2" gives Init(2).
        var isCrazyOpen = int.Parse(json["crazy"].ToString());
        if (isCrazyOpen != 0)
        {
            panelCrazyOpen.Init(isCrazyOpen);
        }
    }

    private void InitFacebookInfo()
    {
        if (facebookInfo == null)   return;
        // The null check on facebookInfo controls all three; the login and invite objects are
        // hidden along with it.
        NGUITools.SetActive(facebookInfo, false);
        NGUITools.SetActive(facebookLogin, false);
        NGUITools.SetActive(invite, false);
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

    private void InitAct()
    {
        resultAct.Init();
        // This callback is the only place that sets isActEnd.
        resultAct.onEndAllAct = () => { isActEnd = true; };
    }
    
    private void OnClick_NextStage()
    {
        // The next-stage flag is raised before the same lobby ready scene change that retry uses.
        G.isAdvNextStage = true;
        SceneChanger.ChangeIntoLobbyAndOpenReady(Game.gameMode);
    }

    private void OnClick_OpenUpdateSoonPanel()
    {
        // The popup result is cast and initialised right away.
        var panel = PopupControl.OpenPopup(TYPE_POPUP.UpdateSoon) as PanelUpdateSoon;
        panel.Init();
    }

    // 소셜 아이콘 버튼 눌렀을 때
    private void OnClick_Facebook()
    {
        // The login-confirm popup opens only from the login callback, with the Friend social type.
        GSSocialLogin.impl.LogInFriendSocial(() =>
        {
            var panel = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
            panel.Init(PanelSocialLoginConfirm.SocialType.Friend, true);
        });
    }

    // 초대 버튼을 눌렀을 때
    public void OnClick_Invite()
    {
        //초대할 친구를 선택하는 팝업 열기
        PanelFriendList panelFriendList = PopupControl.OpenPopup(TYPE_POPUP.friends) as PanelFriendList;
        // After the friend-list popup opens, it switches to its invitation tab.
        panelFriendList.OpenInvitationTab();
    }
}
