/*
 * One row of the global race ranking. It shows a user's rank, name and picture, marks the row when
 * it belongs to the local player, and opens that user's info popup on click.
 */
using UnityEngine;

public class ItemGlobalRankList : ScrollViewItemBase
{
    public class Data : DataBase
    {
        public DUser info;

        public Data(int _dataID) : base(_dataID) { }
    }

    [SerializeField] private UILabel                lblRank;
    [SerializeField] private UILabel                lblName;
    [SerializeField] private UIButton               btnShow;
    [SerializeField] private ProfilePictureSetter   pictureSetter;
    [SerializeField] private GameObject             sprMyRank;
    
    private Data realData;

    public override void SetData(DataBase _data)
    {
        base.SetData(_data);

        // The cast result is kept so OnClick_Show later opens the info of the same user.
        realData = _data as Data;

        lblRank.text = realData.info.racRank.ToString();
        lblName.text = realData.info.name;
        pictureSetter.Set(realData.info);

        // Matching by uid means both the pinned own-rank row and the player's row inside the list
        // show the marker.
        if (realData.info.uid == G.ME.uid) { NGUITools.SetActive(sprMyRank, true); }
        else                               { NGUITools.SetActive(sprMyRank, false); }
    }

    private void Awake()
    {
        // The click handler is wired once in Awake and always reads whatever realData the latest
        // SetData stored.
        EventDelegate.Set(btnShow.onClick, OnClick_Show);
    }

    private void OnClick_Show()
    {
        PanelFriendInfo panel = PopupControl.OpenPopup(TYPE_POPUP.friendInfo) as PanelFriendInfo;
        panel.Init(realData.info);
    }
}
