/*
 * One row of the player's race record list. SetData labels the finishing rank, the time since
 * recording, the map number and the lap time, and shows a winner badge instead of the challenge
 * button for first place. Replay asks the server for replay data, loads it into G.LOBBY_RAC and
 * Game, and switches to game loading in replay mode; a failed request closes the parent panel.
 * Challenge opens the race-ready panel with the record's timestamp as its target.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemMyRaceRecordList : ScrollViewItemBase
{
    [SerializeField] private UILabel    lblRank;
    [SerializeField] private UILabel    lblRecorded;
    [SerializeField] private UILabel    lblMap;
    [SerializeField] private UILabel    lblLapTime;
    [SerializeField] private UIWidget   widWinner;
    [SerializeField] private UIButton   btnChallenge;
    [SerializeField] private UIButton   btnReplay;

	public class Data : DataBase
    {
        public DRaceRecord info;
        /// <summary>
        /// The panel that owns the list; it is closed when a replay request fails.
        /// </summary>
        public BasePanel parentPanel;

        public Data(int _dataID) : base(_dataID) { }
    }

    private Data realData;

    public override void SetData(DataBase _data)
    {
        base.SetData(_data);

        realData = _data as Data;
        
        // Ranks 1 to 5 use localized text. Any other value becomes the number with "th" appended,
        // so 7 shows as "7th".
        switch (realData.info.rank)
        {
            case 1:
                lblRank.text = Localization.Get("@AD_0322");
                break;
            case 2:
                lblRank.text = Localization.Get("@AD_0323");
                break;
            case 3:
                lblRank.text = Localization.Get("@AD_0324");
                break;
            case 4:
                lblRank.text = Localization.Get("@AD_0325");
                break;
            case 5:
                lblRank.text = Localization.Get("@AD_0326");
                break;
            default:
                lblRank.text = string.Format("{0}th", realData.info.rank);
                break;
        }

        // The age passed in is the current timestamp minus the record's timestamp.
        lblRecorded.text    = TimeUtil.ConvertTimeAgo(TimeUtil.GetTimeStamp() - realData.info.recorded, false);
        // The map number is zero-padded to three digits, so map 7 shows as "<localized label> -
        // 007".
        lblMap.text         = string.Format("{0} - {1:000}", Localization.Get("@AD_0189"), realData.info.map);
        lblLapTime.text     = TimeUtil.ConvertLapTime(realData.info.laptime);

        // Rank 1 shows the winner badge and hides challenge; every other rank does the reverse.
        if (realData.info.rank == 1) 
        { 
            NGUITools.SetActive(widWinner.gameObject, true);
            NGUITools.SetActive(btnChallenge.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(widWinner.gameObject, false);
            NGUITools.SetActive(btnChallenge.gameObject, true);
        }
    }

    private void Awake()
    {
        EventDelegate.Set(btnReplay.onClick, OnClick_Replay);
        EventDelegate.Set(btnChallenge.onClick, OnClick_Challenge);
    }

    private void OnClick_Replay()
    {
        RequestRaceReplay();
    }

    private void RequestRaceReplay()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        DRequestParam param = new DRequestParam();
        param.Add("replayType", 1);
        // The record's timestamp also serves as the replay id here, with replayType 1. The message
        // list uses type 2 with a message id.
        param.Add("rtid", realData.info.recorded);

        GSApi.impl.GetRaceReplay(param, OnSuccess_RequestRaceReplay, OnError_RequestRaceReplay);
    }

    private void OnError_RequestRaceReplay(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);

        realData.parentPanel.Close();
    }

    private void OnSuccess_RequestRaceReplay(Dictionary<string, object> _json)
    {
        // G.LOBBY_RAC must be updated first, because the next line reads the stage map and heart
        // from it.
        G.LOBBY_RAC.UpdateByJson(_json["rac"] as Dictionary<string, object>);
        Game.InitData(G.LOBBY_RAC.stage.map, G.LOBBY_RAC.stage.heart, _json);
        G.welvanixParticleType = WELVANIXParticleSystem.Type.Simulation;

        PopupControl.ToggleMiniLoadingPopup(false);

        // The replay mode is set before the scene change starts game loading.
        Game.gameMode = TYPE_GAME_MODE.raceReplay;
        SceneChanger.ChangeToGameLoading();
    }

    private void OnClick_Challenge()
    {
        PanelGameReadyPvp2B panel = PanelGameReadyControl.OpenRace2() as PanelGameReadyPvp2B;
        // The challenge target is the record timestamp turned into a string, in vs5 mode.
        panel.Init(TYPE_PVP.vs5, realData.info.recorded.ToString());
    }
}
