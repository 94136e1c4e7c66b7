/*
 * One friend row in a race list, showing the friend's name, profile picture, car and pet images.
 * Its buttons open the friend's info popup, or open the race-ready panel in challenge mode against
 * the friend's uid. SetData fills the views through small setters and uses the picture setter
 * fetched in Awake.
 */
using UnityEngine;



public class ItemRace2FriendList : ScrollViewItemBase
{
    [SerializeField] private UIButton btnShowInfo;
    [SerializeField] private UIButton btnChallenge;
    [SerializeField] private UILabel lblName;
    [SerializeField] private UITexture solvonorIcon;
    [SerializeField] private UITexture petIcon;

    public class Data : DataBase
    {
        public DUserPvp userInfo;
        public BasePanel parentPanel;

        public Data(int _dataID) : base(_dataID) { }
    }

    /// <summary>
    /// Holds the latest SetData argument, which both button handlers read.
    /// </summary>
    private Data realData;
    private ProfilePictureSetter pictureSetter;

    public override void SetData(DataBase _data)
    {
        base.SetData(_data);

        realData = _data as Data;

        SetName();
        SetPicture();
        SetSolvonor();
        SetPet();
        SetTrophy();
    }

    private void Awake()
    {
        EventDelegate.Set(btnShowInfo.onClick, OnClick_ShowInfo);
        EventDelegate.Set(btnChallenge.onClick, OnClick_Challenge);
        // The ProfilePictureSetter is taken from this same GameObject instead of being assigned in
        // the inspector.
        pictureSetter = GetComponent<ProfilePictureSetter>();
    }

    private void SetName()
    {
        lblName.text = realData.userInfo.name;
    }

    private void SetPicture()
    {
        pictureSetter.Set(realData.userInfo);
    }

    private void SetSolvonor()
    {
        // The image name comes from carMid and is set with the "image/car" path argument; SetPet
        // does the same with petMid and "image/pet".
        ResourceAssetService.SetTexture(solvonorIcon, PrefabUtil.GetCarImg(realData.userInfo.carMid), "image/car");
    }

    private void SetPet()
    {
        ResourceAssetService.SetTexture(petIcon, PrefabUtil.GetPetImg(realData.userInfo.petMid), "image/pet");
    }

    private void SetTrophy()
    {

    }

    private void OnClick_ShowInfo()
    {
        PanelFriendInfo panel = PopupControl.OpenPopup(TYPE_POPUP.friendInfo) as PanelFriendInfo;
        panel.Init(realData.userInfo);
    }

    private void OnClick_Challenge()
    {
        PanelGameReadyPvp2B panel = PanelGameReadyControl.OpenRace2() as PanelGameReadyPvp2B;
        // The challenge targets the friend's plain uid, with no ghost prefix.
        panel.Init(TYPE_PVP.challenge, realData.userInfo.uid);
    }
}
