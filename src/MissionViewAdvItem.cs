#region

using System.Linq;
using DG.Tweening;
using UnityEngine;

#endregion

/// <summary>
/// 게임에서 하나의 미션을 표시
/// </summary>
public class MissionViewAdvItem : MonoBehaviour
{
    [SerializeField] private GameObject checkMark;
    [SerializeField] private GameObject checkNew;
    [SerializeField] private TweenScale checkNewTween;
    [SerializeField] private UILabel lblDesc;
    [SerializeField] private UISprite imgReward;
    [SerializeField] private UILabel lblRewardCount;

    // 신규 클리어 시 목표지점
    [SerializeField] private Transform coinTarget;
    [SerializeField] private Transform gemTarget;
    [SerializeField] private TweenPosition rewardTweenPosition;
    [SerializeField] private TweenScale rewardTweenScale;

    private string desc = string.Empty;
    private DAdventureMission missionInfo;

    // 신규 클리어인지
    private bool newClear;

    // 신규 클리어 연출 종료 시 콜백
    private System.Action onEnd = () => { };

    //-------------------------------------------------------------------------------------
    // public
    //-------------------------------------------------------------------------------------

    public void Init(DAdventureMission _missionInfo, string _desc, bool _newClear)
    {
        missionInfo = _missionInfo;
        desc = _desc;
        newClear = _newClear;

        // The check mark state is set after desc and reward so SetClear can hide the reward views
        // for old clears.
        SetRewardIcon();
        SetRewardCount();
        SetDesc();
        SetClear();
    }

    public void PlayAct_NewClear(System.Action _onEnd)
    {
        // An item not newly cleared ends at once, so the chain moves to the next item without an
        // act.
        if (!newClear)
        {
            _onEnd();
        }
        else
        {
            onEnd = _onEnd;
            PlayAct_Check();
        }
    }

    public void SkipAct_NewClear()
    {
    }

    //-------------------------------------------------------------------------
    // private : 데이터 설정
    //-------------------------------------------------------------------------

    // unity event handling
    private void Awake()
    {
        // 체크나오는 연출 (이벤트 등록)
        if (null != checkNewTween)
        {
            // The check act is chained to the icon move through onFinished; both tweens stay
            // disabled until played.
            EventDelegate.Set(checkNewTween.onFinished, OnEndAct_Check);
            checkNewTween.enabled = false;
        }

        // 보상 보내는 연출 (이벤트 등록)
        if (null != rewardTweenPosition)
        {
            EventDelegate.Set(rewardTweenPosition.onFinished, OnEndAct_MoveIcon);
            rewardTweenPosition.enabled = false;
        }

        // 보상 보내는 연출 (이벤트 등록)
        if (null != rewardTweenScale)
        {
            rewardTweenScale.enabled = false;
        }
    }

    /// <summary> 보상아이콘 설정 </summary>
    private void SetRewardIcon()
    {
        if (null != imgReward)
        {
            imgReward.spriteName = missionInfo.reward.icon;
        }
    }

    /// <summary> 보상규모 설정 </summary>
    private void SetRewardCount()
    {
        if (null != lblRewardCount)
        {
            lblRewardCount.text = string.Format("{0}", missionInfo.reward.amount);
        }
    }

    /// <summary> 내용 설정 </summary>
    private void SetDesc()
    {
        lblDesc.text = desc;
    }

    /// <summary> 클리어여부에 따라 처리 </summary>
    private void SetClear()
    {
        NGUITools.SetActive(checkNew, false);

        // 신규면, 클리어 체크 감추기
        if (newClear)
        {
            // The check mark appears later by PlayAct_Check, so the new clear is shown as an act.
            NGUITools.SetActive(checkMark, false);
        }
        // 이미 클리어 한 것
        else
        {
            NGUITools.SetActive(checkMark, missionInfo.isClear);

            // 연출이 필요없으니 바로 처리
            if (null != imgReward && null != lblRewardCount)
            {
                // Already cleared rewards are hidden straight away because no move act plays for
                // them.
                NGUITools.SetActive(imgReward.gameObject, !missionInfo.isClear);
                NGUITools.SetActive(lblRewardCount.gameObject, !missionInfo.isClear);
            }
        }
    }

    /// <summary> 클리어 체크 표시 연출 </summary>
    private void PlayAct_Check()
    {
        // 처음에는 히든으로 되어있으니 보이게
        NGUITools.SetActive(checkMark, true);
        NGUITools.SetActive(checkNew, true);

        // 사이즈 키우는 연출
        checkNewTween.enabled = true;
        checkNewTween.PlayForward();
    }

    /// <summary> 보상 아이콘이 해당 재화쪽으로 가는 연출 </summary>
    private void PlayAct_MoveIcon()
    {
        // 이동 연출
        rewardTweenPosition.worldSpace = true;
        // From and to are world positions, so the icon flies to the coin or gem target wherever
        // they sit in the UI.
        rewardTweenPosition.enabled = true;
        rewardTweenPosition.from = rewardTweenPosition.transform.position;
        // Any reward type but coin flies to the gem target.
        if (missionInfo.reward.type == TYPE_REWARD.coin)
        {
            rewardTweenPosition.to = coinTarget.position;
        }
        else
        {
            rewardTweenPosition.to = gemTarget.position;
        }

        rewardTweenPosition.PlayForward();

        // 사이즈 연출 (volume)
        rewardTweenScale.enabled = true;
        rewardTweenScale.from = Vector3.one;
        // The icon shrinks from full size to zero while it moves, so it vanishes on arrival.
        rewardTweenScale.to = Vector3.zero;
        rewardTweenScale.PlayForward();
    }

    //-------------------------------------------------------------------------
    // private : 이벤트 핸들링
    //-------------------------------------------------------------------------

    /// <summary> 체크 표시 연출 끝 </summary>
    private void OnEndAct_Check()
    {
        PlayAct_MoveIcon();
    }

    /// <summary> 보상 이동 연출 끝 </summary>
    private void OnEndAct_MoveIcon()
    {
        // 해당 재화의 이자비스에게 데이터를 알려준다 (보여지기 시작하면, 이득진행된 처리로 간주)
        // 보상 재화타입, 보상 금액

        TYPE_REWARD type = missionInfo.reward.type;
        int amount = missionInfo.reward.amount;
        // The event is sent when the icon arrives, carrying the reward type and amount; onEnd then
        // lets the next mission act start.
        G.DispatchEvent<EUIEvent>(EventCreator.MoveEndNewClearedMissionIcon(type, amount));

        onEnd();
    }
}
