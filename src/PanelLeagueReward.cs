/*
 * Shows the previous league's result. The reward amount, score and rank come from the G.prevLeague
 * fields, and the reward amount also picks one of five reward images. Init stores the close
 * callback, fills every label, then starts the tween by hand. After the tween completes, the lobby
 * week and an open flag are recorded in UserStorage. Close runs the stored callback before the
 * panel tweens away.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PanelLeagueReward : BasePanel
{
    #region Serialize Variable
    [SerializeField]
    private List<GameObject> imgList;

    [SerializeField]
    private UIButton btnClose;

    [SerializeField]
    private UILabel lblAmount;

    [SerializeField]
    private UILabel lblRank;

    [SerializeField]
    private UILabel lblPoint;
    #endregion
    private Action onClose = delegate () { };

    #region Public Method
    public override void Close()
    {
	    // The callback runs before destruction starts.
	    onClose();
		DestroyWithTween();
    }

    public void Init( Action _onClose )
    {
        onClose = _onClose;

        SetRewardInfo();
        SetPoint();
        SetRank();

        StartTweenDelay(
            delegate()
            {

            }
        );

        DoAfterTweenCompleted( () =>
        {
            // 이 팝업이 뿌려지면 항상 롤오버쿼리 요청이 완료 될테니 초기화
            UserStorage.Game.leagueRewardWeek = G.LOBBY_RAC.week;
            UserStorage.Game.leagueRewardOpen = true;
        } );
    }
    #endregion

    protected override void InitPanel()
    {
        autoStartTween = false;
        base.InitPanel();
        EventDelegate.Set(btnClose.onClick, Close);
    }

    #region Helper Methond
    private void SetRewardInfo()
    {
        SetRewardImage();
        SetRewardAmount();
    }

    /// <summary>
    /// Hides all images first, then shows at most one by amount band: 1–4 shows index 0, 5–9 index
    /// 1, 10–99 index 2, 100–200 index 3, and 201 and up index 4. An amount of 0 or less leaves
    /// every image hidden; for example, 150 shows imgList[3].
    /// </summary>
    private void SetRewardImage()
    {
        for(int i = 0; i < imgList.Count; i++)
        {
            imgList[i].SetActive(false);
        }

        int _rewardAmount = G.prevLeagueReward.rewardAmount;

        if (1 <= _rewardAmount && _rewardAmount <= 4)
        {
            imgList[0].SetActive(true);
        }
        else if(5 <= _rewardAmount && _rewardAmount <= 9)
        {
            imgList[1].SetActive(true);
        }
        else if(10 <= _rewardAmount && _rewardAmount <= 99)
        {
            imgList[2].SetActive(true);
        }
        else if(100 <= _rewardAmount && _rewardAmount <= 200)
        {
            imgList[3].SetActive(true);
        }
        else if(201 <= _rewardAmount)
        {
            imgList[4].SetActive(true);
        }
    }

    private void SetRewardAmount()
    {
        lblAmount.text = string.Format("{0} {1}", 
            G.prevLeagueReward.rewardAmount,
            Localization2.Get("@AD_0080"));
    }

    private void SetPoint()
    {
        // N0 formats with group separators and no decimals, so 12345 becomes 12,345 under a
        // culture that uses commas.
        lblPoint.text = G.prevLeagueScore.ToString("N0");
    }

    private void SetRank()
    {
        lblRank.text = G.prevLeagueRank.ToString("N0");
    }
    #endregion
}
