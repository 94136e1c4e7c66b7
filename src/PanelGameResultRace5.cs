/*
 * Base for the result panel of a multi-racer race, with subclasses supplying the result display,
 * the rank-ordered model ids and the character animations. InitPanel wires the close and retry
 * buttons and hides sharing. Init defers setup into StartTweenDelay: coins, the player's rank with
 * its podium light, character models, rank points, animations, the subclass result, and the result
 * act. The act plays once the panel tween completes. Close skips the act until it reports its end
 * and then returns to the race lobby. LazyStart adds an OnShow hook for subclasses.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PanelGameResultRace5 : BasePanel
{
    [SerializeField]
    private UILabel lblRank;

    [SerializeField]
    private ResultMyRank myRank;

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
    protected List<Character3DView> characterViewList;

    [SerializeField]
    protected List<GameObject> podiumLightList;

    protected bool isClear;
    /// <summary>
    /// Flipped only by onEndAllAct, so Close keeps skipping the act until the act reports its end.
    /// </summary>
    protected bool isActEnd;

    public override void Close()
    {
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

            // Models are created before SetCharacterAni runs, so subclasses can animate views that
            // already have models.
            InitCoin(_json);
            InitMyRank();
            InitCharacters();
            InitRankPoint(_json);
            SetCharacterAni();
            InitResult(_json);
            resultAct.Init();
            resultAct.onEndAllAct = () => { isActEnd = true;	};

            bgmPlayer.Play();
            
            SingletonMB<LightControl>.instance.SetDefaultLightByTween();
        });

        DoAfterTweenCompleted(() =>
        {
            resultAct.Play(() => { });
        });
    }

    protected override void InitPanel()
    {
        autoStartTween = false;

        EventDelegate.Set(btnClose.onClick, OnClick_Close);
        EventDelegate.Set(btnRetry.onClick, OnClick_Retry);

        btnShare.gameObject.SetActive(false);

        base.InitPanel();
    }
    public override void LazyStart()
    {
        // OnShow runs after the base lazy start, giving subclasses a hook once the panel has
        // started.
        base.LazyStart();
        OnShow();
    }

	protected void ShowModels()
	{
        for (int i = 0; i < characterViewList.Count; i++)
        {
            characterViewList [ i ].SetActive(true);
        }
	}

    protected abstract void InitResult(Dictionary<string, object> _json);
    protected abstract List<int> GetModelIdListByRankOrder();
    protected abstract void SetCharacterAni();

    protected virtual void OnShow() { }

    protected virtual void OnClick_Retry()
    {
        // The flag is set before changing into the race lobby so it is in place once the scene
        // changes.
        G.openReadyPopupRace5 = true;
        SceneChanger.ChangeIntoLobby(LobbySceneType.Race);
    }

    private void InitCoin(Dictionary<string, object> _json)
    {
        int _coin = 0;
        if (_json.Has("coin"))
        {
            _coin = int.Parse(_json["coin"].ToString());
        }

        resultCoin.Init(_coin);
    }

    private void InitMyRank()
    {
        myRank.Init(Game.result.rank);

		// 나의 순위에 맞춰 대응하는 안개 파티클을 킨다.
		for(int i=0;i<podiumLightList.Count;i++)
			NGUITools.SetActive (podiumLightList [i], false);

		// Only ranks 1 to 3 light an entry, index rank - 1; rank 4 or lower leaves every light off
		// after the loop above.
		switch(Game.result.rank)
		{
        case 1:
			NGUITools.SetActive (podiumLightList [0], true);
			break;
        case 2:
			NGUITools.SetActive (podiumLightList [1], true);
			break;
        case 3:
			NGUITools.SetActive (podiumLightList [2], true);
			break;
		}
    }

    private void InitCharacters()
    {
        List<int> list = GetModelIdListByRankOrder();

        for (int i = 0; i < list.Count; i++)
        {
            // Ids beyond the number of views are dropped, e.g. 5 ids with 3 views create models
            // only for the first 3.
            if(characterViewList.Count <= i)
            {
                break;
            }
            characterViewList[i].CreateModel(list[i]);
        }
    }

    private void InitRankPoint(Dictionary<string, object> _json)
    {
        // The json must contain resetPeriod; "1" shows the score alone, otherwise the change is
        // shown, e.g. 980 before and 940 now gives Init(980, -40).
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
    private void OnClick_Close()
    {
        Close();
    }

	#region [INTERFACE_SETTING_POPUP]
	
	private void onCloseSettingPopup()
	{
		// Restores the character views when the settings popup closes.
		ShowModels();
	}
	#endregion
}
