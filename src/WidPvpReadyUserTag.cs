/*
 * A user tag on the PvP ready screen. Init stores the user and shows the name, rank, frame color
 * and car picture. The detail button opens the friend info popup for that user.
 */
using UnityEngine;

public class WidPvpReadyUserTag : MonoBehaviour
{
    [SerializeField] UISprite imgFrame;
    [SerializeField] UITexture defaultPicture;
    [SerializeField] UILabel lblRank;
    [SerializeField] UIButton btnDetail;
    public UILabel lblName;

    private DUser info;

    /// <summary>
    /// A yellow tint (1, 1, 59/255) that marks the local user's frame.
    /// </summary>
    private readonly Color COLOR_ME = new Color(1, 1, 59.0f / 255.0f);
    private readonly Color COLOR_OTHER = Color.white;

    /** Public Method **/

    public void Init(DUser _info)
    {
        info = _info;

        lblName.text = _info.name;
        EventDelegate.Set(btnDetail.onClick, OnClick_Detail);
        SetRank(_info);
        SetFrameColor(_info);
        SetPicture(_info);
    }

    /** Private Method **/

    private bool IsMe(DUser _info)
    {
        // A user is the local player when the uid matches G.ME.uid.
        return _info.uid == G.ME.uid;
    }

    private void SetFrameColor(DUser _info)
    {
        if (IsMe(_info))
        {
            imgFrame.color = COLOR_ME;
        }
        else
        {
            imgFrame.color = COLOR_OTHER;
        }
    }

    private void SetPicture(DUser _info)
    {
        // The car image is set first; then ProfilePictureSetter, which must be on this object, is
        // given the user.
        ResourceAssetService.SetTexture(defaultPicture, PrefabUtil.GetCarImg(_info.carMid), "image/car");
        GetComponent<ProfilePictureSetter>().Set(_info);
    }

    private void SetRank(DUser _info)
    {
        string rankStr = string.Empty;
        // A rank of 0 shows "-". Other ranks use thousands separators, for example 1234 becomes
        // "1,234".
        if (_info.racRank == 0)
        {
            rankStr = "-";
        }
        else
        {
            rankStr = _info.racRank.ToString("N0");
        }
        lblRank.text = rankStr;
    }

    private void OnClick_Detail()
    {
        var panel = PopupControl.OpenPopup(TYPE_POPUP.friendInfo) as PanelFriendInfo;
        // Opens the popup for the user stored by Init.
        panel.Init(info);
    }
}
