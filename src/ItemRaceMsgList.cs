/*
 * One row of the race message list, showing a user's picture, name and race score, plus car and
 * pet images when textures are assigned. The row shows one of three states. A DUserPvp with turn
 * -1 shows the wait state, and any other DUserPvp shows the rematch state with its turn. Any other
 * user shows the attack state with one of two challenge buttons, chosen by hasGhost. The buttons
 * open the race-ready panel for a challenge or revenge, or open the user's info popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemRaceMsgList : ScrollViewItemBase
{
    [SerializeField] private UITexture  texCar;
    [SerializeField] private UITexture  texPet;
    [SerializeField] private UILabel    lblName;
    [SerializeField] private UILabel    lblRaceScore;
	
	[SerializeField] private UIWidget   widAttack;
	[SerializeField] private UIWidget   widWait;
	[SerializeField] private UIWidget   widRematch;

	[SerializeField] private UIButton   btnChallenge;
	[SerializeField] private UIButton   btnChallenge2;
	[SerializeField] private UIButton   btnRevenge;

    [SerializeField] private UIButton   btnDetail;
	

    [SerializeField] private UILabel    lblTurn;

	public class Data : DataBase
    {
        public BasePanel parentPanel;
        public DUser info;
        /// <summary>
        /// Decides which challenge button is visible and whether the challenge target uid gets a
        /// leading "-".
        /// </summary>
        public bool hasGhost;

        public Data(int _dataID) : base(_dataID) { }
    }

    private Data realData;
    private ProfilePictureSetter pictureSetter;

    public override void SetData(DataBase _data)
    {
        base.SetData(_data);

        realData = _data as Data;
        SetPicture();

        lblName.text = realData.info.name;
        lblRaceScore.text = realData.info.racScore.ToString();

        // A null texCar means the row has no car or pet images. texPet is used whenever texCar is
        // set.
        if (texCar != null)
        {
            ResourceAssetService.SetTexture(texCar, PrefabUtil.GetCarImg(realData.info.carMid), "image/car");
            ResourceAssetService.SetTexture(texPet, PrefabUtil.GetPetImg(realData.info.petMid), "image/pet");
        }

		// All three state widgets are hidden first, so calling SetData again never leaves an
		// earlier state showing.
		NGUITools.SetActive(widAttack.gameObject, false);
		NGUITools.SetActive(widWait.gameObject, false);
		NGUITools.SetActive(widRematch.gameObject, false);
        
        if (realData.info is DUserPvp)
        {
            // A turn of -1 selects the wait state; any other value selects rematch.
            int turn = (realData.info as DUserPvp).turn;

            if (turn == -1) 
            {
                NGUITools.SetActive(widWait.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(widRematch.gameObject, true);
                // The shown turn is one more than the stored value, so turn 2 displays 3. The key
                // and the number are passed to Localization2.Get as one "key|number" string.
                lblTurn.text = Localization2.Get("@AD_0357" + "|" + (turn + 1).ToString());
            }
        }
        else
        {
            NGUITools.SetActive(widAttack.gameObject, true);
            // With hasGhost true, btnChallenge2 is shown; otherwise btnChallenge is. Both call
            // OnClick_Challenge.
            NGUITools.SetActive(btnChallenge.gameObject, !realData.hasGhost);
            NGUITools.SetActive(btnChallenge2.gameObject, realData.hasGhost);
        }
    }

    private void Awake()
    {
        EventDelegate.Set(btnChallenge.onClick, OnClick_Challenge);
        EventDelegate.Set(btnChallenge2.onClick, OnClick_Challenge);
        EventDelegate.Set(btnRevenge.onClick, OnClick_Revenge);
        EventDelegate.Set(btnDetail.onClick, OnClick_Detail);
        pictureSetter = GetComponent<ProfilePictureSetter>();
    }

    private void SetPicture()
    {
        pictureSetter.Set(realData.info);
    }

    private void OnClick_Challenge()
    {
        PanelGameReadyPvp2B panel = PanelGameReadyControl.OpenRace2() as PanelGameReadyPvp2B;
        if (realData.hasGhost)
        {
            // With a ghost the uid is sent with a "-" prefix, so uid "abc" becomes "-abc"; without
            // a ghost the plain uid is sent.
            panel.Init(TYPE_PVP.challenge, "-" + realData.info.uid);
        }
        else
        {
            panel.Init(TYPE_PVP.challenge, realData.info.uid);
        }
    }

    private void OnClick_Revenge()
    {
        PanelGameReadyPvp2B panel =  PanelGameReadyControl.OpenRace2() as PanelGameReadyPvp2B;
        // Revenge targets the message id, which only a DUserPvp carries, so the row's info must be
        // of that type.
        panel.Init(TYPE_PVP.revenge, (realData.info as DUserPvp).msgId);
    }

    private void OnClick_Replay()
    {
        RequestReplay();
    }

    private void OnClick_Detail()
    {
        PanelFriendInfo panel = PopupControl.OpenPopup(TYPE_POPUP.friendInfo) as PanelFriendInfo;
        panel.Init(realData.info);
    }

    private void RequestReplay()
    {
        PopupControl.ToggleMiniLoadingPopup(true);
        
        DRequestParam param = new DRequestParam();
        // replayType 2 goes with the message id as rtid. ItemMyRaceRecordList uses type 1 with a
        // record timestamp.
        param.Add("replayType", 2);
        param.Add("rtid", (realData.info as DUserPvp).msgId);

        GSApi.impl.GetRaceReplay(param, OnSuccess_RequestReplay, OnError_RequestReplay);
    }

    private void OnError_RequestReplay(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);

        // A failed replay request closes the panel that owns the list.
        realData.parentPanel.Close();
    }

    private void OnSuccess_RequestReplay(Dictionary<string, object> _json)
    {
        // G.LOBBY_RAC is updated first because InitData reads the stage map and heart from it.
        G.LOBBY_RAC.UpdateByJson(_json["rac"] as Dictionary<string, object>);
        Game.InitData(G.LOBBY_RAC.stage.map, G.LOBBY_RAC.stage.heart, _json);

        PopupControl.ToggleMiniLoadingPopup(false);

        Game.gameMode = TYPE_GAME_MODE.raceReplay;
        SceneChanger.ChangeToGameLoading();
    }
}
