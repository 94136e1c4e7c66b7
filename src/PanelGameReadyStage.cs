/*
 * Ready screen for an adventure stage, filling the hooks of PanelGameReadyBase. RequestGameReady
 * asks the server to prepare the stage, and the reply fills the stage number, goal, rank, boosters
 * and stars, then opens the tutorial flows. RequestGameStart sends the stage id with the booster
 * choice string. Its reply loads the map data into Game, and StartGame records the state before
 * play and changes scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelGameReadyStage : PanelGameReadyBase
{
    [SerializeField] UILabel lblStageNum;
    [SerializeField] UILabel lblGoal;
    [SerializeField] StageStar stageStar;
    [SerializeField] GameObject checkMission;

    [SerializeField] AdvStageRank advStageRank;
    [SerializeField] TweenPosition rankTween;

    // FACEBOOK
    [SerializeField] GameObject facebookInfo;
    [SerializeField] GameObject facebookLogin;
    [SerializeField] UIButton btnFacebook;
    [SerializeField] GameObject invite;
    [SerializeField] UIButton btnInvitation;

    #region InitPanel
    protected override void InitPanel()
	{
        base.InitPanel();

        // Hidden until the prepare reply sets its text.
        if (lblStageNum != null)
            NGUITools.SetActive(lblStageNum.gameObject, false);
        
        if (stageStar != null)
        {
            stageStar.Reset();
            stageStar.TurnOff();
            // The goal label and mission check are hidden only when the star widget exists.
            NGUITools.SetActive(lblGoal.gameObject, false);
            NGUITools.SetActive(checkMission.gameObject, false);
        }

        if (advStageRank != null)
        {
            advStageRank.Reset();
        }
    }

    protected override void InitGameMode()
    {
        Game.gameMode = G.LOBBY_ADV.stage.gameMode;
	}

    protected override void InitBatteryPopupType()
    {
        batteryPopupType = TYPE_POPUP.batteryNormal;
    }

    protected override TYPE_BATTERY GetBatteryType()
    {
        return TYPE_BATTERY.normal;
    }
    #endregion

    #region RequestGameReady
    protected override void RequestGameReady()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        // The stage is set locally before the request, and the reply then updates that stage
        // object.
        G.LOBBY_ADV.SetStage(G.stageId);

        DRequestParam param = new DRequestParam();
        param.Add("stage", G.stageId);
        GSApi.impl.PrepareAdventureMode(
            param, RequestGameReady_Completed, RequestGameReady_Failed);
    }

    protected override void HandleRequestGameReady(Dictionary<string, object> json)
    {
        base.HandleRequestGameReady(json);

        G.LOBBY_ADV.stage.UpdateByJson(
            json["stage"] as Dictionary<string, object>);

        Game.isFirstPlay = G.LOBBY_ADV.stage.isFirst;

        if (lblStageNum != null)
        {
            NGUITools.SetActive(lblStageNum.gameObject, true);
            // For stage 12 this gives the localized prefix, a space, then 12.
            lblStageNum.text = Localization2.Get("@UI_0019") + " " + G.LOBBY_ADV.stage.id.ToString();
        }

        InitGoal();
        InitRank(json);
        InitBooster();

        if (stageStar != null)
        {
            stageStar.TurnOn(G.LOBBY_ADV.stage.star);
        }

		TG.OpenFlowTutorial(TG.TUTO_FLOW.guideStageReadyStart);
		TG.OpenFlowTutorial(TG.TUTO_FLOW.guideStageReadyStart2);
		TG.OpenFlowTutorial(TG.TUTO_FLOW.guideStageReadyStart3);
		TG.OpenFlowTutorial(TG.TUTO_FLOW.guideBooster1);
		TG.OpenFlowTutorial(TG.TUTO_FLOW.guideBooster2);
		TG.OpenFlowTutorial(TG.TUTO_FLOW.guideBooster3);
    }

    private void InitFacebookInfo()
    {
        if (facebookInfo == null)
            return;
        
        NGUITools.SetActive(facebookInfo, false);
        NGUITools.SetActive(facebookLogin, false);
        NGUITools.SetActive(invite, false);

        // invite friends
        if (SocialControl.isFriendLoggedIn == false)
        {
            NGUITools.SetActive(facebookInfo, true);
            NGUITools.SetActive(facebookLogin, true);
            EventDelegate.Set(btnFacebook.onClick, OnClick_Facebook);
        }
        else if (G.FRIENDS.GetGameUsers().Count == 0)
        {
            NGUITools.SetActive(facebookInfo, true);
            NGUITools.SetActive(invite, true);
            EventDelegate.Set(btnInvitation.onClick, OnClick_Invite);
        }
    }

    private void InitGoal()
    {
        if (lblGoal == null)
            return;

        NGUITools.SetActive(lblGoal.gameObject, true);
        // The check mark shows only if the stage mission is already cleared.
        NGUITools.SetActive(checkMission.gameObject, G.LOBBY_ADV.stage.mission.isClear);
        
        string desc = string.Empty;
        desc = G.LOBBY_ADV.stage.descMission;

        lblGoal.text = desc;
    }

    private void InitRank(Dictionary<string, object> json)
    {
        if (advStageRank == null)
            return;

        // A missing key, or a value of another type, gives null, which is passed on to the rank
        // widget as is.
        List<object> rank_all = json.Has("rankAll") ? json["rankAll"] as List<object> : null;
        Dictionary<string, object> rank_me = json.Has("rankMe") ? json["rankMe"] as Dictionary<string, object> : null;

        advStageRank.Init(rank_all, rank_me);

        // The slide-in restarts from its first frame on each reply.
        rankTween.ResetToBeginning();
        rankTween.PlayForward();
    }
    #endregion

    #region RequestGameStart
    protected override void RequestGameStart()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        if (booster != null)
        {
            // Paid booster selections are reported before the start request is sent.
            booster.TrackBuy("ADV");
        }

        DRequestParam param = new DRequestParam();
        param.Add("stage", G.LOBBY_ADV.stage.id);
        // With no booster object the string is "000"; otherwise it has one 1 or 0 per slot.
        param.Add("boost", booster == null ? "000" : booster.GetBoosterInfoForServer());
        GSApi.impl.StartAdventureMode(
            false, param, RequestGameStart_Completed, RequestGameStart_Failed);
    }

    protected override void HandleRequestGameStart(Dictionary<string, object> json)
    {
        G.LOBBY_ADV.stage.UpdateByJson(
            json["stage"] as Dictionary<string, object>);

        // The stage is updated from the start reply before its map and heart go to Game.InitData
        // along with the full reply.
        Game.InitData(G.LOBBY_ADV.stage.map, G.LOBBY_ADV.stage.heart, json);
    }

    protected override void StartGame()
    {
        // The same stage id is stored as the last played stage and as the stage now in play.
        UserStorage.Game.lastPlayedStageId = G.stageId;
        G.curPlayingAdvStage = G.stageId;

        // Total stars, the chapter id and the mission clear state are copied before play; the
        // mission list holds one entry, for this stage.
        G.ME.totalStarBeforAdv = G.ME.totalStar;
        G.ME.chapterIdBeforAdv = G.chapterId;
        G.ME.missionClearBeforeAdv = new List<bool>();
        G.ME.missionClearBeforeAdv.Add(G.LOBBY_ADV.stage.mission.isClear);

        SceneChanger.ChangeToGameLoading();
    }
    #endregion

    #region FACEBOOK
    private void OnClick_Facebook()
    {
		GSSocialLogin.impl.LogInFriendSocial(
			() =>
			{
				var panel = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
				panel.Init(PanelSocialLoginConfirm.SocialType.Friend, true);
			}
        );
    }

    private void OnClick_Invite()
    {
        var panel = PopupControl.OpenPopup(TYPE_POPUP.friends) as PanelFriendList;
        panel.OpenInvitationTab();
    }
    #endregion
}
