/*
 * Base for the result panel of a race against the stage's ghosts, with subclasses supplying the
 * result display and character models. InitPanel wires the close button, hides sharing and
 * initializes the rank display. Init defers the rest into StartTweenDelay: character and pet
 * models, the challenge message, rank points, coins, the subclass result, the retry button, and
 * the result act with its end handler. Playback starts only after the panel tween completes. Close
 * skips the act while it is running and returns to the race lobby afterwards. A win with a friend
 * session open can also open a message popup to the first ghost.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PanelGameResultRace2 : BasePanel
{
    [SerializeField]
    protected List<Character3DView> solvonorList;

    [SerializeField]
    private List<Pet3DView> petList;

    [SerializeField]
    private UIButton btnClose;

    [SerializeField]
    private UIButton btnRetry;

    [SerializeField]
    private ShareButton btnShare;

    [SerializeField]
    private ResultActBase resultAct;

    [SerializeField]
    private ResultCoin resultCoin;

    [SerializeField]
    private ResultRankPoint rankPoint;

    [SerializeField]
    private GameResultBgmPlayer bgmPlayer;

    [SerializeField]
    private ResultMyRank result;
    
    [SerializeField]
    private GameObject msgChallenge;

    [SerializeField]
    private GameObject titleVs;

    [SerializeField]
    private GameObject titleChallenge;

    /// <summary>
    /// Set only inside the delayed setup, before InitResult runs, so subclasses read the current
    /// value there.
    /// </summary>
    protected bool isClear;
    /// <summary>
    /// Becomes true only when resultAct reports that all acts have ended; Close uses it to decide
    /// between skipping and leaving.
    /// </summary>
    protected bool isActEnd;

    public override void Close()
    {
        // The first press during the act only skips it; a press after the act has ended changes
        // into the race lobby.
        if (isActEnd)
        {
            SceneChanger.ChangeIntoLobby(LobbySceneType.Race);
        }
        else
        {
            resultAct.OnClick_Skip();
        }
    }

    public void Init(Dictionary<string, object> _json, bool _isClear)
    {
        StartTweenDelay(() =>
        {
            isClear = _isClear;

            InitCubies();
            InitPets();
            InitChallengeMsg();
            InitRankPoint(_json);
            InitCoin(_json);
            InitResult(_json);            
            
            EventDelegate.Set(btnRetry.onClick, OnClick_Retry);
        	
            resultAct.Init();
            resultAct.onEndAllAct = () => 
            {
           		// Only rank 1 with a friend session open tries to message, and only when the first
           		// ghost resolves to a friend entry.
           		if( SocialControl.isFriendLoggedIn && Game.result.rank == 1 )
				 {
            		DUserFriend friend = G.FRIENDS.GetUser( G.LOBBY_RAC.stage.ghostUsers[0].uid, true );
					if(friend != null)
					{
	             		PanelSendRace2Msg p = PopupControl.OpenPopup( TYPE_POPUP.SendRace2Msg ) as PanelSendRace2Msg;
         				p.Init(friend);
					}
       				 }

		               
           		// Set after the popup is opened, so Close leaves the panel only once this handler
           		// has run.
           		isActEnd = true;
			};
			

            bgmPlayer.Play();
            
            SingletonMB<LightControl>.instance.SetDefaultLightByTween();
        });

        DoAfterTweenCompleted(() =>
        {
            // The play callback is empty; completion is handled through onEndAllAct instead.
            resultAct.Play(() => { });
        });
    }

    protected override void InitPanel()
    {
        // Cleared before base.InitPanel; the content is built later in Init's StartTweenDelay
        // callback.
        autoStartTween = false;

        EventDelegate.Set(btnClose.onClick, OnClick_Close);

        btnShare.gameObject.SetActive(false);

        // Initialized here, earlier than the rest of the content, which waits for the delayed
        // setup in Init.
        result.Init();

        base.InitPanel();
    }

    protected abstract void InitResult(Dictionary<string, object> _json);
    protected abstract void InitCubies();

    protected virtual void OnClick_Retry()
    {
        // The flag is set before the scene change so it is already in place when the lobby loads.
        G.openReadyPopupRace2 = true;

        SceneChanger.ChangeIntoLobby(LobbySceneType.Race);
    }

    protected List<int> GetSolvonorModelIdList()
    {
        // Index 0 is the player's car, followed by one car per ghost in stage order; two ghosts
        // give [my car, ghost 0 car, ghost 1 car].
        List<int> list = new List<int>();

        list.Add(G.ME.carMid);

        for (int i = 0; i < G.LOBBY_RAC.stage.ghostUsers.Count; i++)
        {
            list.Add(G.LOBBY_RAC.stage.ghostUsers[i].carMid);
        }

        return list;
    }

    private void InitChallengeMsg()
    {
        // Challenge case: a challenge stage whose first ghost has no ghost data. Index 1 is that
        // ghost's slot in the model and pet lists, so its views are hidden.
        if (G.LOBBY_RAC.stage.type == TYPE_PVP.challenge && G.LOBBY_RAC.stage.ghostUsers[0].ghostData.Count == 0)
        {
            NGUITools.SetActive(msgChallenge, true);
            NGUITools.SetActive(solvonorList[1].gameObject, false);
            NGUITools.SetActive(petList[1].gameObject, false);
            NGUITools.SetActive(titleVs, false);
            NGUITools.SetActive(titleChallenge, true);
        }
        else
        {
            NGUITools.SetActive(msgChallenge, false);
            NGUITools.SetActive(titleVs, true);
            NGUITools.SetActive(titleChallenge, false);
        }
    }

    private void InitPets()
    {
        List<int> list = GetPetModelIdList();

        // petList needs an entry for the player plus every ghost, in the same order as
        // GetPetModelIdList.
        for (int i = 0; i < list.Count; i++)
        {
            petList[i].CreateModel(list[i]);
        }
    }

    private void InitRankPoint(Dictionary<string, object> _json)
    {
        // The json must contain resetPeriod. When it is "1" only the current score is shown;
        // otherwise the change is shown, e.g. 1200 before and 1250 now gives Init(1200, 50).
        if (_json["resetPeriod"].ToString().Equals("1"))
        {
            rankPoint.Init(G.ME.racScore);
        }
        else
        {
            int prev = G.ME.rankPointBeforeRace;
            int dif = G.ME.racScore - prev;

            rankPoint.Init(prev, dif);
        }
    }

    private void InitCoin(Dictionary<string, object> _json)
    {
        int _coin = 0;
        // Coin defaults to 0 when the key is absent; a present value must parse as an integer, or
        // int.Parse throws.
        if (_json.Has("coin"))
        {
            _coin = int.Parse(_json["coin"].ToString());
        }

        resultCoin.Init(_coin);
    }

    private List<int> GetPetModelIdList()
    {
        List<int> list = new List<int>();

        list.Add(G.ME.petMid);

        for (int i = 0; i < G.LOBBY_RAC.stage.ghostUsers.Count; i++)
        {
            list.Add(G.LOBBY_RAC.stage.ghostUsers[i].petMid);
        }

        return list;
    }

    private void ShowModels()
    {
        // Reactivates every character and pet view; onCloseSettingPopup calls this when the
        // settings popup closes.
        for (int i = 0; i < solvonorList.Count; i++)
        {
            solvonorList[i].SetActive(true);
        }

        for (int i = 0; i < petList.Count; i++)
        {
            petList[i].SetActive(true);
        }
    }

    private void OnClick_Close()
    {
        Close();
    }

    private void onCloseSettingPopup()
    {
        ShowModels();
    }
}
