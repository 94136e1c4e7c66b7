/*
 * Fills one row of a race ranking with a racer's rank, name, formatted time and picture, and
 * slides the row in with a position tween. Init writes each value to both the "others" labels and
 * the "mine" labels where they are assigned. It then shows only the widget that matches whether
 * the row's rank equals the player's result rank. PlayAct and SkipAct drive the same tween, the
 * second jumping straight to its end, and both pass the caller's callback through once the row is
 * in place. The detail buttons open the friend info popup with the stored ghost data or with the
 * player's own data.
 */
using UnityEngine;

public class ItemPanelGameRaceResultBase : MonoBehaviour
{
    [SerializeField]
    private UILabel lbRank;

    [SerializeField]
    private UILabel lbName;

    [SerializeField]
    private UILabel lbTimeRecord;

    [SerializeField]
    private ProfilePictureSetter pictureSetterMine;

    [SerializeField]
    private UILabel lbRankMine;

    [SerializeField]
    private UILabel lbNameMine;

    [SerializeField]
    private UILabel lbTimeRecordMine;

    [SerializeField]
    private ProfilePictureSetter pictureSetter;

    [SerializeField]
    private GameObject widOthers;

    [SerializeField]
    private GameObject widMine;

    [SerializeField]
    private TweenPosition tweenPosForAct;

    [SerializeField]
    private UIButton btnDetailOther;
    [SerializeField]
    private UIButton btnDetailMe;

    /// <summary>
    /// Kept from Init so the other-racer detail button can open the popup for this row's racer
    /// after setup.
    /// </summary>
    DUserGhost data;


    /// <summary>
    /// The rank alone decides which widget and picture are used; the ghost data supplies name, time
    /// and the other-racer picture.
    /// </summary>
    public virtual void Init(int _rank, DUserGhost _data)
    {
        data = _data;

        SetRank(_rank);
        SetName(_data.name);
        SetTimeRecord(_data.time);
        SetMyMark(_rank);
        SetPicture(_rank, _data);

        if (null != btnDetailOther)
            EventDelegate.Set(btnDetailOther.onClick, OnClick_DetailOther);

        if (null != btnDetailMe)
            EventDelegate.Set(btnDetailMe.onClick, OnClick_DetailMe);
    }

    public void PlayAct(System.Action _onEnd)
    {
        tweenPosForAct.enabled = true;
        // EventDelegate.Set replaces any earlier finish handler, so replaying the act calls only
        // the newest callback.
        EventDelegate.Set(tweenPosForAct.onFinished, () => { _onEnd(); });
        tweenPosForAct.ResetToBeginning();
        tweenPosForAct.PlayForward();
    }

    public void SkipAct(System.Action _onEnd)
    {
        // Disabling first stops a running tween from moving the row again after it has been
        // snapped to its end position.
        tweenPosForAct.enabled = false;
        tweenPosForAct.transform.localPosition = tweenPosForAct.to;
        _onEnd();
    }

    private void Awake()
    {
        // Keeps the row still from the start until PlayAct enables the tween.
        if (null != tweenPosForAct)
            tweenPosForAct.enabled = false;
    }

    private void SetRank(int _rank)
    {
        if (null != lbRank)
            lbRank.text = _rank.ToString();

        if (null != lbRankMine)
            lbRankMine.text = _rank.ToString();
    }

    private void SetName(string _name)
    {
        if (null != lbName)
            lbName.text = _name;

        if (null != lbNameMine)
            lbNameMine.text = _name;
    }

    private void SetTimeRecord(float _time)
    {
        if (null != lbTimeRecord)
            lbTimeRecord.text = TimeUtil.ConvertLapTime(_time);

        if (null != lbTimeRecordMine)
            lbTimeRecordMine.text = TimeUtil.ConvertLapTime(_time);
    }

    private void SetMyMark(int _rank)
    {
        if (null != widMine || null != widMine)
        {
            // With rank 2 and a result rank of 2 the mine widget is shown and the others widget
            // hidden; any other rank does the reverse.
            NGUITools.SetActive(widMine, IsMe(_rank));
            NGUITools.SetActive(widOthers, !IsMe(_rank));
        }
    }

    private void SetPicture(int _rank, DUserGhost _data)
    {
        if (IsMe(_rank))
        {
            if (null != pictureSetterMine)
                pictureSetterMine.Set(G.ME);
        }
        else
        {
            // Other racers' pictures come from the row's ghost data, while the player's picture
            // comes from G.ME.
            pictureSetter.Set(_data);
        }
    }

    private bool IsMe(int _rank)
    {
        // A row counts as the player's only when its rank equals Game.result.rank, so two rows
        // with the same rank would both match.
        return _rank == Game.result.rank;
    }

    private void OnClick_DetailOther()
    {
        PanelFriendInfo p = PopupControl.OpenPopup(TYPE_POPUP.friendInfo) as PanelFriendInfo;
        p.Init( data );
    }
    
    private void OnClick_DetailMe()
    {
        PanelFriendInfo p = PopupControl.OpenPopup(TYPE_POPUP.friendInfo) as PanelFriendInfo;
        p.Init( G.ME );
    }
    
}
