/*
 * Fills one race record view from a DRaceRecord. Ranks 1 to 5 get localized names and any other
 * rank gets an "Nth" label. It also shows the time since recording, a three-digit zero-padded map
 * number and the lap time, plus a winner badge in place of the challenge button for first place.
 */
using UnityEngine;

public class ItemPvpRecord : MonoBehaviour
{
    public UILabel          lblRank;
    public UILabel          lblRecorded;
    public UILabel          lblMap;
    public UILabel          lblLapTime;
    public UIWidget         widWinner;
    public UIButton         btnChallenge;
    public UIButton         btnReplay;

    /// <summary>
    /// NonSerialized keeps the record out of Unity serialization and the inspector, since Init sets
    /// it at runtime.
    /// </summary>
    [System.NonSerialized]
    public DRaceRecord      info;

    public void Init(DRaceRecord _info)
    {
        this.info = _info;

        switch (info.rank)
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
                lblRank.text = string.Format("{0}th", info.rank);
                break;
        }

        // The elapsed value is the current timestamp minus the record's timestamp.
        lblRecorded.text    = TimeUtil.ConvertTimeAgo(TimeUtil.GetTimeStamp() - info.recorded, false);
        lblMap.text         = string.Format("{0} - {1:000}", Localization.Get("@AD_0189"), info.map);
        lblLapTime.text     = TimeUtil.ConvertLapTime(info.laptime);

        // First place hides the challenge button behind the winner badge; every other rank shows
        // challenge and hides the badge.
        if (info.rank == 1)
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
}
